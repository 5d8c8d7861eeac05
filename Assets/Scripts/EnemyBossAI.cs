/*
 * Drives a boss enemy that rides a faux-gravity body: each physics step pulls it toward the level
 * attractor and, when it has a target, pushes it sideways to chase. While it is neither chasing
 * nor casting, Update cycles it through attack, walk and idle animations on a timer. Damage
 * arrives as PlayerDamageVO events through Messenger and passes through weighted shuffle-bag rolls
 * for hit, shield and crit before hitpoints drop. Crossing a CombatHealthStates threshold starts a
 * teleport followed by the skill-2 ranged sequence, and DoSkillTriggerCheck rolls the other
 * skills, each with its own cooldown coroutine. The flags isSkilling and isChangingState are
 * shared by all these coroutines to gate movement, thinking, damage and new skills. On death it
 * broadcasts quest and exp events, disables the behaviour FSMs, waits out the death clip, rolls a
 * treasure drop and destroys itself.
 */
using UnityEngine;
using URandom;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits m_Attractor from FauxGravityBody; Start sets it and every projectile spawned here is
/// given the same attractor, so projectiles fall toward the same centre as the boss.
/// </summary>
public class EnemyBossAI : FauxGravityBody {
	public bool canBeKnockedBack=true;
	public bool isShieldUp;
	public GameObject shieldModel;
	public DropTreasureManager.ItemType treasureDropType;
	/// <summary>
	/// Read by ShowDrops: treasureDropChance is the weight out of 100 for the treasure roll, and
	/// quantity and weaponId are copied onto the spawned DropTreasureManager.
	/// </summary>
	public int quantity, weaponId=-1, treasureDropChance;
	
	public EnemySpawnData spawnData;
	public float f_MaxSpeed = 5.0f;
	public float f_Force = 10.0f;

	public GameObject slashFX_prefab;
	public GameObject DropItem_Prefab;
	Rigidbody mRigidbody;
	protected int thinkState;
	protected float  timeScale = 1f;
	/// <summary>
	/// Per-frame step used by Update, clamped there to 0.066 seconds.
	/// </summary>
	protected float  t = 0.033f;
	/// <summary>
	/// Countdown until Update moves to the next think state; Start randomizes it to between 0 and 1
	/// second, so several bosses spawned together do not start their cycle on the same frame.
	/// </summary>
	protected float  thinkTime = 0.35f;
	
	/// <summary>
	/// Health percentages that start a teleport when hitpoints fall below them; CombatStateDone is
	/// a parallel array marking which ones have already fired, so it needs at least as many
	/// entries.
	/// </summary>
	public float[] CombatHealthStates;
	public bool[] CombatStateDone;
	
	//skill state
	public bool  isChangingState;
	public GameObject teleportPointsParentGO;
	private GameObject[] teleportPointsList;
	public GameObject teleportParticlePrefab;
	private GameObject teleport_to;
	public bool hasSkill;
	public GameObject  skillFXPrefab;
	public GameObject[] skillParticlePrefab;
	private Skill[] skill_list;
	/// <summary>
	/// Parallel arrays indexed by skill position; a skill_proc_chance of -1 makes
	/// DoSkillTriggerCheck skip that skill, and skillAnimName needs one name per skill_id for
	/// assignSkills.
	/// </summary>
	public int[]  skill_id, skill_damage, skill_effect_id,skill_proc_chance;
	public bool [] skillTypeMelee;
	public float[] skillDamageInterval;
	public string[]  skillAnimName;
	public AnimationState[]  skillAnimationStates;
	public MultiDimensionalInt[] proc_sequence;
	/// <summary>
	/// One entry per skill; set when the skill fires and cleared by _skillCooldownHandler after the
	/// skill's skillCD seconds.
	/// </summary>
	public bool[] isSkillInCooldown;
	public bool  isMoving;
	public bool  isSkilling;
	/// <summary>
	/// Length of the cast in progress: the skill clip length, that length plus 1 second for skill
	/// 2, or 1 second for a teleport.
	/// </summary>
	public float currentSkillCastingDelay;
	private List<int> npc_quest_list;
	private ShuffleBagCollection<float> thebag;
	int mGravityID;

	private HUDText hudtext;
	private HUDText hudtextdamage;
	private GameObject hudTextContainer;
	private GameObject hudTextDamageContainer;
	private GameObject indicator;
	
	public GameObject hudTextPrefab;
	public GameObject hudTextDamagePrefab;
	
	public float totalHitpoints = 100.0f;
	public float hitpoints  = 100.0f;
	public bool                                 isHit;
	
	public int                                  base_damage = 3;
	public bool                                 isMelee =   true;
	public int                                  monster_id  =   -1;

	private bool                                _moveToTarget;
	/// <summary>
	/// Writing this switches the animation FSM between run (101) and idle (100), but only while no
	/// skill is playing, so a skill animation is not interrupted.
	/// </summary>
	public bool moveToTarget {
		get{ return _moveToTarget; }
		set {
			_moveToTarget = value;
			if (!isSkilling) {
				if (_moveToTarget) {
					animationControl(101);
				} else {
					animationControl(100);
				}
			}
		}
	}
	
	public bool                                 isDead;
	
	private bool                                isRotating;
	public bool                                 canAttack  = false;
	private bool                                isAttacking   =   false;
	
	public int                                  currentFaceDirection;
	public GameObject							playerTarget;
	public Transform							htTarget;
	
	public GameObject							go_Character;
	public GameObject							go_Animation;
	public GameObject							go_HitBox;
	
	public GameObject							rangedTarget;
	public GameObject							rangedParticlePrefab;
	public int 									baseBasicDamage =  5;
	public int 									baseVit  =   5;
	public int                                  baseDex  =   5;
	
	public int                                  baseHit  =   5;
	/// <summary>
	/// Recomputed from baseDex at the start of every ApplyDamage, so this initial value is replaced
	/// on the first hit.
	/// </summary>
	private int                                 baseDodge    =   1;
	private float                               baseCrit =   5f;
	/// <summary>
	/// Fraction of incoming damage removed before rounding up in ApplyDamage.
	/// </summary>
	private float                               baseDef = 0.05f;
	
