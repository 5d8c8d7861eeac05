using UnityEngine;

public class SandWormScript : BaseMonsterScript {

    public Animator animator;
    public MonsterHealthManager healthManager;

    public GameObject playerTarget;
    public Transform monsterModel;

    public GameObject meleeRangeBox;
    public GameObject meleeDamageBox;
    public GameObject hitBox;

    public SandBlastScript centerBlast;
    public SandBlastScript[] sandBlastLeftGroup;
    public SandBlastScript[] sandBlastRightGroup;

    /// <summary>
    /// Inspector-visible phase flags; the FSM sets them and LookAtPlayer and AttackPlayerInMelee
    /// read them, so turning stops during the sand blast and ulti phases.
    /// </summary>
    [SerializeField] private bool isMeleePhase;
    [SerializeField] private bool isSandBlastPhaseRunning;
    [SerializeField] private bool isCastingUlti;
    [SerializeField] private bool isCurrentlyTurning;

    /// <summary>
    /// Current FSM state. Values 0 to 3 each run one phase, and any higher value goes back to 0.
    /// </summary>
    protected int thinkState = 0;

    private Vector3 _direction;
    private Quaternion _lookRotation;

    /// <summary>
    /// Each pattern leaves exactly one of four mirrored slot pairs off, which gives the player a
    /// gap on both sides. Each array can hold at most four flags per group.
    /// </summary>
    private bool[] sandBlastPatterns1 = new bool[] {false, true, true, true};
    private bool[] sandBlastPatterns2 = new bool[] {true, false, true, true};
    private bool[] sandBlastPatterns3 = new bool[] {true, true, false, true};
    private bool[] sandBlastPatterns4 = new bool[] {true, true, true, false};


    /// <summary>
    /// Per-frame step that drains thinkTime, kept separate from Time.deltaTime so that it can be
    /// clamped and scaled.
    /// </summary>
    protected float t = 0.033f;
    protected float timeScale = 1;
    protected float thinkTime = 0.35f;

    [SerializeField]
    private float RotationSpeed = 10;

    public override void Start() {
        base.Start();
        // Overrides the 0.35 field default, so the first FSM transition happens after about one
        // second.
        thinkTime = 1;
        Debug.Log("Starting FSM in a second.");

    }

	void Update () {

        if (!isDead)
        {
            // The step is clamped, so a slow frame cannot skip phases. For example, a 0.1 s frame
            // only removes 0.066 from thinkTime.
            t = Mathf.Clamp(Time.deltaTime * timeScale, 0f, 0.066f);

            //Run MINI-FSM
            FSM();

            LookAtPlayer();
            AttackPlayerInMelee();

            // The target is fetched lazily after LookAtPlayer runs, so rotation starts on the
            // frame after a player becomes available.
            if(playerTarget == null && PlayerManager.use != null)
            {
                playerTarget = PlayerManager.use.mPlayer;
            }
        }
    }

    public void doNormalAttack()
    {
        animator.SetBool("doNormalAttack", true);
    }

    void startSandBlastPhase()
    {
        // The gate passes only while the FSM is in state 2. Once case 2 advances the state, the
        // next scheduled call does nothing, which ends the repeat loop.
        if(thinkState == 2)
        {
            //Deactivate all sandblast...
            if (centerBlast != null)
            {
                centerBlast.gameObject.SetActive(false);
            }

            // The same index is used for the right group and the pattern, so the right group must
            // be at least as long as the left, and the left group can have no more than four
            // entries.
            for (int i = 0; i < sandBlastLeftGroup.Length; i++)
            {
                sandBlastLeftGroup[i].gameObject.SetActive(false);
                sandBlastRightGroup[i].gameObject.SetActive(false);
            }

            //randomly generate sandblast pattern!
            int randomPatternID = Random.Range(0, 4);
            bool[] selectedPattern = getSandBlastPatternByID(randomPatternID);

            //Enable it.
            if (centerBlast != null)
            {
                centerBlast.gameObject.SetActive(true);
            }

            for (int i = 0; i < sandBlastLeftGroup.Length; i++)
            {
                sandBlastLeftGroup[i].gameObject.SetActive(selectedPattern[i]);
                sandBlastRightGroup[i].gameObject.SetActive(selectedPattern[i]);
            }

            // Re-rolls the pattern every 2.5 s. Over the six-second phase, roughly three patterns
            // appear, at 0, 2.5 and 5 s.
            Invoke("startSandBlastPhase", 2.5f);
        }
    }

    bool[] getSandBlastPatternByID(int id)
    {
        switch (id)
        {
            case 0:
                return sandBlastPatterns1;
            case 1:
                return sandBlastPatterns2;
            case 2:
                return sandBlastPatterns3;
            case 3:
                return sandBlastPatterns4;
        }

        // Any id outside 0 to 3 falls back to the first pattern.
        return sandBlastPatterns1;
    }

