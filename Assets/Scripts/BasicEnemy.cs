/*
 * Drives a simple enemy that rides a gravity-attracted body. FixedUpdate pulls it toward the
 * attractor and pushes it toward its player target, while ApplyDamage listens for player damage
 * broadcasts, rolls dodge and crit, and subtracts hit points. Start must run first, since it binds
 * the PlayMaker FSMs by name, the attractor, the death prefabs and the HUD damage label. At zero
 * hit points it broadcasts quest and experience events and switches the FSMs to death. ShowDrops
 * then spawns any drops and a coroutine destroys the object, whose OnDestroy unsubscribes and
 * removes the label.
 */
using UnityEngine;
using System.Collections;
using URandom;
using System.Collections.Generic;

public class BasicEnemy : FauxGravityBody
{
	/// <summary>
	/// Ids of quests whose monster_id matches this enemy's, sent with the quest death event.
	/// </summary>
	List<int> npc_quest_list;

	/// <summary>
	/// Weighted bag, rebuilt for each dodge roll and each crit roll in ApplyDamage.
	/// </summary>
	private ShuffleBagCollection<float> thebag;

	/// <summary>
	/// Index into GameManager.instance.m_Attractor; it picks the attractor for spawned drops.
	/// </summary>
	public int mGravityID;

	private HUDText hudtext;
	private GameObject ht;

	public GameObject hudTextPrefab;

	public float f_MaxSpeed = 5f;
	public float f_Force = 10f;

	/// <summary>
	/// Reduced in OnApplyDamageToHitPoints. ApplyDamage ignores hits once this is at or below zero,
	/// so the death events fire once.
	/// </summary>
	public float hitpoints = 100f;
	public int base_damage = 3;
	public bool isMelee = true;
	/// <summary>
	/// Matched against QuestVO.monster_id in getQuestRelatedToMonster.
	/// </summary>
	public int monster_id = -1;

	/// <summary>
	/// Set from outside; this flag or a particle attack type lets a damage broadcast land.
	/// </summary>
	public bool isHit;
	public bool moveToTarget;
	public bool canAttack;
	bool isAttacking;

	public int baseBasicDamage = 5;
	public int baseVit = 5;
	public int baseDex = 5;
	public int baseHit = 5;
	/// <summary>
	/// Divided by the attacker's hit rating to give the dodge percent in ApplyDamage.
	/// </summary>
	int baseDodge = 1;
	float baseCrit = 5f;
	/// <summary>
	/// Fraction of incoming damage removed before rounding up.
	/// </summary>
	float baseDef = 0.05f;

	UnityRandom urand = new UnityRandom();

	public int expToGive = 3;

	public float aggroDuration = 6f;

	public int currentFaceDirection;
	/// <summary>
	/// Picks the sign of the chase force in FixedUpdate.
	/// </summary>
	public bool isUpperHemishpere = true;
	
	public GameObject playerTarget;
	public Transform htTarget;

	public GameObject go_Animation;
	public GameObject go_HitBox;

	//new code for projectile stuff now
	public GameObject rangedTarget;

	public GameObject rangedParticlePrefab;

	// These are the magical animations that get played for the corresponding angles/direction of the player relative to the monster
	
	AnimationState attackAnimation;
	public string attackAnimName;

	public float normalAttackDamageSeqDelay = 1f;
	/// <summary>
	/// Replaced in Start with the attack clip's length.
	/// </summary>
	public float attackSequenceLength = 1f;

	// These FSMs are to give the sprite-styled animation back to the monsters for attacking them
	PlayMakerFSM FSMAnimationControl;

	PlayMakerFSM FSMAggroHandlerR;
	PlayMakerFSM FSMAggroHandlerL;

	PlayMakerFSM FSMRangeFinderR;
	PlayMakerFSM FSMRangeFinderL;

	PlayMakerFSM FSMAttackHandler;

	PlayMakerFSM FSMAttackRangeHandler;

	PlayMakerFSM[] internalFSM;

	public GameObject itemDropParentPrefab;
	public GameObject itemDropPrefab;

	
	public GameObject deathPrefab;
	public GameObject deathPrefabTarget;