	#region animation_variables
	/// <summary>
	/// Facing, either "right" or "left"; every change starts a 180-degree turn, and the skill-2
	/// sequence uses it to pick teleport point 0 or 1.
	/// </summary>
	private string currDir = "right";
	private float rotationSpeed = 0.25f;
	private AnimationState idleAnimation;
	private AnimationState walkAnimation;
	private AnimationState attackAnimation;
	private AnimationState deathAnimation;
	
	public string idleAnimName;
	public string walkAnimName;
	public string attackAnimName;
	public string deathAnimName;
	#endregion
	
	//drops variables
	public int[] itemDropRate;
	public int[] itemDropId;
	public int[] itemDropType;
	public GameObject item_drop_armor;
	public GameObject item_drop_boots;
	public GameObject item_drop_cloak;
	public GameObject item_drop_weapon;
	
	//fsm
	private PlayMakerFSM FSMAnimationControl;
	private PlayMakerFSM FSMAggroHandler;
	private PlayMakerFSM FSMRangeFinder;
	private PlayMakerFSM FSMHitboxRangeFinder;
	private PlayMakerFSM FSMAttackHandler;
	private PlayMakerFSM FSMAttackRangeHandler;
	private PlayMakerFSM[] internalFSM;
	private EnemySkillManager skillManager;
	private float force_direction;
	
	public GameObject itemDropParentPrefab;
	public GameObject itemDropPrefab;
	public GameObject deathPrefab;
	public GameObject deathPrefabTarget;
	
	/// <summary>
	/// Source of every ShuffleBag used here for weighted rolls; each roll builds a table of key to
	/// weight and draws one key.
	/// </summary>
	UnityRandom urand =   new UnityRandom();

	public   float aggroDuration =   3.0f;
	public bool expiredAggro=false;
	
	public float normalAttackDamageSeqDelay =   1.0f;
	public float attackSequenceLength=1;
	
	/// <summary>
	/// Copied from spawnData; when false, the chase force has the opposite sign for the same
	/// world-x offset to the target.
	/// </summary>
	private bool isUpperHemishpere = true;
    public int expToGive = 3;
	
	// Use this for initialization
	void Start () {
		mRigidbody = GetComponent<Rigidbody>();
		idleAnimation = go_Animation.GetComponent<Animation>()[idleAnimName];
		walkAnimation = go_Animation.GetComponent<Animation>()[walkAnimName];
		attackAnimation = go_Animation.GetComponent<Animation>()[attackAnimName];
		deathAnimation = go_Animation.GetComponent<Animation>()[deathAnimName];

		attackAnimation = go_Animation.GetComponent<Animation>()[attackAnimName];
		// Cached clip length of the attack animation.
		attackSequenceLength = attackAnimation.length;
		skillManager = GetComponent<EnemySkillManager>();
		
		isUpperHemishpere = spawnData.isUpperHemishpere;
		mGravityID = spawnData.mGravityID;
		
		// Uses the first attractor in GameManager; FixedUpdate calls it every physics step.
		m_Attractor = GameManager.instance.m_Attractor[0];
		itemDropParentPrefab = GameManager.instance.itemDropParentPrefab;
		deathPrefab = GameManager.instance.deathPrefab;
		deathPrefabTarget = GameManager.instance.deathPrefabTarget;
		
		initEventHandler ();
		getQuestRelatedToMonster();
		initHudText ();
		assignSkills();
		
		// Random.Range with ints excludes the upper bound, so this is 0 or 1; on 1 the boss starts
		// facing left, turned in 0.01 seconds.
		int direction = Random.Range(0,2);
		if(direction==1){
			currDir="left";
			isRotating=true;
			StartCoroutine(Rotation(go_Character.transform, new Vector3(0,180,0),0.01f));
		}	
		
		
		getFSMAttached ();
		// Must run before any teleport, because DoTeleportSequence and SKSkill2Sequence index into
		// the list it fills.
		getTeleportPointsAttached ();
		
		thinkTime =  Random.Range(0,1f);
	}
	
	/// <summary>
	/// Collects the parent's children in hierarchy order; SKSkill2Sequence and
	/// CancelTeleportSequence use children 0 and 1 as exit points, so the parent needs at least two
	/// children.
	/// </summary>
	void getTeleportPointsAttached(){
		teleportPointsList = new GameObject[teleportPointsParentGO.transform.childCount];
		for(int i=0;i<teleportPointsParentGO.transform.childCount;i++){
			GameObject tp = teleportPointsParentGO.transform.GetChild(i).gameObject;
			teleportPointsList[i] = tp;
		}
	}
	
	/// <summary>
	/// Matches child FSMs by FsmName; a name with no match leaves that field null. The five
	/// behaviour FSMs are disabled on death without a check, so those must be present, while
	/// animationControl tolerates a missing Animation Control FSM.
	/// </summary>
	void getFSMAttached(){
		internalFSM = GetComponentsInChildren<PlayMakerFSM>();
		for(int i=0;i<internalFSM.Length;i++){
			switch(internalFSM[i].FsmName){
			case "Animation Control":
				FSMAnimationControl = internalFSM[i];
				break;
			case "Hitbox Range Finder":
				FSMHitboxRangeFinder = internalFSM[i];
				break;
			case "Range Finder":
				FSMRangeFinder = internalFSM[i];
				break;
			case "Aggro Handler":
				FSMAggroHandler = internalFSM[i];
				break;
			case "Attack Range Handler":
				FSMAttackRangeHandler = internalFSM[i];
				break;
			case "Attack Handler":
				FSMAttackHandler = internalFSM[i];
				break;
			}
		}
		// Only the named references are kept, so the scan array is released.
		internalFSM=null;
	}