    void LookAtPlayer()
    {
        if (!isSandBlastPhaseRunning &&
            !isCastingUlti && 
            playerTarget != null &&
            !isCurrentlyTurning)
        {
            if (playerTarget != null)
            {
                _direction = (playerTarget.transform.position - monsterModel.position).normalized;
                // Zeroing y keeps the rotation to yaw only, so the model never tilts toward a
                // player standing higher or lower.
                _direction.y = 0;
                _lookRotation = Quaternion.LookRotation(_direction);

                // Slerp moves a fixed fraction of the remaining angle each frame, which gives an
                // eased turn. At 60 fps with a speed of 10, about 17% of the remaining angle per
                // frame.
                monsterModel.rotation = Quaternion.Slerp(monsterModel.rotation, _lookRotation, Time.deltaTime * RotationSpeed);
            }
        }
    }

    void AttackPlayerInMelee()
    {
        // The bool is set only when it is not already true, so each attack starts once. It is
        // cleared when canAttackMelee turns false, which arms the next attack.
        bool currentlyNormalAttack = animator.GetBool("doNormalAttack");

        //Only attack when the current attack is not doNormalAttack and its attackable.
        if(isMeleePhase && canAttackMelee && !currentlyNormalAttack)
        {
            animator.SetBool("doNormalAttack", true);
            Debug.Log("Im called only once since..");
        }
        else if(isMeleePhase && !canAttackMelee)
        {
            animator.SetBool("doNormalAttack", false);
        }
    }

    void FSM()
    {
        //The think timer triggers the state machine
        thinkTime = thinkTime - t;
        if (thinkTime < 0)
        {
            switch (thinkState)
            {
                case 0:
                    //Reset timer
                    Debug.Log("Check if play in range, then attack melee");
                    // State 0 opens a six-second melee window by enabling the range box.
                    thinkTime = 6f;
                    //Advance to the next state
                    thinkState++;
                    meleeRangeBox.SetActive(true);
                    isMeleePhase = true;
                    break;
                case 1:
                    meleeRangeBox.SetActive(false);
                    isMeleePhase = false;

                    animator.SetBool("doNormalAttack", false);

                    Debug.Log("Starting Sand Blast Phase...");
                    thinkTime = 6f;
                    //Advance to the next state
                    thinkState++;

                    // This call comes after thinkState++, so the thinkState == 2 gate inside it
                    // passes.
                    startSandBlastPhase();

                    isSandBlastPhaseRunning = true;

                    break;
                case 2:
                    isSandBlastPhaseRunning = false;
                    Debug.Log("Attacking player in melee for 2 seconds...");
                    // The ulti lasts ten seconds. During it the damage box is on and the hit box
                    // is off.
                    thinkTime = 10f;
                    //Advance to the next state
                    thinkState++;
                    animator.SetBool("doUltiAttack", true);
                    meleeDamageBox.SetActive(true);

                    isCastingUlti = true;
                    hitBox.SetActive(false);

                    break;
                case 3:

                    isCastingUlti = false;
                    meleeDamageBox.SetActive(false);
                    hitBox.SetActive(true);

                    Debug.Log("Playing skill one animation for 2 seconds...");

                    // A two-second recovery follows, after which the default case runs.
                    thinkTime = 2f;
                    thinkState++;
                    animator.SetBool("doUltiAttack", false);


                    break;
                // thinkTime is not reset here and stays negative, so case 0 runs on the very next
                // frame.
                default:
                    Debug.Log("Reset to start animation...");
                    thinkState = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Toggles the same damage box that FSM cases 2 and 3 switch, so a call here can override the
    /// state set by the FSM.
    /// </summary>
    public void enableMeleeDamageTrigger(bool enable)
    {
        meleeDamageBox.SetActive(enable);
    }

    public override void onMonsterDeath()
    {
        base.onMonsterDeath();

        //Stop all.
        animator.SetBool("doNormalAttack", false);
        animator.SetBool("doUltiAttack", false);

        animator.SetBool("onMonsterDeath", true);

        // Stops the self-repeating sand blast loop, because a call that is already scheduled would
        // otherwise still run.
        CancelInvoke("startSandBlastPhase");

        isMeleePhase = false;
        isSandBlastPhaseRunning = false;
        isCastingUlti = false;

        meleeRangeBox.SetActive(false);
        meleeDamageBox.SetActive(false);
        hitBox.SetActive(false);
    }

    public void onDeathAnimComplete()
    {
        // Hands control to the game manager to end the game.
        GameManager.instance.onGameEnd();
    }
}