	// Use this for initialization
	void Start () 
	{	
		//using our ai-related FSMs to handle the animations for the sprites, this was originally because I did not have a new monster model 
		//I'm keeping it for the time being because the nonuniform monster scaling makes for too large of an amount of work to go through
		//re-rigging, re-animating, and re-texturing the monsters to look presentable at the current player character size 
		//(which will increase by at least 1.5-2x the current scale, which pokes out of the character's mcycles container)
		internalFSM = GetComponentsInChildren<PlayMakerFSM>();
		// Each FSM is bound by its FsmName, and FSMs with other names are ignored. A name that is
		// not found leaves its field null, and OnApplyDamageToHitPoints uses all seven of these
		// fields.
		for(int i = 0; i < internalFSM.Length; i++)
		{
			switch(internalFSM[i].FsmName)
			{
				case "Animation Control":
					FSMAnimationControl = internalFSM[i];
				break;

				case "RangeFinder L":
					FSMRangeFinderL = internalFSM[i];
				break;

				case "RangeFinder R":
					FSMRangeFinderR = internalFSM[i];
				break;

				case "Aggro Handler L":
					FSMAggroHandlerL = internalFSM[i];
				break;

				case "Aggro Handler R":
					FSMAggroHandlerR = internalFSM[i];
				break;

				case "Attack Range Handler":
					FSMAttackRangeHandler = internalFSM[i];
				break;

				case "Attack Handler":
					FSMAttackHandler = internalFSM[i];
				break;
			}
		}
		// The array is needed only for this lookup.
		internalFSM = null;

		attackAnimation = go_Animation.GetComponent<Animation>()[attackAnimName];
		attackSequenceLength = attackAnimation.length;

		// The attractor is looked up by the scene object name "area1gravity".
		m_Attractor = GameObject.Find("area1gravity").GetComponent<FauxGravityAttractor>();

		// Drop and death prefabs come from the GameManager singleton, so it must exist before this
		// Start runs.
		itemDropParentPrefab = GameManager.instance.itemDropParentPrefab;
		deathPrefab = GameManager.instance.deathPrefab;
		deathPrefabTarget = GameManager.instance.deathPrefabTarget;

		// initHudText runs last but in the same Start, so the label that ApplyDamage writes to
		// exists before any broadcast arrives.
		initEventHandler();
		getQuestRelatedToMonster();
		initHudText();
	}
	
	private void initHudText()
	{
		// The label is parented to the shared HUD root and follows htTarget; OnDestroy removes it.
		ht = NGUITools.AddChild(HudRootCon.go, hudTextPrefab);
		UIFollowTarget htf = ht.GetComponentInChildren<UIFollowTarget>();
		htf.target = htTarget;

		hudtext = ht.GetComponentInChildren<HUDText>();
	}