	/// <summary>
	/// Maps codes to FSM events: 100 idle, 101 run, 102 attack, 103 death; any other code, or no
	/// animation FSM, does nothing.
	/// </summary>
	private void animationControl(int animationState){
		if (FSMAnimationControl != null){
			switch(animationState){
			case 100 : 
				FSMAnimationControl.Fsm.Event("To Idle");
				break;
			case 101 : 
				FSMAnimationControl.Fsm.Event("Play Run Anim");
				break;
			case 102 : 
				FSMAnimationControl.Fsm.Event("Play Attack Anim");
				break;
			case 103:
				FSMAnimationControl.Fsm.Event("Play Death Anim");
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Collects the ids of quests whose monster_id equals this boss's, and the death path
	/// broadcasts them as the quest event.
	/// </summary>
	void getQuestRelatedToMonster () {
		QuestContainer qContainer = new QuestContainer();
		npc_quest_list = new List<int>();
		for(int i=0;i<qContainer.quest_list.Count;i++){
			QuestVO quest = qContainer.quest_list[i];
			if(quest.monster_id==monster_id){npc_quest_list.Add(quest.id);}
		}
	}

	
	/// <summary>
	/// Creates two HUD text containers under the shared HUD root, both following htTarget: hudtext
	/// carries taunts and "miss", hudtextdamage carries damage numbers and "GUARD CRUSH!".
	/// </summary>
	void initHudText () {
		hudTextContainer = NGUITools.AddChild (HudRootCon.go , hudTextPrefab);
		hudTextDamageContainer = NGUITools.AddChild (HudRootCon.go , hudTextDamagePrefab);
		
		UIFollowTarget hudFollow = hudTextContainer.GetComponentInChildren<UIFollowTarget>();
		UIFollowTarget hudDamageFollow = hudTextDamageContainer.GetComponentInChildren<UIFollowTarget>();
		
		hudFollow.target = htTarget;
		hudDamageFollow.target = htTarget;
		
		hudtext = hudTextContainer.GetComponentInChildren<HUDText>();
		hudtextdamage = hudTextDamageContainer.GetComponentInChildren<HUDText>();
	}
	
	/// <summary>
	/// Resolves each skill_id to a Skill and caches its animation state. The state array is
	/// allocated only when null, so an assigned array is reused and must be at least
	/// skill_id.Length long.
	/// </summary>
	void assignSkills () {
		if (hasSkill) {
			if (skill_id != null && skill_id.Length > 0) {
				skill_list = new Skill[skill_id.Length];
				for (int i=0; i<skill_id.Length; i++ ) {
					skill_list[i] = CommonUtils.getSkillById(skill_id[i]);
				} 
				if (skillAnimationStates == null) {
					skillAnimationStates = new AnimationState[skill_id.Length];
				}
				for (int i=0; i<skill_id.Length; i++ ) {
					skillAnimationStates[i] = go_Animation.GetComponent<Animation>()[skillAnimName[i]];
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// The clamp stops one long frame from taking more than 0.066 seconds off thinkTime.
		t = Mathf.Clamp(Time.deltaTime*timeScale,0f,0.066f);		
		
		thinkTime -= t;
		
		// If the think time is up and we are neither moving nor using a skill, switch to the next state.
		if(thinkTime<0f && !moveToTarget && !isSkilling){
			
			// A purely visual cycle: state 0 plays attack for one clip length, state 1 walk for
			// three clip lengths, then idle for one clip length before going back to 0; no damage
			// is dealt here.
			switch(thinkState){
			// If we're in the attack state...
				case 0:
					go_Animation.GetComponent<Animation>().CrossFade(attackAnimation.name,0.2f);
					thinkState ++;
					thinkTime = attackAnimation.length;
				break;
				case 1:
					go_Animation.GetComponent<Animation>().CrossFade(walkAnimation.name,0.2f);
					thinkState ++;
					thinkTime = walkAnimation.length*3;
				break;
				default:
					go_Animation.GetComponent<Animation>().CrossFade(idleAnimation.name,0.2f);
					thinkTime = idleAnimation.length;
					thinkState=0;
				break;		
			} 
		}

	}
	
	/// <summary>
	/// Gravity is applied every physics step, even when the boss is not chasing.
	/// </summary>
	void FixedUpdate(){
		if(m_Attractor!=null){
			m_Attractor.Attract(this);
		}
		
		// Chasing stops while in attack range (canAttack), mid-turn, casting or dead.
		if(moveToTarget && playerTarget!=null && !canAttack && !isRotating && !isSkilling && !isDead){	
			Transform characterTransform;
			characterTransform = go_Character.transform;
			
			// Force is added only while speed is below f_MaxSpeed, which caps the chase speed.
			if(mRigidbody.velocity.magnitude < f_MaxSpeed){
				// horizontal movement
				float mDirectionX = Mathf.Round(playerTarget.transform.position.x-transform.position.x);
				if(mDirectionX!=0 && playerTarget.transform.position.x>transform.position.x){
					if(isUpperHemishpere){
						force_direction = f_Force;
						if(!currDir.Equals("right")){
							currDir="right";
							isRotating=true;
							// isRotating blocks further chase force until the Rotation coroutine
							// finishes the turn.
							StartCoroutine(Rotation(characterTransform, new Vector3(0,180,0),rotationSpeed));
						}							
					}else{
						force_direction = -f_Force;
						if(!currDir.Equals("left")){
							currDir="left";
							isRotating=true;
							StartCoroutine(Rotation(characterTransform, new Vector3(0,180,0),rotationSpeed));
						}						
					}
				
				}else if(mDirectionX!=0 && playerTarget.transform.position.x<transform.position.x){
					if(isUpperHemishpere){
						force_direction = -f_Force;
						if(!currDir.Equals("left")){
							currDir="left";
							isRotating=true;
							StartCoroutine(Rotation(characterTransform, new Vector3(0,180,0),rotationSpeed));
						}					
					}else{
						force_direction = f_Force;
						if(!currDir.Equals("right")){
							currDir="right";		
							isRotating=true;
							StartCoroutine(Rotation(characterTransform, new Vector3(0,180,0),rotationSpeed));
						}					
					}					
				
				}			
				// isMoving is only ever set here, so the run animation is requested once, on the
				// first chase step.
				if(!isMoving){
					animationControl (101);
					isMoving=true;
				}
				// Pushing along the body's own right axis keeps the force tangent to the curved
				// surface as the body rotates.
				mRigidbody.AddForce(transform.rotation*Vector3.right*force_direction);
			}
		}
	}
	
	/// <summary>
	/// Slerps from the current rotation to that rotation times the given Euler offset over time
	/// seconds; with time 0.25 the rate is 4 and the turn ends after 0.25 seconds. The local t
	/// shadows the field t, and Slerp clamps any overshoot past 1.
	/// </summary>
	IEnumerator Rotation(Transform thisTransform, Vector3 degrees, float time) {
		Quaternion startRotation = thisTransform.rotation;
		Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees);
		float rate = 1.0f/time;
		float t = 0.0f;
	    while (t < 1.0f) {     
	     t += Time.deltaTime * rate;
	     thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t);
		 yield return null;
	    }
	    isRotating = false;
	} 
	
	void initEventHandler () {
		// Every instance listens to the same event; ApplyDamage filters events meant for other
		// targets.
		Messenger.AddListener<PlayerDamageVO> ( SevenConstants.eventEnemyTakeDmg , ApplyDamage);
	}
	
	void OnDestroy () {
		// Unsubscribing stops Messenger from calling ApplyDamage on a destroyed boss.
		Messenger.RemoveListener<PlayerDamageVO> ( SevenConstants.eventEnemyTakeDmg , ApplyDamage);
		// The HUD texts live under the shared HUD root, so they go with the boss.
		Destroy(hudTextContainer);
		Destroy(hudTextDamageContainer);
	}
	
	/// <summary>
	/// Checks skills in array order and rolls each one that is enabled and off cooldown; the first
	/// success casts and ends the loop, so earlier skills get the first chance each call.
	/// </summary>
	public void DoSkillTriggerCheck() {
		if (    hasSkill && !isSkilling) {
			for (int i=0; i<skill_list.Length; i++) {
				if (skill_proc_chance[i]!=-1) {
					Dictionary<float, int>     weight_table = new Dictionary<float, int>();
					if (!isSkillInCooldown[i]) {
						weight_table.Add(1, skill_proc_chance[i]);
						// Weights are proc chance against 100 minus it, with the miss weight kept
						// at least 1; a chance of 30 gives 30 against 70, and 100 gives 100
						// against 1.
						weight_table.Add(2, 100-skill_proc_chance[i] <=0 ? 1 : 100-skill_proc_chance[i] );
						thebag = urand.ShuffleBag(weight_table);
						if (thebag.Next() == 1) {
							if (SevenDebug.DEBUG) {
								Debug.Log("Has used skill "+(i+1));
							}
							isSkillInCooldown[i] = true;
							isSkilling = true;
							// The cooldown starts when the skill fires, not when its animation
							// ends.
							StartCoroutine(_skillCooldownHandler(i, skill_list[i].skillCD));
							GameObject skillGO_Effect = Instantiate(skillFXPrefab, go_Character.transform.position,                              go_Character.transform.rotation); 
							skillGO_Effect.transform.parent = go_Character.transform;
							go_Animation.GetComponent<Animation>().Stop();
							// Index 1 is special-cased into the teleport-style sequence, started
							// by name.
							if (i==1) {
								StartCoroutine("SKSkill2Sequence");
							} else {
								StartCoroutine(_playSkillAnim(i, skill_damage[i]));
							}
							break;
						}
					}
				}
			}
		}
	}
	
	IEnumerator _skillCooldownHandler( int skill_idx ,float cooldownDuration ) {
		yield return new WaitForSeconds(cooldownDuration);
		isSkillInCooldown[skill_idx] = false;
	}
	
	private void skillFXDelay(){
		skillManager.ShowSkillFX();
	}
	
	/// <summary>
	/// Timeline: cross-fade into the skill clip, wait skillDamageInterval, deal melee damage or
	/// fire a projectile, wait for the rest of the clip, then clear isSkilling. With a 2-second
	/// clip and a 0.8 interval, the hit lands at 0.8 seconds and the boss is free at 2 seconds.
	/// </summary>
	IEnumerator _playSkillAnim( int skill_idx ,int damage ) {
		hudtext.Add("This is the end! Prepare to Vanish!", new Color(1f, 0.3f, 0.2f), 2f);
		if(skillManager){
			// The skill manager's effect is shown 1 second into the cast.
			Invoke("skillFXDelay", 1f);
		}
		go_Animation.GetComponent<Animation>().CrossFade(skillAnimationStates[skill_idx].name, 0.2f);
		currentSkillCastingDelay = skillAnimationStates[skill_idx].length;
		yield return new WaitForSeconds( skillDamageInterval[skill_idx] );
		if ( skillTypeMelee [skill_idx] ) {
			applyDamageToTargets(damage);
		} else {
			fireProjectile( damage, skill_idx);
		}
		yield return new WaitForSeconds(skillAnimationStates[skill_idx].length - skillDamageInterval[skill_idx]);
		isSkilling = false;
	}
	
	/// <summary>
	/// Basic hit: hit rating is half of baseDex, truncated, with base_damage; baseDex 5 gives a
	/// rating of 2. The event targets the root object of playerTarget.
	/// </summary>
	public void applyDamageToTargets() {
		if (playerTarget == null) {return;}
		int hit_rating = (int)(baseDex * .50f); 
		Messenger.Broadcast<EnemyDamageVO> ( SevenConstants.eventPlayerTakeDmg ,  new EnemyDamageVO ( playerTarget.transform.root.gameObject , new int[]{hit_rating,base_damage} ) );
	}
	/// <summary>
	/// Skill hit: hit rating is 65 percent of baseDex, truncated, so baseDex 5 gives 3, with the
	/// damage passed in.
	/// </summary>
	public void applyDamageToTargets(int damage) {
		if (playerTarget == null) {return;}
		int hit_rating = (int)(baseDex * .65f); 
		Messenger.Broadcast<EnemyDamageVO> ( SevenConstants.eventPlayerTakeDmg ,  new EnemyDamageVO ( playerTarget.transform.root.gameObject , new int[]{hit_rating,damage} ) );
	}
	
	/// <summary>
	/// Spawns the pooled skill particle for this skill at rangedTarget; both rangedTarget and
	/// rangedParticlePrefab must be set for anything to spawn, and a null from the pool fires
	/// nothing.
	/// </summary>
	void fireProjectile( int damage, int skill_idx) {
		if (isDead ) return;
		if (skillParticlePrefab==null || skillParticlePrefab.Length==0) return;
		if (rangedTarget != null && rangedParticlePrefab != null ) {
			GameObject spawnedTurret = GenericObjectPooling.instance.getPooledObject(skillParticlePrefab[skill_idx]);    
			if (spawnedTurret == null) {
				return;
			}
			
			spawnedTurret.SetActive(true);
			spawnedTurret.transform.position = rangedTarget.transform.position;
            spawnedTurret.transform.rotation = rangedTarget.transform.rotation;
			
			FauxGravityBody mFauxGb = spawnedTurret.GetComponent<FauxGravityBody>();
			mFauxGb.m_Attractor = m_Attractor;
			int hit_rating = (int)(baseDex*.65f);
			ParticleBaseController pBase = spawnedTurret.GetComponent<ParticleBaseController>();
			pBase.triggerController.isPlayer = false;
			pBase.damage = damage;
			pBase.hit_rating = hit_rating;
			pBase.crit_rating = (int)baseCrit;			
		} 
	}
	
	/// <summary>
	/// Basic ranged attack, using base_damage and the flat baseHit rather than a rating from
	/// baseDex.
	/// </summary>
	void fireProjectile() {
		if (rangedTarget != null && rangedParticlePrefab != null ) {			
			GameObject spawnedTurret = GenericObjectPooling.instance.getPooledObject(rangedParticlePrefab);    
			if (spawnedTurret == null) {
				return;
			}
			
			spawnedTurret.SetActive(true);
			spawnedTurret.transform.position = rangedTarget.transform.position;
            spawnedTurret.transform.rotation = rangedTarget.transform.rotation;
			
			FauxGravityBody mFauxGb = spawnedTurret.GetComponent<FauxGravityBody>();
			mFauxGb.m_Attractor = m_Attractor;
			ParticleBaseController pBase = spawnedTurret.GetComponent<ParticleBaseController>();
			pBase.triggerController.isPlayer = false;
			pBase.damage = base_damage;
			pBase.hit_rating = baseHit;
			pBase.crit_rating = (int)baseCrit;			
		} 
	}
	
	
	/// <summary>
	/// damageData layout: [0] int array of hit rating, damage and crit chance; [1] attack type; [2]
	/// broadcast flag; [3] attacker object. While a teleport is under way every hit is ignored.
	/// </summary>
	public void ApplyDamage ( PlayerDamageVO damageVO ) {
		baseDodge = (int)(baseDex * .45f);
		if (isChangingState) {
			return;
		}
        ArrayList damageData = damageVO.damageData;
		bool isBroadcast=(bool)damageData[2];
		// A non-broadcast event applies only when its target is this boss.
		if(!isBroadcast){
			if(!(damageVO.target).Equals(gameObject)){
				return;
			}
		}
        int[]       hitValues = (int[])damageData[0];
        string      atkType = (string)damageData[1];
		// Damage counts only while isHit is set, or for particle attacks.
		if ( isHit || atkType.Equals("atktypeparticle") ) {
		   	if ( hitpoints > 0 ) {
				// Hit chance is the attacker's rating over baseDodge times 100. With baseDex 5 the
				// dodge is 2, so a rating of 3 gives 150, which is cut to 99 and gives weights of
				// 1 for a miss against 99 for a hit.
				int hitChance = (int)((hitValues[0]/(float)baseDodge)*100);
				hitChance = hitChance>100?99:hitChance;
				Dictionary<float, int>     weight_table = new Dictionary<float, int>();
				//NO DAMAGE DONE
				weight_table.Add(1, 100-hitChance<=0?1:100-hitChance);
				weight_table.Add(2, 100-hitChance<=0?99:hitChance);
				thebag = urand.ShuffleBag(weight_table);
				//HIT - DMG APPLIED
				if (thebag.Next () == 2) {
					// Defense removes 5 percent before rounding up: 20 becomes 19, and 10 becomes
					// 9.5 and then 10.
					float damageToTake =    Mathf.CeilToInt ( hitValues [1] - (baseDef * hitValues [1]) );
					int critRoll = hitValues [2];
					weight_table = new Dictionary<float, int>();
					// Crit weights: key 1 weighs the attacker's crit chance, key 2 weighs 100
					// minus it, at least 1.
					weight_table.Add(1, critRoll);
					weight_table.Add(2, 100-critRoll<=0?1:100-critRoll);
					thebag = urand.ShuffleBag(weight_table);
					// A guard-break drops the shield before the shield check below, so the same
					// hit already does full damage.
					if (isShieldUp && atkType.Equals("atktypeguardbreak")) {
						isShieldUp = false;
						if (shieldModel) {
							shieldModel.SetActive(false);
						}
						hudtextdamage.Add ( "GUARD CRUSH!" ,  Color.gray, 0f );
					}
					if (isShieldUp) {
						// The shield cuts damage to 1 before the crit roll, so a shielded crit
						// shows 1.5.
						damageToTake = 1f;
					}
					//CRIT - DMG APPLIED
					if (thebag.Next () == 1) {						
						damageToTake = damageToTake * 1.5f; 
						if (isShieldUp) {
							hudtextdamage.Add ( ""+damageToTake ,  Color.gray, 0f );
						} else {
							hudtextdamage.Add ( ""+damageToTake ,  Color.red, 0f );
						}
						//knock back
						float knockBackForce = 300f;
						// Knockback pushes along the body's right axis, its sign set by which way
						// the player faces.
						if (canBeKnockedBack) {
							if(PlayerManager.use.playerFaceDirection==1){
								mRigidbody.AddForce(transform.rotation*Vector3.right*-knockBackForce);
							}else{
								mRigidbody.AddForce(transform.rotation*Vector3.right*(knockBackForce));					
							}
						}
						//shake
						PlayerManager.use.mCamera.doShake(0.12f);
					} else {
						if (isShieldUp) {
							hudtextdamage.Add ( damageToTake ,  Color.gray, 0f );
						} else {
							hudtextdamage.Add ( damageToTake ,  Color.white, 0f );
						}
					}
					// A boss without a target takes its attacker from damageData[3] and starts
					// chasing.
					if (!moveToTarget && playerTarget == null) {
						moveToTarget = true;
						playerTarget = (GameObject) damageData [3];
					}
					OnApplyDamageToHitPoints ( damageToTake );
				} else {
					//MISSED - NO DMG APPLIED
        	        hudtext.Add("miss", Color.green   , 0.1f);
	            }
            }
        }		
	}
	
	/// <summary>
	/// Tells GameManager about the spawn group at once, then waits out the death clip before
	/// rolling drops.
	/// </summary>
	IEnumerator PlayDeathSequence () {
		if(spawnData){
			GameManager.instance.onCheckNextMonsterSpawn(spawnData.spawnGroup);
		}
		yield return new WaitForSeconds(deathAnimation.length);
		ShowDrops();
	}
	
	/// <summary>
	/// Rolls treasureDropChance against 100 minus it; on key 1 it adds DropItem_Prefab under the
	/// treasure animation root, sets it up and registers it with GameManager. Destruction follows
	/// whether or not anything drops.
	/// </summary>
	public void ShowDrops(){
		//drop alternative unique treasure
		if(treasureDropChance>0){
			Dictionary<float, int>     weight_table = new Dictionary<float, int>();
			weight_table.Add(1, treasureDropChance );
			weight_table.Add(2, 100-treasureDropChance);
			thebag = urand.ShuffleBag(weight_table);
			switch ( thebag.Next() ) {
				case 1:
					GameObject dt =        NGUITools.AddChild(TreasureAnimCon.go ,DropItem_Prefab);
					DropTreasureManager drop =        dt.GetComponent<DropTreasureManager>();
					if(drop!=null){
						drop.treasureType = treasureDropType;
						drop.quantity = quantity;
						drop.weaponId = weaponId;
						GameManager.instance.AddTreasureToList(drop);
						dt.SetActive(true);
					}
					break;
				default:
					break;
			}
		}		
		StartCoroutine("_destroyMe");
	}
	
	/// <summary>
	/// Rarities 2 to 5 map to pooled rare, epic, mythical and legendary effects; any other rarity
	/// has none.
	/// </summary>
	GameObject getRarityFX(int rarity) {
		switch (rarity) {
			case 2 :
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_rare_prefab);
			case 3 :
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_epic_prefab);
			case 4 :
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_mythical_prefab);
			case 5 :
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_legendary_prefab);
			default:
			return null;
		}
	}
	
