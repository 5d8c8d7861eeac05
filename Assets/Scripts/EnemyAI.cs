/*
 * Drives one enemy on a planet-style gravity body: each physics step it is pulled toward the
 * shared attractor, and while it is chasing a target it pushes itself left or right, flipping its
 * model to face the way it moves. Damage arrives as a broadcast message, and each enemy filters
 * the message for itself. A hit is rolled with weighted draws for hit or miss and for critical,
 * and can be reduced by the shield. When hitpoints reach zero the enemy reports quest progress and
 * experience, turns off its PlayMaker state machines, plays its death animation, may drop treasure
 * and then destroys itself. Skills are chosen by chance, each with its own cooldown, and deal
 * melee damage or fire pooled projectiles partway through their animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAI : FauxGravityBody {
	public bool isShieldUp = false;
	public GameObject shieldModel;
	
	/// <summary>
	/// Type, amount and percent chance of the treasure made by ShowDrops; a chance of 0 or a
	/// quantity of 0 means no drop.
	/// </summary>
	public DropTreasureManager.ItemType treasureDropType = DropTreasureManager.ItemType.POTION;
	public int quantity = 1;
	public int treasureDropChance = 0;

	//Only for spawned Monsters
	public EnemySpawnData spawnData = null;
	public GameObject slashFX_prefab;
	public GameObject DropItem_Prefab = null;
	
	private Rigidbody mRigidbody;
	/// <summary>
	/// Step of the idle cycle in Update: 0 plays attack, 1 plays walk, and any other value plays
	/// idle and resets to 0.
	/// </summary>
	protected int thinkState = 0;
	protected float timeScale = 1.0f;

	public float totalHitpoints = 100.0f;

	public bool hasSkill = false;
	public GameObject skillFXPrefab;
	public GameObject[] skillParticlePrefab;
	/// <summary>
	/// Skill data is held in parallel arrays indexed by skill slot, so every array below needs at
	/// least skill_id.Length entries when hasSkill is set.
	/// </summary>
	private Skill[] skill_list;
	public int[] skill_id;
	public bool[] skillTypeMelee;
	public int[] skill_damage;
	public float[] skillDamageInterval;
	public string[] skillAnimName;
	public AnimationState[] skillAnimationStates;
	public int[] skill_effect_id;
	public int[] skill_proc_chance;
	public MultiDimensionalInt[] proc_sequence;
	public bool[] isSkillInCooldown;
	public bool isMoving = false;
	public bool isSkilling = false;
	public float currentSkillCastingDelay = 0.0f;

	public bool canBeKnockedBack = true;

	public int weaponId = -1;

	public float f_MaxSpeed = 5.0f;
	public float f_Force = 10.0f;
	
	/// <summary>
	/// Frame time scaled by timeScale and clamped in Update; thinkTime is counted down by it.
	/// </summary>
	protected float t = 0.033f;
	protected float thinkTime = 0.35f;
	private List<int> npc_quest_list;
	private URandom.ShuffleBagCollection<float> thebag;
	
	public float hitpoints = 100.0f;
	public int base_damage = 3;
	public bool isMelee = true;
	private int mGravityID = 0;
	public int monster_id = -1;
	public int baseBasicDamage = 5;
	public int baseVit = 5;
	public int baseDex = 5;
	public int baseHit = 5;
	private int baseDodge = 1;
	private float baseCrit = 5.0f;
	private float baseDef = 0.05f;

	private HUDText hudtext;
	private HUDText hudtextdamage;
	private GameObject go_HUDText;
	private GameObject go_HUDTextDamage;
	private GameObject indicator;

	public GameObject hudTextPrefab;
	public GameObject hudTextDamagePrefab;

	/// <summary>
	/// Holds "right" or "left". Each change starts a 180 degree flip of the model, so this value
	/// must stay in step with the model's real facing.
	/// </summary>
	private string currDir = "right";
	private float rotationSpeed = 0.25f;

	public bool isHit = false;

	private bool _moveToTarget = false;
	public bool isDead = false;
	private bool isRotating = false;
	public bool canAttack = false;
	private bool isAttacking = false;
	public int currentFaceDirection = 0;

	public GameObject playerTarget;
	public Transform htTarget;
	public GameObject go_Animation;
	public GameObject go_HitBox;

	//ranged only
	public GameObject rangedTarget;
	public GameObject rangedParticlePrefab;

	/// <summary>
	/// Setting this also switches the animation FSM to run (true) or idle (false), but not while a
	/// skill is playing, so the skill animation is not cut off.
	/// </summary>
	public bool moveToTarget {
		get {
			return _moveToTarget;
		}
		set {
			_moveToTarget = value;
			if(!isSkilling) {
				if (_moveToTarget)
					animationControl (101);
				else
					animationControl (100);
			}
		}
	}

	private AnimationState idleAnimation;
	private AnimationState walkAnimation;
	private AnimationState attackAnimation;
	private AnimationState deathAnimation;
	
	//Names should be unique
	public string idleAnimName;
	public string walkAnimName;
	public string attackAnimName;
	public string deathAnimName;
	public int expToGive = 3;
	private UnityRandom urand = new UnityRandom();

	public int[] itemDropRate;
	public int[] itemDropId;
	public int[] itemDropType;

	private PlayMakerFSM FSMAnimationControl;
	private PlayMakerFSM FSMAggroHandler;
	private PlayMakerFSM FSMRangeFinder;
	private PlayMakerFSM FSMHitboxRangeFinder;
	private PlayMakerFSM FSMAttackHandler;
	private PlayMakerFSM FSMAttackRangeHandler;
	private PlayMakerFSM[] internalFSM;

	//Tutorial Var
	private TutorialMonsterKillEvent monsterDeathEvent;

	public float aggroDuration = 3.0f;
	public bool isUpperHemishpere = true;
	public float normalAttackDamageSeqDelay = 1.0f;
	public float attackSequenceLength = 1.0f;

	private float force_direction = 0;
	public GameObject itemDropParentPrefab;
	public GameObject itemDropPrefab;
	public GameObject deathPrefab;
	public GameObject deathPrefabTarget;

	private bool hasJustBeenHealed = false;

	/// <summary>
	/// Turns the AI state machines back on after OnApplyDamageToHitPoints turned them off at death.
	/// FSMAttackRangeHandler is optional, so it is checked first.
	/// </summary>
	void Init () {
		isDead = false;
		FSMAggroHandler.enabled = true;
		FSMRangeFinder.enabled = true;
		FSMHitboxRangeFinder.enabled = true;
		FSMAttackHandler.enabled = true;		
		if(FSMAttackRangeHandler)
			FSMAttackRangeHandler.enabled = true;
	}
	// Use this for initialization
	void Start () {
		mRigidbody = GetComponent<Rigidbody>();
		
		// Each name must match a clip on go_Animation. attackSequenceLength below reads the attack
		// clip's length.
		idleAnimation = go_Animation.GetComponent<Animation>()[idleAnimName];
		walkAnimation = go_Animation.GetComponent<Animation>()[walkAnimName];
		attackAnimation = go_Animation.GetComponent<Animation>()[attackAnimName];
		deathAnimation = go_Animation.GetComponent<Animation>()[deathAnimName];
		attackAnimation = go_Animation.GetComponent<Animation>()[attackAnimName];
		
		attackSequenceLength = attackAnimation.length;
		// Spawned monsters take their gravity id from their spawn data. Enemies placed in the
		// scene use 0.
		if (spawnData == null) {
			mGravityID = 0;
		} else {
			mGravityID = spawnData.mGravityID;
		}
		
		m_Attractor = GameManager.instance.m_Attractor [0];
		itemDropParentPrefab = GameManager.instance.itemDropParentPrefab;
		deathPrefab = GameManager.instance.deathPrefab;
		deathPrefabTarget = GameManager.instance.deathPrefabTarget;

		initEventHandler ();
		getQuestRelatedToMonster ();
		initHudText ();
		assignSkills ();
		// Random.Range with ints leaves out the upper bound, so this is 0 or 1. On 1 the model
		// flips to face left almost at once, over 0.01 seconds.
		int direction = UnityEngine.Random.Range (0, 2);
		if (direction == 1) {
			currDir = "left";
			isRotating = true;
			StartCoroutine (Rotation (go_Animation.transform, new Vector3 (0, 180, 0), 0.01f));
		}
		
		getFSMAttached ();
		// A random start between 0 and 1 second keeps enemies spawned together from cycling their
		// idle animations in lockstep.
		thinkTime = UnityEngine.Random.Range (0, 1f);
	}

	/// <summary>
	/// Matches each child PlayMakerFSM by its FsmName. An FSM whose name is not matched is ignored,
	/// and its field stays null. Init and the death code depend on these fields.
	/// </summary>
	void getFSMAttached(){
		internalFSM = GetComponentsInChildren<PlayMakerFSM>();
		for(int i=0; i<internalFSM.Length; i++){					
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
		internalFSM = null;
	}
	/// <summary>
	/// Maps codes to FSM events: 100 idle, 101 run, 102 attack, 103 death. Other codes, or a
	/// missing animation FSM, do nothing.
	/// </summary>
	void animationControl(int animationState){
		if(FSMAnimationControl != null){
			switch(animationState){
				case 100:
					FSMAnimationControl.Fsm.Event("To Idle");
					break;
				case 101:
					FSMAnimationControl.Fsm.Event("Play Run Anim");
					break;
				case 102:
					FSMAnimationControl.Fsm.Event("Play Attack Anim");
					break;
				case 103:				
					FSMAnimationControl.Fsm.Event("Play Death Anim");
					break;
			}
		}
	}
	/// <summary>
	/// Collects the ids of every quest that targets this monster_id. The list is broadcast on
	/// death, and it is empty if no quest matches.
	/// </summary>
	void getQuestRelatedToMonster(){
		QuestContainer tmpContainer = new QuestContainer ();
		npc_quest_list = new List<int> ();
		for (int i=0; i<tmpContainer.quest_list.Count; i++) {
			QuestVO tmpVO = tmpContainer.quest_list [i];
			if (tmpVO.monster_id == this.monster_id) {
				npc_quest_list.Add (tmpVO.id);
			}
		}
	}
	/// <summary>
	/// Makes two HUD texts under the shared HUD root that follow htTarget. hudtextdamage shows
	/// damage numbers and guard messages, and hudtext shows misses and heals.
	/// </summary>
	void initHudText(){
		go_HUDText = NGUITools.AddChild(HudRootCon.go, hudTextPrefab);
		go_HUDTextDamage = NGUITools.AddChild(HudRootCon.go, hudTextDamagePrefab);

		UIFollowTarget hudFollow = go_HUDText.GetComponentInChildren<UIFollowTarget>();
		UIFollowTarget hudDamageFollow = go_HUDTextDamage.GetComponentInChildren<UIFollowTarget>();
		
		hudFollow.target = htTarget;
		hudDamageFollow.target = htTarget;
		
		hudtext = go_HUDText.GetComponentInChildren<HUDText> ();
		hudtextdamage = go_HUDTextDamage.GetComponentInChildren<HUDText> ();
	}
	
	void assignSkills(){
		if (hasSkill && skill_id != null && skill_id.Length > 0) {
			skill_list = new Skill[skill_id.Length];
			for (int i = 0; i < skill_id.Length; i++) {
				skill_list [i] = CommonUtils.getSkillById(skill_id [i]);
			}
			// Inspector-filled states are kept in size but overwritten: each slot is looked up by
			// the name in skillAnimName.
			if(skillAnimationStates == null) {
				skillAnimationStates = new AnimationState[skill_id.Length];
			}
			for(int i = 0; i < skill_id.Length; i++) {
				skillAnimationStates [i] = go_Animation.GetComponent<Animation>() [skillAnimName [i]];
			}
			
		}
	}

	void Update () {
		// Example: a 0.1 second frame with timeScale 1 gives 0.066, so one long frame cannot skip
		// more than one step of the cycle.
		t = Mathf.Clamp (Time.deltaTime * timeScale, 0, 0.066f);
		thinkTime -= t;
		// The cycle runs only while the enemy is neither chasing nor casting. Chasing hands
		// animation to the FSM through moveToTarget.
		if (thinkTime < 0 && !moveToTarget && !isSkilling) {
			switch (thinkState) {
			case 0:
				go_Animation.GetComponent<Animation>().CrossFade(attackAnimation.name, 0.2f);
				thinkState++;
				thinkTime = attackAnimation.length;
				break;
			case 1:
				go_Animation.GetComponent<Animation>().CrossFade(walkAnimation.name, 0.2f);
				thinkState++;
				// Walk is held for three loops of its clip, while attack and idle each last one
				// clip length.
				thinkTime = walkAnimation.length*3;
				break;
			default:
				go_Animation.GetComponent<Animation>().CrossFade(idleAnimation.name, 0.2f);
				thinkTime = idleAnimation.length;
				thinkState = 0;
				break;
			}
		}
	}
	
	void FixedUpdate () {
		// Attract the rigid body to the attractor
		if (m_Attractor != null) {
			m_Attractor.Attract (this);
		}
		// There is no movement while turning, attacking, using a skill or dead. isRotating is
		// cleared by the Rotation coroutine.
		if(moveToTarget && playerTarget != null && !canAttack && !isRotating && !isSkilling && !isDead){
			Transform thisAnimTransform = go_Animation.transform;
			//take into account max speed
			if(mRigidbody.velocity.magnitude < f_MaxSpeed) {
				// Rounded, so a target less than 0.5 units away on x gives 0. Neither branch runs
				// then, and the force from the previous step is applied again.
				float direction_x = Mathf.Round(playerTarget.transform.position.x - transform.position.x);
				if (direction_x != 0 && playerTarget.transform.position.x > transform.position.x) {
					// On the lower hemisphere the body is upside down, so the sign of the force
					// flips for the same side.
					if(isUpperHemishpere) {
						force_direction = f_Force;
						if (!currDir.Equals ("right")) {// look right
							currDir = "right";
							isRotating = true;
							StartCoroutine (Rotation (thisAnimTransform, new Vector3 (0, 180, 0), rotationSpeed));
						}
					} else {
						force_direction = -f_Force;
						if (!currDir.Equals ("left")) {// look left
							currDir = "left";
							isRotating = true;
							StartCoroutine (Rotation (thisAnimTransform, new Vector3 (0, 180, 0), rotationSpeed));
						}
					}
				} else if (direction_x != 0 && playerTarget.transform.position.x < transform.position.x) {
					if(isUpperHemishpere) {
						force_direction = -f_Force;
						if (!currDir.Equals ("left")) {// look left
							currDir = "left";
							isRotating = true;
							StartCoroutine (Rotation (thisAnimTransform, new Vector3 (0, 180, 0), rotationSpeed));
						}
					}
					else {
						force_direction = f_Force;
						if (!currDir.Equals ("right")) {// look right
							currDir = "right";
							isRotating = true;
							StartCoroutine (Rotation (thisAnimTransform, new Vector3 (0, 180, 0), rotationSpeed));
						}
					}
				}
				if(!isMoving){
					animationControl (101);
					isMoving =true;
				}
				// The push is along the body's own right axis, which follows the surface as
				// gravity turns the body.
				mRigidbody.AddForce( transform.rotation * Vector3.right * force_direction);
			}
		}
	}
	
	// Rotation body to look at the target (player)
	private IEnumerator Rotation(Transform thisTransform, Vector3 degrees, float time) {
		Quaternion startRotation = thisTransform.rotation;
		// The flip is relative to the current rotation, so every call turns the model another 180
		// degrees.
		Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees);
		// Example: time 0.25 gives rate 4, so the turn ends after about a quarter second. Slerp
		// clamps t, so overshooting 1 on the last frame ends exactly on endRotation.
		float rate = 1.0f / time;
		float t = 0.0f;
		while (t < 1.0f) {
			t += Time.deltaTime * rate;
			thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t);
			yield return null;
		}
		isRotating = false;
	}
	
	void initEventHandler () {
		// Every enemy listens to the same damage event, so ApplyDamage has to filter by target
		// itself.
		Messenger.AddListener<PlayerDamageVO> (SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}
	
	void OnDestroy () {
		Messenger.RemoveListener<PlayerDamageVO> (SevenConstants.eventEnemyTakeDmg, ApplyDamage);
		// The HUD texts live under the shared HUD root, so they go with the enemy.
		Destroy(go_HUDText);
		Destroy(go_HUDTextDamage);
	}
	
	/// <summary>
	/// Goes through the skills in order and casts at most one, the first whose proc roll succeeds.
	/// A skill is skipped if its proc chance is -1 or it is on cooldown. Example: a chance of 30
	/// weighs key 1 at 30 against key 2 at 70. A chance of 100 or more gives key 2 a weight of 1,
	/// so the skill still almost always fires.
	/// </summary>
	public void DoSkillTriggerCheck() {
		if (hasSkill && !isSkilling) {
			for (int j = 0; j < skill_list.Length; j++) {
				if(skill_proc_chance[j] != -1 && !isSkillInCooldown[j]) {
					Dictionary<float, int> dict = new Dictionary<float,int>();
					dict[1] = skill_proc_chance[j];
					dict[2] = (100 - skill_proc_chance[j]) <= 0 ? 1 : 100 - skill_proc_chance[j];
					thebag = urand.ShuffleBag(dict);
					
					if(thebag.Next() == 1) {
						if(SevenDebug.DEBUG)
							Debug.Log("Has used skill " + (j+1));
						// Cooldown and isSkilling are set before the coroutines start. This blocks
						// a second cast, and it blocks movement and the idle cycle until
						// _playSkillAnim clears isSkilling.
						isSkillInCooldown[j] = true;
						isSkilling = true;
						StartCoroutine(_skillCooldownHandler(j, skill_list[j].skillCD));			
						GameObject skillFX = Instantiate(skillFXPrefab, go_Animation.transform.position, go_Animation.transform.rotation);
						skillFX.transform.parent = go_Animation.transform;
						// Stops the current clip so the skill clip's crossfade starts from a clean
						// state.
						go_Animation.GetComponent<Animation>().Stop();
						StartCoroutine(_playSkillAnim(j, skill_damage[j]));
						break;
					}
				}
			}
		}
	}
	
	IEnumerator _skillCooldownHandler(int skill_idx, float cooldownDuration) {
		yield return new WaitForSeconds(cooldownDuration);
		isSkillInCooldown[skill_idx] = false;
	}
	
	/// <summary>
	/// Damage lands skillDamageInterval seconds into the skill clip. The enemy stays locked for the
	/// rest of the clip's length. Example: a 1.5 second clip with an interval of 0.5 hits at 0.5
	/// seconds and frees the enemy 1 second later.
	/// </summary>
	IEnumerator _playSkillAnim(int skill_idx, int damage) {
		go_Animation.GetComponent<Animation>().CrossFade(skillAnimationStates[skill_idx].name, 0.2f);
		currentSkillCastingDelay = skillAnimationStates[skill_idx].length;
		yield return new WaitForSeconds(skillDamageInterval[skill_idx]);
		if(skillTypeMelee[skill_idx])
			applyDamageToTargets(damage);
		else
			fireProjectile(damage, skill_idx);		
		yield return new WaitForSeconds(skillAnimationStates[skill_idx].length-skillDamageInterval[skill_idx]);
		isSkilling = false;
	}
		
	/// <summary>
	/// Normal attack. Sends half of baseDex, truncated (5 gives 2), with base_damage, to the root
	/// object of the player target.
	/// </summary>
	public void applyDamageToTargets() {
		if (playerTarget == null)
			return;
		int dodgeRate = (int)(baseDex*0.5f);
		Messenger.Broadcast<EnemyDamageVO> (SevenConstants.eventPlayerTakeDmg,
		                                    new EnemyDamageVO(playerTarget.transform.root.gameObject,
		                                                  new int[] {dodgeRate, base_damage}));
	}
	
	/// <summary>
	/// Skill melee damage. Sends baseHit in place of the dex-based value.
	/// </summary>
	public void applyDamageToTargets(int damage) {
		if (playerTarget == null)
			return;
		Messenger.Broadcast<EnemyDamageVO> (SevenConstants.eventPlayerTakeDmg,
		                                    new EnemyDamageVO (playerTarget.transform.root.gameObject,
		                                                       new int[] { baseHit, damage }
		                                                       ));
	}
	
	void fireProjectile(int damage, int skill_idx) {
		if(skillParticlePrefab == null || skillParticlePrefab.Length == 0)
			return;
		// Both rangedTarget and rangedParticlePrefab must be set for a skill projectile to spawn,
		// even though the pooled object comes from skillParticlePrefab for this slot.
		if (rangedTarget != null && rangedParticlePrefab != null) {
			GameObject go_RangeProjectile = GenericObjectPooling.instance.getPooledObject(skillParticlePrefab[skill_idx]);
			
			if(go_RangeProjectile == null) return;
			
			go_RangeProjectile.SetActive (true);
			go_RangeProjectile.transform.position = rangedTarget.transform.position;
			go_RangeProjectile.transform.rotation = rangedTarget.transform.rotation;
			
			FauxGravityBody fauxBody = go_RangeProjectile.GetComponent<FauxGravityBody> ();
			// The projectile gets the enemy's attractor so it curves with the same gravity.
			// isPlayer false marks it as enemy fire.
			fauxBody.m_Attractor	= this.m_Attractor;			
			
			ParticleBaseController pbc = go_RangeProjectile.GetComponent<ParticleBaseController>();
			pbc.triggerController.isPlayer = false;
			pbc.damage = damage;
			pbc.hit_rating = baseHit;
			pbc.crit_rating = (int)baseCrit;
		}
	}
	
	void fireProjectile() {
		//ranged handler
		if (rangedTarget != null && rangedParticlePrefab != null) {
			GameObject go_RangeProjectile = GenericObjectPooling.instance.getPooledObject(rangedParticlePrefab);
			if(go_RangeProjectile == null) return;
			
			go_RangeProjectile.SetActive (true);
			go_RangeProjectile.transform.position = rangedTarget.transform.position;
			go_RangeProjectile.transform.rotation = rangedTarget.transform.rotation;
			
			FauxGravityBody fauxBody = go_RangeProjectile.GetComponent<FauxGravityBody> ();
			fauxBody.m_Attractor = this.m_Attractor;
			
			ParticleBaseController pbc = go_RangeProjectile.GetComponent<ParticleBaseController> ();
			pbc.triggerController.isPlayer = false;
			pbc.damage = base_damage;
			pbc.hit_rating = baseHit;
			pbc.crit_rating = (int)baseCrit;
		}
	}

	/// <summary>
	/// damageData layout: [0] int[] {accuracy value, damage, crit chance}, [1] attack type string,
	/// [2] adapter flag, [3] attacking GameObject. When the adapter flag is set, every listening
	/// enemy handles the hit, not only the named target.
	/// </summary>
	public void ApplyDamage(PlayerDamageVO damageVO) {
		this.baseDodge = (int)(this.baseDex*0.45f);
		ArrayList ds = damageVO.damageData;
		bool isAdapter = (bool)ds[2];
		if(!isAdapter && !damageVO.target.Equals(this.gameObject))
			return;
		int[] attackData = (int[])ds[0];
		string atkType = (string)ds[1];
		
		// Melee hits count only while isHit is set. Particle attacks always go through. Enemies
		// with no hitpoints left ignore both, so death runs once.
		if( isHit || atkType.Equals("atktypeparticle") ) {
			if (hitpoints > 0) {
				// Example: baseDex 5 gives baseDodge 2, and an accuracy value of 1 gives 1/2*100 =
				// 50. Values over 100 are cut to 99, and exactly 100 also ends up as weights 1 and
				// 99.
				int dodge = (int) (((float)attackData[0]/this.baseDodge)*100);
				dodge = dodge > 100 ? 99 : dodge;
				Dictionary <float, int> weight_table = new Dictionary<float,int> ();
				weight_table [1] = 100-dodge <= 0 ? 1 : 100-dodge;
				weight_table [2] = 100-dodge <= 0 ? 99 : dodge;
				thebag = urand.ShuffleBag (weight_table);
				// Key 2, weighted by the value above, means the hit lands. Key 1 shows a miss.
				if(thebag.Next () == 2) {
					// Defense removes 5 percent, rounded up. 20 becomes 19, and 10 becomes 9.5,
					// which rounds up to 10.
					float damageToTake = Mathf.CeilToInt (attackData [1] - this.baseDef * attackData [1]);
					int critRoll = attackData [2];

					weight_table = new Dictionary<float,int> ();
					weight_table [1] = critRoll;
					weight_table [2] = (100 - critRoll) <= 0 ? 1 : 100 - critRoll;
					thebag = urand.ShuffleBag (weight_table);

					//check for guard breaker attack type first
					if (isShieldUp && atkType.Equals ("atktypeguardbreak")) {
						isShieldUp = false;
						if(shieldModel) {
							shieldModel.SetActive (false);
						}
						hudtextdamage.Add ("GUARD CRUSH!", Color.gray, 0.0f);						
						if (GameManager.instance != null && GameManager.instance.isTutorialLevel) {
							if (monsterDeathEvent == null) {
								monsterDeathEvent = GetComponent<TutorialMonsterKillEvent> ();
							}
							if (monsterDeathEvent) {
								monsterDeathEvent.FirstTimeHitWithGuardBreak ();
							}						
						}
					}
					if(isShieldUp) {
						// Any hit while the shield is up deals 1, or 1.5 on a critical.
						damageToTake = 1;
						if (GameManager.instance != null && GameManager.instance.isTutorialLevel) {
							if (monsterDeathEvent == null) {
								monsterDeathEvent = GetComponent<TutorialMonsterKillEvent> ();
							}
							if (monsterDeathEvent) {
								monsterDeathEvent.FirstTimeHitWithShieldOn ();
							}						
						}
					}
					if(thebag.Next () == 1) {
						// Critical hits deal 1.5 times damage, so 10 becomes 15. When knockback is
						// allowed they push the enemy 300 units along its right axis, away from
						// the way the player faces, and shake the camera.
						damageToTake*= 1.5f;
						if(isShieldUp) {
							hudtextdamage.Add (damageToTake.ToString (), Color.gray, 0.0f);
						}
						else {
							hudtextdamage.Add (damageToTake.ToString (), Color.red, 0.0f);
						}
						if (canBeKnockedBack) {
							//knock back effect
							float forcePower = 300;
							if (PlayerManager.use.playerFaceDirection == 1)
								mRigidbody.AddForce (transform.rotation * Vector3.right * (-forcePower));
							else
								mRigidbody.AddForce (transform.rotation * Vector3.right * forcePower);
						}
						PlayerManager.use.mCamera.doShake (0.12f);
					} else {
						if(isShieldUp) {
							hudtextdamage.Add (damageToTake, Color.gray, 0.0f);
						}
						else {
							hudtextdamage.Add (damageToTake, Color.white, 0.0f);
						}
					}
					
					// An idle enemy that is hit starts chasing its attacker. Setting moveToTarget
					// also starts the run animation.
					if (!moveToTarget && playerTarget == null) {
						moveToTarget = true;
						playerTarget = (GameObject)ds [3];
					}
					
					OnApplyDamageToHitPoints (damageToTake);
				}

				else {
					hudtext.Add("miss", Color.green, 0.1f);
				}
			}
		}
	}
	/// <summary>
	/// The spawner is told at once, but the enemy waits for the death clip before drops and
	/// removal.
	/// </summary>
	IEnumerator PlayDeathSequence() {
		if(spawnData != null)
			GameManager.instance.onCheckNextMonsterSpawn (spawnData.spawnGroup);
		
		yield return new WaitForSeconds (deathAnimation.length);

		if (GameManager.instance != null && GameManager.instance.isTutorialLevel) {
			if (monsterDeathEvent == null) {
				monsterDeathEvent = GetComponent<TutorialMonsterKillEvent> ();
			}
			if (monsterDeathEvent) {
				monsterDeathEvent.OnMonsterDeath ();
			}
		}
		ShowDrops ();
	}
	public void ShowDrops(){
		// Example: a chance of 30 weighs a drop at 30 against 70. At 100 the no-drop weight is 0.
		// With no chance or no quantity the roll is skipped, but the enemy is still destroyed.
		if (treasureDropChance> 0 && quantity >0) {
			
			Dictionary <float, int> weight_table = new Dictionary<float,int>();
			weight_table [1] = treasureDropChance;
			weight_table [2] = 100 - treasureDropChance;
			
			thebag = urand.ShuffleBag (weight_table);
			
			if (thebag.Next () == 1) {
				GameObject go_treasureDrop = NGUITools.AddChild (TreasureAnimCon.go, DropItem_Prefab);
				DropTreasureManager dtm = go_treasureDrop.GetComponent<DropTreasureManager> ();
				
				if (dtm != null) {
					dtm.treasureType = this.treasureDropType;
					dtm.quantity = this.quantity;
					dtm.weaponId = this.weaponId;
					GameManager.instance.AddTreasureToList (dtm);
					go_treasureDrop.SetActive (true);
				}
			}
		}
		StartCoroutine ("_destroyMe");
	}
	
	/// <summary>
	/// Rarities 2 to 5 take a pooled effect from GameManager. Rarity 1 and unknown values return
	/// null.
	/// </summary>
	GameObject getRarityFX(int rarity) {
		switch (rarity) {
		case 2:
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_rare_prefab);
		case 3:
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_epic_prefab);
		case 4:
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_mythical_prefab);
		case 5:
			return GenericObjectPooling.instance.getPooledObject(GameManager.instance.item_drop_legendary_prefab);
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Rarity weights add up to 100: common 25, rare 25, epic 20, mythical 15, legendary 15. Common
	/// items come back with only the rarity set.
	/// </summary>
	Equipment onGetRarityStats(Equipment equipment) {
		Dictionary <float, int> weight_table = new Dictionary<float,int>();
		weight_table [1] = 25;
		weight_table [2] = 25;
		weight_table [3] = 20;
		weight_table [4] = 15;
		weight_table [5] = 15;
		
		thebag = urand.ShuffleBag (weight_table);
		
		int randomItemRarity = (int)thebag.Next();	
		equipment.rarity = randomItemRarity;
		
		if(randomItemRarity == 1) {
			return equipment;
		}
		
		float rarityMulti = 1;		
		
		int bonus_def_stats = 0;
		int bonus_attributes = 0;
		int max_bonus_stat = 0;
		
		switch(randomItemRarity) {
		case 2:
			rarityMulti = 1.1f;
			max_bonus_stat = 2;
			bonus_attributes = 2;
			bonus_def_stats = 1;
			// Arguments are passed by position: bonus_attributes fills the bonus_stats limit,
			// bonus_def_stats the defense limit, and max_bonus_stat the exclusive top of each
			// roll.
			equipment = onGenerateRandomBonusStat(equipment, bonus_attributes, bonus_def_stats, max_bonus_stat);
			break;
		case 3:
			rarityMulti = 1.3f;	
			max_bonus_stat = 3;					
			bonus_attributes = 3;
			bonus_def_stats = 1;
			equipment = onGenerateRandomBonusStat(equipment, bonus_attributes, bonus_def_stats, max_bonus_stat);
			break;
		case 4:
			rarityMulti = 1.6f;
			max_bonus_stat = 5;					
			bonus_attributes = 5;
			bonus_def_stats = 2;
			equipment = onGenerateRandomBonusStat(equipment, bonus_attributes, bonus_def_stats, max_bonus_stat);
			break;
		case 5:
			rarityMulti = 2.0f;
			max_bonus_stat = 7;
			bonus_attributes = 6;
			bonus_def_stats = 3;
			equipment = onGenerateRandomBonusStat(equipment, bonus_attributes, bonus_def_stats, max_bonus_stat);
			break;
		}
		// Only positive stats are scaled, and they are rounded up. Example: epic 1.3 turns a
		// damage of 7 into 9.1, which becomes 10. Bonus values rolled just above are scaled too.
		equipment.min_damage = equipment.min_damage > 0 ? Mathf.CeilToInt(equipment.min_damage*rarityMulti) : equipment.min_damage;
		equipment.max_damage = equipment.max_damage > 0 ? Mathf.CeilToInt(equipment.max_damage*rarityMulti) : equipment.max_damage;
		equipment.defense = equipment.defense > 0 ? Mathf.CeilToInt(equipment.defense*rarityMulti) : equipment.defense;
		if(equipment.equipment_type == 1005) {
			for(int i=0; i<equipment.bonus_stats.Length; i++) {
				equipment.bonus_stats[i] = equipment.bonus_stats[i] > 0 ? Mathf.CeilToInt(equipment.bonus_stats[i]*rarityMulti) : equipment.bonus_stats[i];
			}
		} else {
			for(int i=0; i<equipment.defense_bonus_attributes.Length; i++) {
				equipment.defense_bonus_attributes[i] = equipment.defense_bonus_attributes[i] > 0 ? Mathf.CeilToInt(equipment.defense_bonus_attributes[i]*rarityMulti) : equipment.defense_bonus_attributes[i];
			}
		}
		return equipment;
	}
	
	/// <summary>
	/// Each slot, in order, has a 90 percent chance of a value until the limit is reached, so early
	/// slots fill first. Random.Range with ints leaves out the top, so a top of 2 always gives 1,
	/// and 7 gives 1 to 6.
	/// </summary>
	Equipment onGenerateRandomBonusStat(Equipment equipment, int max_bonus_stat, int max_bonus_def_stat,int max_bonus_attribute) {
		Dictionary <float, int> weight_table = new Dictionary<float,int>();
		int bonus_stats = 0;
		if(equipment.equipment_type == 1005) {
			for(int i=0; i<equipment.bonus_stats.Length; i++) {
				if(bonus_stats < max_bonus_stat) {
					weight_table[1] = 90;
					weight_table[2] = 10;
					thebag = urand.ShuffleBag(weight_table);
					if(thebag.Next() == 1) {
						equipment.bonus_stats[i] = UnityEngine.Random.Range(1, max_bonus_attribute);
						bonus_stats++;
					}
				}
			}
		}
		else {
			for(int i=0; i<equipment.defense_bonus_attributes.Length; i++) {
				if(bonus_stats < max_bonus_def_stat) {
					weight_table[1] = 90;
					weight_table[2] = 10;
					thebag = urand.ShuffleBag(weight_table);
					if(thebag.Next() == 1) {
						equipment.defense_bonus_attributes[i] = UnityEngine.Random.Range(1, max_bonus_attribute);
						bonus_stats++;
					}				
				}
			}
		}
		return equipment;
	}
	
	/// <summary>
	/// Yields once, then leaves the death effect at the enemy's last position and rotation before
	/// the object is destroyed.
	/// </summary>
	IEnumerator _destroyMe() {
		yield return new WaitForSeconds (0);

		GameObject child = NGUITools.AddChild(deathPrefabTarget, deathPrefab);
		child.SetActive(true);
		child.transform.position = transform.position;
		child.transform.rotation = transform.rotation;
		GameObject.Destroy (gameObject);
	}
	
	void OnApplyDamageToHitPoints (float damageToTake) {
		hitpoints = hitpoints - damageToTake;
		
		//Total Damage for level
		if(GameManager.instance) GameManager.instance.TotalDamageInLevel += (int)damageToTake;

		if(slashFX_prefab != null){
			GameObject fxPrefab = GenericObjectPooling.instance.getPooledObject(slashFX_prefab);
			Vector3 pos		= transform.position;			
			pos.y			+= 0.3f;
						
			fxPrefab.transform.position = pos;
			fxPrefab.SetActive(true);
		}
		
		// Death does not stop the rigidbody. Lowering the hitbox to local y -2 moves it out of
		// reach of further hits, and turning off the FSMs stops aggro and attacks.
		if (hitpoints <= 0) {
			isDead = true;
			Messenger.Broadcast<List<int>>(SevenConstants.eventQuestMonsterDeath, npc_quest_list);
			Messenger.Broadcast<int> (SevenConstants.eventPlayerGetExp, expToGive);
			Vector3 pos = go_HitBox.transform.localPosition;
			pos.y = -2.0f;
			go_HitBox.transform.localPosition = pos;	
			animationControl(103);
			
			FSMAggroHandler.enabled = false;
			FSMRangeFinder.enabled = false;
			FSMHitboxRangeFinder.enabled = false;
			FSMAttackHandler.enabled = false;		
			if(FSMAttackRangeHandler)
				FSMAttackRangeHandler.enabled = false;
			StartCoroutine (PlayDeathSequence());
		}
	}

	/// <summary>
	/// Heals are accepted at most once every healCoolDown seconds, and heals in between are
	/// dropped. Example: 90 of 100 hitpoints healed by 20 shows "+10" and caps at 100.
	/// </summary>
	public void receiveHeal(int healAmount) {
		if(hasJustBeenHealed)
			return;
		
		hasJustBeenHealed = true;
		StopCoroutine("healSpamCD");
		StartCoroutine(healSpamCD());
		
		float actualHealed = healAmount;
		if(hitpoints + actualHealed <= totalHitpoints) {
			hudtext.Add("+" + actualHealed, Color.green, 0.1f);
			hitpoints += actualHealed;
		} else {
			int hitpointsRecovered = (int)totalHitpoints - (int)hitpoints;
			hudtext.Add("+" + hitpointsRecovered, Color.green, 0.1f);
			hitpoints = totalHitpoints;
		}
	}
	private float healCoolDown = 3.0f;
	private IEnumerator healSpamCD() {
		yield return new WaitForSeconds(healCoolDown);
		hasJustBeenHealed = false;
	}
	public bool showIndicator = true;
	/* enemy indicator */
	void OnEnable () {
		// The indicator follows this transform. A new one is made each time the object is enabled
		// and removed when it is disabled.
		if (showIndicator) {
			// The indicator starts with its sprite hidden. It is kept in indicator so OnDisable
			// can destroy it.
			GameObject newChild = Instantiate (Resources.Load ("UI/enemyIndicatorNormal", typeof(GameObject))) as GameObject;
			if(newChild){
				newChild.transform.parent = HudRootCon.go.transform;
				newChild.transform.localScale = new Vector3(1,1,1);
				newChild.GetComponent<UI2DSprite>().enabled = false;
				UIFollowTarget followComp = newChild.GetComponent<UIFollowTarget>();
				followComp.target = transform;
				indicator = newChild;
			}
		}
	}
	void OnDisable () {
		Destroy(indicator);
	}
}