    void FixedUpdate()
    {
        // Change Magnitude to cause objects to accelerate differently
        if( m_Attractor != null )
            m_Attractor.Attract(this);

        //Move the object towards player if isAttack is False
        if (moveToTarget && playerTarget != null && !canAttack)
        {    
            // Force is added only while the speed is below f_MaxSpeed.
            float thisForce = 0f;
            if (this.GetComponent<Rigidbody>().velocity.magnitude < f_MaxSpeed)
            {
                // Example: with the player at a larger x in the upper hemisphere, the push is
                // +f_Force along the local right axis. The lower hemisphere flips the sign, and so
                // does a player at a smaller x.
                if (playerTarget.transform.position.x > transform.position.x)
                {
                    if (isUpperHemishpere)
                    {
                        thisForce = f_Force;
                    }
                    else
                    {
                        thisForce = -f_Force;
                    }
                }
                else
                {
                    if (isUpperHemishpere)
                    {
                        thisForce = -f_Force;
                    }
                    else
                    {
                        thisForce = f_Force;
                    }
                }

                // transform.rotation * Vector3.right is the body's local right axis in world
                // space, so the push follows the body's orientation.
                GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.right * thisForce);
            }
        }
    }

    public void applyDamageToTargets()
    {
        if (playerTarget == null)
            return;


        // Hit rating is fixed at 1 and the target is the player's root object.
        Messenger.Broadcast<EnemyDamageVO>(
                SevenConstants.eventPlayerTakeDmg, 
                new EnemyDamageVO(
                    playerTarget.transform.root.gameObject,
                    new int[] {
                        1, 
                        base_damage
                    }
                )
            );
    }

    private void fireProjectile()
    {// create monster-spec HS particle  
        // Nothing is fired unless the target, the spawn point and the prefab are all set.
        if(playerTarget != null && rangedTarget != null && rangedParticlePrefab != null)
        {
		    GameObject projectile = Instantiate(	rangedParticlePrefab, 
												    rangedTarget.transform.position, 
												    rangedTarget.transform.rotation);  
		    FauxGravityBody fgc = projectile.GetComponent<FauxGravityBody>();
		    // The projectile shares this enemy's attractor, so it falls toward the same body.
		    fgc.m_Attractor = m_Attractor;
	
		    ParticleBaseController pbc = projectile.GetComponent<ParticleBaseController>();
		    pbc.damage = base_damage;
		    pbc.hit_rating = 1;
		    // baseCrit is truncated, so 5f becomes 5.
		    pbc.crit_rating = (int)baseCrit;
        }
	}
	
	void getQuestRelatedToMonster()
	{
		//should have game quests.
		QuestContainer questCon = new QuestContainer();
		npc_quest_list = new List<int>();
		QuestVO quest;
		// Keeps the ids of every quest in a fresh QuestContainer that names this monster_id.
		for(int i = 0; i < questCon.quest_list.Count; i++)
		{
			quest = questCon.quest_list[i];
			if(quest.monster_id == monster_id)
			{
				npc_quest_list.Add(quest.id);
			}
		}
	}
	
	void initEventHandler()
	{
		// Paired with the removal in OnDestroy.
		Messenger.AddListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}

	void OnDestroy()
	{
		// A destroyed enemy stops listening, and its HUD text under the shared HUD root goes too.
		Messenger.RemoveListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
		Destroy(ht);
	}
	
	public void ApplyDamage(PlayerDamageVO damageVO)
	{
		// damageData holds, by index: 0, an int array of hit rating, damage and crit chance; 1,
		// the attack type string; 2, whether the hit applies to every listener.
		ArrayList dData = damageVO.damageData;
		bool hitTrigger = (bool)dData[2];
		// Every enemy receives each broadcast; without the flag set, only the broadcast's target
		// reacts.
		if(!hitTrigger && !damageVO.target.Equals(gameObject))
		{
			return;
		}
		int[] dataInt = (int[])dData[0];
		string atkType = (string)dData[1];
		
		// A hit can land when isHit is set or when the attack type is a particle.
		if(isHit || atkType.Equals("atktypeparticle"))
		{
			if(hitpoints > 0)
			{
				// dodging
				int chancetoDodge = (int)((float)baseDodge/dataInt[0]*100f);

				// this may never happen because the hit rating is always going to be higher than baseDodge
				chancetoDodge = chancetoDodge > 100 ? 99 : chancetoDodge;

				// Weighted roll where key 1f is a dodge and 2f is a hit. Example: baseDodge 1 and
				// hit rating 20 give a dodge weight of 5 and a hit weight of 95. The hit weight is
				// raised to 1 when it would be zero or below.
				Dictionary<float,int> myWeightedDictionaryC = new System.Collections.Generic.Dictionary<float, int>();
				myWeightedDictionaryC[1f] = chancetoDodge;
				myWeightedDictionaryC[2f] = 100 - chancetoDodge <= 0 ? 1 : 100 - chancetoDodge;

                thebag = urand.ShuffleBag(myWeightedDictionaryC);

                if (thebag.Next() == 2f)
                {
                    // Defense reduction, then rounding up. Example: damage 10 minus 0.5 gives 9.5,
                    // which becomes 10.
                    float damage = Mathf.CeilToInt(dataInt[1] - (baseDef * dataInt[1]));

                    int chanceToCrit = dataInt[2];

                    myWeightedDictionaryC = new System.Collections.Generic.Dictionary<float, int>();
                    // The crit weight is the attacker's crit chance, and the non-crit weight is
                    // kept at 1 or more.
                    myWeightedDictionaryC[1f] = chanceToCrit;
                    myWeightedDictionaryC[2f] = 100 - chanceToCrit <= 0 ? 1 : 100 - chanceToCrit;

                    // critical hit
                    thebag = urand.ShuffleBag(myWeightedDictionaryC);
                    if (thebag.Next() == 1f)
                    {
                        // The crit multiplier is applied after rounding, so 10 becomes 15. The
                        // value is shown in red and the camera shakes.
                        damage *= 1.5f;
                        hudtext.Add(damage.ToString(), Color.red, 0);
                        PlayerManager.use.mCamera.doShake(0.12f);
                    }
                    else
                    {
                        hudtext.Add(damage, Color.white, 0);
                    }

                    OnApplyDamageToHitPoints(damage);
                }
                else
                {
                    // A dodge only shows a green "miss" label; hit points stay unchanged.
                    hudtext.Add("miss", Color.green, 0.1f);
                }
			}
		}
	}

    public void ShowDrops()
    {
        bool has_dropped = false;
        List<ItemDropVO> mydropList = new List<ItemDropVO>()
        {
            new ItemDropVO(60, 2, -1, 1, "potion"),
            new ItemDropVO(25, 1, 1003, 1001, "boots"),
            new ItemDropVO(15, 1, 1001, 1, "helmet"),
            new ItemDropVO(15, 1, 1002, 501, "chest"),
            new ItemDropVO(15, 1, 1005, 1502, "sword"),
            new ItemDropVO(15, 1, 1005, 1501, "sword")
        };
        // Row i lines up with mydropList[i]. In each row, column 0 set to 1 marks a drop, column 1
        // picks the label color and column 3 the item type.
        int[,] dropList = new int[3, 4];

        for (int i = 0; i < dropList.GetLength(0); i++)
        {
            // A single row flagged 1 is enough to enter the spawning loop.
            if (dropList[i, 0].Equals(1) && !has_dropped)
            {
                has_dropped = true;
                break;
            }
        }
        //Welp, it's time to drop.
        if (has_dropped)
        {
            string spName = string.Empty;
            for (int i = 0; i < dropList.GetLength(0); i++)
            {
                ItemDropVO dVO = mydropList[i];
                if (dropList[i, 0].Equals(1))
                {
                    // The sprite name "sword1" is shown as "sword".
                    if (dVO.spriteName == "sword1")
                    {
                        spName = "sword";
                    }
                    else
                        spName = dVO.spriteName;

                    // Each drop gets a world object under deathPrefabTarget and a label under the
                    // HUD root that follows it.
                    GameObject goD = NGUITools.AddChild(deathPrefabTarget, itemDropParentPrefab);
                    GameObject go = NGUITools.AddChild(HudRootCon.go, itemDropPrefab);
                    goD.layer = itemDropParentPrefab.layer;
                    DroppedItemManager dim = goD.GetComponent<DroppedItemManager>();
                    dim.itemType = dropList[i, 3];

                    FauxGravityBody dimF = goD.GetComponent<FauxGravityBody>();
                    // Drops fall toward the attractor at index mGravityID.
                    dimF.m_Attractor = GameManager.instance.m_Attractor[mGravityID];
                    //Change color
                    UIFollowTarget uifDropedItem = go.GetComponentInChildren<UIFollowTarget>();
                    UISprite uis = go.GetComponentInChildren<UISprite>();
                    Color colorToSet;

                    // Tier 2 is blue, 3 yellow, 4 cyan and 5 magenta; any other value is white.
                    switch (dropList[i, 1])
                    {

                        case 2:
                            colorToSet = Color.blue;
                            break;
                        case 3:
                            colorToSet = Color.yellow;
                            break;
                        case 4:
                            colorToSet = Color.cyan;
                            break;
                        case 5:
                            colorToSet = Color.magenta;
                            break;
                        default:
                            colorToSet = Color.white;
                            break;

                    }

                    uis.color = colorToSet;

                    uifDropedItem.target = goD.transform;
                    uis.spriteName = spName;
                    goD.transform.position = gameObject.transform.position;
                    goD.transform.rotation = gameObject.transform.rotation;
                    goD.SetActive(true);
                }
            }
        }
        // Runs whether or not anything dropped.
        StartCoroutine("_destroyMe");
    }

    IEnumerator _destroyMe()
    {
        // Even a zero wait resumes on a later frame, so destruction happens after ShowDrops
        // returns.
        yield return new WaitForSeconds(0f);
        GameObject deathFX = NGUITools.AddChild(deathPrefabTarget, deathPrefab);
        deathFX.SetActive(true);
        deathFX.transform.position = transform.position;
        deathFX.transform.rotation = transform.rotation;
		// Destroying the object runs OnDestroy, which unsubscribes and removes the HUD label.
		Destroy(gameObject);
    }
	
	private void OnApplyDamageToHitPoints(float damageToTake)
	{
		hitpoints = hitpoints - damageToTake;
		if(hitpoints <= 0)
		{
			// Quest and experience events fire before the death animation starts.
			Messenger.Broadcast<List<int>>(SevenConstants.eventQuestMonsterDeath,npc_quest_list);
			Messenger.Broadcast<int>(SevenConstants.eventPlayerGetExp,expToGive);
			// change to the death animation
            Vector3 hitBoxLoc = go_HitBox.transform.localPosition;
            // Moves the hitbox down to a local y of -2.
            hitBoxLoc.y = -2;
            go_HitBox.transform.localPosition = hitBoxLoc;


			// The animation FSM goes to death, attacks go idle, and the range and aggro FSMs are
			// disabled.
			FSMAnimationControl.Fsm.Event("To Death");
			FSMAttackHandler.Fsm.Event("Attack Idle");

			FSMRangeFinderL.enabled = false; 
			FSMRangeFinderR.enabled = false; 
			FSMAggroHandlerL.enabled = false; 
			FSMAggroHandlerR.enabled = false; 
			FSMAttackRangeHandler.enabled = false;

		}
	}
}