	/// <summary>
	/// Rolls rarity 1 to 5 with weights 25, 25, 20, 15 and 15. Rarity 1 returns the item unchanged;
	/// higher rarities first add random bonus stats, then scale stats by 1.1, 1.3, 1.6 or 2.
	/// </summary>
	Equipment onGetRarityStats(Equipment equipment) {
		Dictionary<float, int>     weight_table = new Dictionary<float, int>();
		weight_table.Add(1, 25);
		weight_table.Add(2, 25);
		weight_table.Add(3, 20);
		weight_table.Add(4, 15);
		weight_table.Add(5, 15);
		thebag = urand.ShuffleBag(weight_table);
		int rarity = (int)thebag.Next();
		equipment.rarity = rarity;
		if (rarity==1) {
			return equipment;
		}
		
		float finalMultiplier = 1f;
		int maxBonus = 0;
		int maxDefBonus = 0;
		int maxBonusAttribute = 0;
		
		switch (rarity) {
			case 2:
			finalMultiplier = 1.1f;
			maxBonusAttribute = 2;
			maxBonus = 2;
			maxDefBonus = 1;
			equipment = onGenerateRandomBonusStat(equipment, maxBonus, maxDefBonus, maxBonusAttribute);
			break;
			case 3:
			finalMultiplier = 1.3f;
			maxBonusAttribute = 3;
			maxBonus = 3;
			maxDefBonus = 1;
			equipment = onGenerateRandomBonusStat(equipment, maxBonus, maxDefBonus, maxBonusAttribute);
			break;
			case 4:
			finalMultiplier = 1.6f;
			maxBonusAttribute = 5;
			maxBonus = 5;
			maxDefBonus = 2;
			equipment = onGenerateRandomBonusStat(equipment, maxBonus, maxDefBonus, maxBonusAttribute);
			break;
			case 5:
			finalMultiplier = 2f;
			maxBonusAttribute = 7;
			maxBonus = 6;
			maxDefBonus = 3;
			equipment = onGenerateRandomBonusStat(equipment, maxBonus, maxDefBonus, maxBonusAttribute);
			break;
		}
		
		// Only positive values are scaled, rounded up: a min damage of 7 at rarity 3 becomes 9.1
		// and then 10.
		equipment.min_damage = equipment.min_damage>0?Mathf.CeilToInt(equipment.min_damage*finalMultiplier):equipment.min_damage;
		equipment.max_damage = equipment.max_damage>0?Mathf.CeilToInt(equipment.max_damage*finalMultiplier):equipment.max_damage;
		equipment.defense = equipment.defense>0?Mathf.CeilToInt(equipment.defense*finalMultiplier):equipment.defense;
		
		// Type 1005 uses bonus_stats, every other type defense_bonus_attributes, the same split as
		// onGenerateRandomBonusStat, so bonuses just added are multiplied too (a bonus of 3 at
		// rarity 5 becomes 6).
		if (equipment.equipment_type == 1005) {
			for (int i=0; i<equipment.bonus_stats.Length; i++) {
				equipment.bonus_stats[i] = equipment.bonus_stats[i]>0?Mathf.CeilToInt(equipment.bonus_stats[i]*finalMultiplier):equipment.bonus_stats[i];
			}
		} else {
			for (int i=0; i<equipment.defense_bonus_attributes.Length; i++) {
				equipment.defense_bonus_attributes[i] = equipment.defense_bonus_attributes[i]>0?Mathf.CeilToInt(equipment.defense_bonus_attributes[i]*finalMultiplier):equipment.defense_bonus_attributes[i];
			}
		}
		return equipment;
	}
		
	
	
	/// <summary>
	/// Visits slots in order and gives each a 90-to-10 chance of a bonus until the cap is reached,
	/// overwriting the slot. Random.Range with ints excludes the upper bound, so values run from 1
	/// to max_bonus_attribute minus 1; at rarity 2 every bonus is 1.
	/// </summary>
	Equipment onGenerateRandomBonusStat(Equipment equipment, int max_bonus_stat, int max_bonus_def_stat, int max_bonus_attribute){
		Dictionary<float, int>     weight_table = new Dictionary<float, int>();
		int bonusStatSize = 0;
		if (equipment.equipment_type == 1005) {
			for (int i=0; i<equipment.bonus_stats.Length; i++) {
				if (bonusStatSize<max_bonus_stat) {
					// Setting by index rather than Add lets the same table be reused across
					// iterations without a duplicate-key error.
					weight_table[1] = 90;
					weight_table[2] = 10;
					thebag = urand.ShuffleBag(weight_table);
					if (thebag.Next() == 1) {
						equipment.bonus_stats[i] = Random.Range(1, max_bonus_attribute);
						bonusStatSize++;
					}
				}
			}
		} else {
			for (int i=0; i<equipment.defense_bonus_attributes.Length; i++) {
				if (bonusStatSize<max_bonus_def_stat) {
					weight_table[1] = 90;
					weight_table[2] = 10;
					thebag = urand.ShuffleBag(weight_table);
					if (thebag.Next() == 1) {
						equipment.defense_bonus_attributes[i] = Random.Range(1, max_bonus_attribute);
						bonusStatSize++;
					}
				}
			}
		}
		return equipment;
	}
	
	/// <summary>
	/// Yields once, then leaves a death effect at the boss's position under deathPrefabTarget
	/// before destroying the boss.
	/// </summary>
	IEnumerator _destroyMe() {
		yield return new WaitForSeconds (0f);
		GameObject childDeath =        NGUITools.AddChild(deathPrefabTarget , deathPrefab) ;
		childDeath.SetActive(true);
		childDeath.transform.position = transform.position;
		childDeath.transform.rotation = transform.rotation;
		Destroy (gameObject);        
	}
	
	void OnApplyDamageToHitPoints ( float damageToTake ) {
		hitpoints   = hitpoints - damageToTake;
		if ( GameManager.instance ) {
		    // The level total adds the damage truncated to an int, so a crit of 1.5 counts as 1.
		    GameManager.instance.TotalDamageInLevel += (int)damageToTake ;
		}
		// slash fx
		//set slashFX Position
		if ( slashFX_prefab  != null) {
			GameObject slashFX = GenericObjectPooling.instance.getPooledObject(slashFX_prefab);    
			Vector3 slashFXPos = transform.position;
			slashFXPos.y +=0.3f;
			slashFX.transform.position = slashFXPos;
			slashFX.SetActive(true);
		} 

		
		// Death is handled once hitpoints reach zero or below.
		if(hitpoints <=0){
			//death sequence
			isDead = true;
			Messenger.Broadcast<List<int>>(SevenConstants.eventQuestMonsterDeath,npc_quest_list);//onMonsterDeath
			Messenger.Broadcast<int>(SevenConstants.eventPlayerGetExp,expToGive);//exp
			//monster creatures
			Vector3 hitboxPOS = go_HitBox.transform.localPosition;
			hitboxPOS.y = -2f;
			go_HitBox.transform.localPosition=hitboxPOS;

			animationControl(103);

			FSMAggroHandler.enabled =false;
			FSMRangeFinder.enabled = false;
			FSMHitboxRangeFinder.enabled = false;
			FSMAttackHandler.enabled = false;
			FSMAttackRangeHandler.enabled = false;
			
			StartCoroutine(PlayDeathSequence());
			
		} else if (!isChangingState && !isSkilling) {
			// Only the first threshold crossed and not yet done fires per hit. With total 100 and
			// thresholds {70, 30}, falling to 65 fires the first one; a later hit to 20 fires the
			// second. A single hit from 80 to 20 fires only the first, leaving the second for a
			// later hit.
			for ( int i = 0; i < CombatHealthStates.Length ; i ++ ) {
				float hpPercent = (hitpoints / totalHitpoints) * 100; 
				if (SevenDebug.DEBUG) {
					Debug.Log("Current life: "+hpPercent);
				}
				if ( hpPercent < CombatHealthStates[i] && !CombatStateDone[i] ) {
					isChangingState = true;
					CombatStateDone[i] = true;
					DoTeleportSequence();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a teleport point with equal weights of 100 divided by the count (three points give 33
	/// each), drawing a key from 1 to n; teleport_to starts as go_Character in case no point
	/// matches.
	/// </summary>
	private void DoTeleportSequence () {
		isSkilling = true;
		currentSkillCastingDelay = 1f;
		hudtext.Add("You wont get away with this!", new Color(1f, 0.3f, 0.2f), 2f);
		int weight = 100/teleportPointsList.Length;
		Dictionary<float, int>     weight_table = new Dictionary<float, int>();
		for(int i=0;i<teleportPointsList.Length;i++){
			weight_table.Add(i+1, weight);
		}
		thebag = urand.ShuffleBag(weight_table);
		int nextTeleportIndex = (int)thebag.Next();
		teleport_to = go_Character;
		for(int i=0;i<teleportPointsList.Length;i++){
			if((i+1).Equals(nextTeleportIndex)){
				teleport_to = teleportPointsList[i];
				break;
			}
		}
		
		// The departure effect goes under deathPrefabTarget, not the boss, so it stays where the
		// boss left.
		GameObject teleportGO =        Instantiate(teleportParticlePrefab,go_Character.transform.position,go_Character.transform.rotation);
		teleportGO.transform.parent = deathPrefabTarget.transform;
		canAttack = false;
		go_Animation.GetComponent<Animation>().Stop();
		StartCoroutine(_teleportSequenceHandler());
	}
	
	/// <summary>
	/// Timeline: 0.2 seconds of attack animation, hide the model, 0.4 seconds later move to the
	/// point with an arrival effect, 0.2 seconds later show it, clear both flags and start skill 2
	/// after a short delay.
	/// </summary>
	IEnumerator _teleportSequenceHandler () {
		go_Animation.GetComponent<Animation>().CrossFade(attackAnimation.name,0.2f);
		yield return new WaitForSeconds(0.2f);
		go_Animation.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		GameObject teleportGO =        Instantiate(teleportParticlePrefab,teleport_to.transform.position,teleport_to.transform.rotation);
		teleportGO.transform.parent = deathPrefabTarget.transform;
		gameObject.transform.position = teleport_to.transform.position;
		gameObject.transform.rotation = teleport_to.transform.rotation;
		yield return new WaitForSeconds(0.2f);
		go_Animation.SetActive(true);
		isSkilling = false;
		isChangingState = false;
		animationControl(101);
		StartCoroutine(delayedSkill2Call());
	}
	
	IEnumerator delayedSkill2Call() {
		// Waits the turn time plus 0.05 seconds (0.3 seconds in all) before the skill-2 sequence
		// starts.
		yield return new WaitForSeconds(rotationSpeed+0.05f);
		GameObject skillGO_Effect =        Instantiate(skillFXPrefab,go_Character.transform.position,go_Character.transform.rotation); 
		skillGO_Effect.transform.parent = go_Character.transform;
		go_Animation.GetComponent<Animation>().Stop();
		StartCoroutine("SKSkill2Sequence");
	}
	
	public void CancelTeleportSequence() {
		// StopCoroutine by name only stops coroutines started by name, so SKSkill2Sequence is always
		// started by name.
		StopCoroutine("SKSkill2Sequence");
		// Same exit as the end of SKSkill2Sequence: point 0 when facing left, otherwise point 1.
		if(currDir == "left"){
			teleport_to = teleportPointsList[0];
		}else{
			teleport_to = teleportPointsList[1];
		}
		gameObject.transform.position = teleport_to.transform.position;
		gameObject.transform.rotation = teleport_to.transform.rotation;
		hudtext.Add("Nyahahaha!", new Color(1f, 0.3f, 0.2f), 0.4f);
		go_Animation.SetActive(true);
		isSkilling = false;
		isChangingState = false;
	}
	/// <summary>
	/// Plays the skill-2 clip, spawns its pooled projectile at rangedTarget with a 2-second
	/// lifetime and skill_damage[1], hides the boss for 0.8 seconds, then reappears at the exit
	/// point for its facing and clears the flags. It needs entry 1 in the skill arrays and at least
	/// two teleport points.
	/// </summary>
	IEnumerator SKSkill2Sequence() {
		if (isDead) {
			yield break;
		}
		hudtext.Add("Catch me if you can!", new Color(1f, 0.3f, 0.2f), 0.4f);
		currentSkillCastingDelay = skillAnimationStates[1].length+1f;
		isSkilling = true;
		go_Animation.GetComponent<Animation>().CrossFade(skillAnimationStates[1].name,0.2f);
		yield return new WaitForSeconds(skillAnimationStates[1].length);
		GameObject spawnedTurret = GenericObjectPooling.instance.getPooledObject(skillParticlePrefab[1]);    
		if ( spawnedTurret != null ) {
			spawnedTurret.SetActive(true);
			spawnedTurret.transform.position = rangedTarget.transform.position;
			spawnedTurret.transform.rotation = rangedTarget.transform.rotation;
			FauxGravityBody fgb = spawnedTurret.GetComponent<FauxGravityBody>();
			fgb.m_Attractor = m_Attractor;
			ParticleBaseController pbc = spawnedTurret.GetComponent<ParticleBaseController>();
			pbc.triggerController.isPlayer = false;
			pbc.autoDestroy = true;
			pbc.particleLifeTime = 2f;
			pbc.damage = skill_damage[1];
			pbc.hit_rating = baseHit;
			pbc.crit_rating = (int)baseCrit;
		} 
		isChangingState = false;
		canAttack=false;
		go_Animation.SetActive(false);
		yield return new WaitForSeconds(0.8f);
		if(currDir == "left"){
			teleport_to = teleportPointsList[0];
		}else{
			teleport_to = teleportPointsList[1];
		}
		gameObject.transform.position = teleport_to.transform.position;
		gameObject.transform.rotation = teleport_to.transform.rotation;
		hudtext.Add("Nyahahaha!", new Color(1f, 0.3f, 0.2f), 0.4f);
		go_Animation.SetActive(true);
		isSkilling = false;
		isChangingState = false;
	}
	
	void OnEnable () {
		// A new indicator is created on every enable and removed on disable.
		GameObject indi = Instantiate(Resources.Load("UI/enemyIndicatorBoss", typeof(GameObject))) as GameObject;
		if (indi) {
			indi.transform.parent = HudRootCon.go.transform;
			indi.transform.localScale = new Vector3(1f,1f,1f);
			indi.GetComponent<UI2DSprite>().enabled = false;
			UIFollowTarget comp = indi.GetComponent<UIFollowTarget>();
			comp.target = transform;
			indicator = indi;
		}
	}
	
	void OnDisable () {
		Destroy(indicator);
	}
}
