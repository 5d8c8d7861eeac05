/*
 * Player controller with the same touch-pad movement, jump and looping attack as
 * PlayerGravityBodyJS, plus combat stats. From Start until OnDestroy it listens on Messenger for
 * incoming enemy damage and for experience. At the end of each attack cycle it broadcasts one
 * damage message per object in targets. Each turn also writes playerFaceDirection on
 * PlayerManager.use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WarriorScript : FauxGravityBody
{
	
	public float m_MaxSpeed  = 4.5f;
	public float m_Force  = 8f;
	public float m_JumpSpeed  = 5f;
	private bool m_Jumping ;
	private float move_force ;
	public Joystick moveTouchPad ;
	public Joystick jumpTouchPad ;
	public Joystick attackTouchPad ;
	public bool isGrounded  = true;
	private bool canAttack  = true;
	public bool bolLoopAttackAnim ;
	private string currDir  = "right";
	private float  waitTimeLeft ;
	public float hitpoints  = 100f;
	public float maxHitpoints  = 100f;
	public int hitRating  = 10;
	public int damage  = 10;
	public int crit  = 5;
	public int dodge  = 2;
	public int experience ;
	public int targetAreaID ;
	public bool isInPortal ;
	/// <summary>
	/// Objects hit by each finished attack cycle. The list is public, removeInArray drops one
	/// entry, and an empty list sends no damage.
	/// </summary>
	public List<GameObject> targets  = new List<GameObject>();
	/// <summary>
	/// Rebuilt on every ApplyDamage call before its single draw.
	/// </summary>
	private URandom.ShuffleBagCollection<float> thebag ;
	private UnityRandom urand  = new UnityRandom();
	
	/// <summary>
	/// Reads the shared MoveObject.use.charIsAttack flag rather than per-object state.
	/// </summary>
	public virtual bool isAttacking
	{
		get
		{
			return MoveObject.use.charIsAttack;
		}
	}
	
	public virtual float HorizontalForce
	{
		get
		{
			return Input.GetAxis( "Horizontal" ) * this.m_Force;
		}
	}
	
	public virtual float VerticalForce
	{
		get
		{
			return Input.GetAxis( "Vertical" ) * this.m_Force;
		}
	}
	
	public virtual void  Start (){
		MoveObject.use.mainChar.GetComponent<Animation>()["mluco_attack"].layer = 10	;
		MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_idle", 1f, 0.2f)	;
		// These registrations are removed in OnDestroy with the same event keys and methods.
		Messenger.AddListener<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg, this.ApplyDamage)	;
		Messenger.AddListener<int>(SevenConstants.eventPlayerGetExp, this.AddExperience)	;
	}
	
	public virtual void  OnDestroy (){
		Messenger.RemoveListener<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg, this.ApplyDamage)	;
		Messenger.RemoveListener<int>(SevenConstants.eventPlayerGetExp, this.AddExperience)	;
	}
	
	public virtual void  Update (){
		if (this.isGrounded) {
			bool jump ;
			jump = false	;
			if (!( this.jumpTouchPad.IsFingerDown())) {
				this.isGrounded = true	;
			}
			// One jump per press while grounded. The request waits in m_Jumping for FixedUpdate.
			if (this.isGrounded && this.jumpTouchPad.IsFingerDown()) {
				jump = true	;
				this.isGrounded = false	;
			}
			if (jump) {
				this.m_Jumping = true	;
			}
		}
		bool attack ;
		attack = false	;
		if (!( this.attackTouchPad.IsFingerDown())) {
			this.canAttack = true	;
		}
		// canAttack returns only after the pad is released, so a held press starts one attack.
		if (this.canAttack && this.attackTouchPad.IsFingerDown()) {
			attack = true	;
			this.canAttack = false	;
		}
		if (attack) {
			StartCoroutine(this.playAttackAnim())	;
		}
	}
	
	public override void  FixedUpdate (){
		if (this.m_Attractor != null) {
			this.m_Attractor.Attract(this)	;
		}
		// Movement and move animation are skipped at or above m_MaxSpeed, but the pending jump
		// below still applies.
		if (!( this.GetComponent<Rigidbody>().velocity.magnitude >= this.m_MaxSpeed)) {
			float Nforce ;
			Transform charTransform ;
			float Nx ;
			Nforce = 0	;
			charTransform = MoveObject.use.mainChar.transform	;
			if (!( this.moveTouchPad.position.x == 0)) {
				if (!( this.moveTouchPad.position.x >= 0)) {
					Nforce = this.moveTouchPad.position.x + -0.5f	;
					if (!( this.currDir.Equals("left"))) {
						this.currDir = "left"	;
						// playerFaceDirection is 1 when facing left and 0 when facing right.
						PlayerManager.use.playerFaceDirection = 1	;
						StartCoroutine(MoveObject.use.Rotation(charTransform, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				else {
					Nforce = this.moveTouchPad.position.x + 0.5f	;
					if (!( this.currDir.Equals("right"))) {
						this.currDir = "right"	;
						PlayerManager.use.playerFaceDirection = 0	;
						StartCoroutine(MoveObject.use.Rotation(charTransform, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				// With defaults the divisor is 6.5. Pad x 0.2 gives Nforce 0.7 and Nx ≈ 0.86,
				// above 0.8, so run. Pad x 0.1 gives Nx ≈ 0.74, so walk.
				Nx = Nforce * this.m_Force / (this.m_MaxSpeed + 2)	;
				if (!( Nx <= 0)) {
					if (!( Nx <= 0.8f)) {
						MoveObject.use.mainChar.GetComponent<Animation>().CrossFade("mluco_run")	;
					}
					else {
						MoveObject.use.mainChar.GetComponent<Animation>().CrossFade("mluco_walk")	;
					}
				}
				else if (!( Nx >= 0)) {
					if (!( Nx >= -0.8f)) {
						MoveObject.use.mainChar.GetComponent<Animation>().CrossFade("mluco_run")	;
					}
					else {
						MoveObject.use.mainChar.GetComponent<Animation>().CrossFade("mluco_walk")	;
					}
				}
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_idle", 0f, 0.1f)	;
			}
			else {
				Nforce = this.moveTouchPad.position.x	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_idle", 1f, 0.3f)	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_walk", 0f, 0.2f)	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_run", 0f, 0.2f)	;
			}
			// Force scales with Nforce along the local right, and zero pad input adds none.
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * (Nforce * this.m_Force))	;
		}
		if (this.m_Jumping) {
			this.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.GetComponent<Rigidbody>().transform.up * this.m_JumpSpeed	;
			this.m_Jumping = false	;
		}
	}
	
	public virtual IEnumerator  playAttackAnim (){
		MoveObject.use.charIsAttack = true	;
		MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_attack", 1f, 0.2f)	;
		yield return StartCoroutine(this.attackSeqWaitForSeconds(MoveObject.use.mainChar.GetComponent<Animation>()["mluco_attack"].length))	;
		// Damage goes out after the clip wait, once per cycle, including each looped cycle.
		this.applyDamageToTargets()	;
		this.checkIfAttackShouldLoop()	;
	}
	
	public virtual void  checkIfAttackShouldLoop (){
		if (this.bolLoopAttackAnim) {
			StartCoroutine(this.playAttackAnim())	;
		}
		else {
			MoveObject.use.charIsAttack = false	;
		}
	}
	
	public virtual void  cancelAttackAnimation (){
		this.waitTimeLeft = 0f	;
		this.bolLoopAttackAnim = false	;
	}
	
	public virtual void  applyDamageToTargets (){
		for (int i = 0; i < this.targets.Count; i++) {
			// The payload is built per target: an int array of hitRating, damage and crit, the
			// string "atktypenormal", false, and this game object as the attacker.
			ArrayList damageData = new ArrayList { new int[]{this.hitRating, this.damage, this.crit}, "atktypenormal", false, this.gameObject }	;
			Messenger.Broadcast<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, new PlayerDamageVO(this.targets[i], damageData))	;
		}
	}
	
	public virtual bool  isInTargetsArray ( GameObject go , List<GameObject> list  ){
		return list.Contains(go);
	}
	
	public virtual void  removeInArray ( GameObject go  ){
		this.targets.Remove(go)	;
	}
	
	/// <summary>
	/// Enemy hits for this warrior's root: the dodge roll weighs the attacker's hit rating against
	/// dodge as MonsterHealthManager does (at least 1 miss in 100), then the damage is lost.
	/// </summary>
	public virtual void  ApplyDamage ( EnemyDamageVO damageVO  ){
		if (damageVO.target == this.transform.root.gameObject) {
			// Example: damageData[0] 10 against dodge 2 gives 10 / 2 * 100 = 500, which is capped
			// to 99. damageData[0] 1 gives 50.
			int chanceToDodge = (int)((float)damageVO.damageData[0] / this.dodge * 100f)	;
			chanceToDodge = chanceToDodge > 100 ? 99 : chanceToDodge	;
			Dictionary<float, int> weights = new Dictionary<float, int>()	;
			// Key 1f holds the miss weight and key 2f the hit weight. At 99 this gives 1 and 99.
			// At exactly 100 both guards fire and give the same 1 and 99. At 50 it gives 50 and
			// 50.
			weights[1f] = 100 - chanceToDodge <= 0 ? 1 : 100 - chanceToDodge	;
			weights[2f] = 100 - chanceToDodge <= 0 ? 99 : chanceToDodge	;
			this.thebag = this.urand.ShuffleBag(weights)	;
			// Only a drawn 2f removes damageData[1] from hitpoints.
			if (this.thebag.Next() == 2f) {
				this.hitpoints -= damageVO.damageData[1]	;
			}
		}
	}
	
	public virtual void  AddExperience ( int exp  ){
		this.experience += exp	;
	}
	
	public virtual void  ApplyConsumableOrbHeal ( int amount  ){
		// Clamped to maxHitpoints: 95 plus 20 gives 115, stored as 100 with the default maximum.
		this.hitpoints += amount	;
		if (this.hitpoints > this.maxHitpoints) {
			this.hitpoints = this.maxHitpoints	;
		}
	}
	
	/// <summary>
	/// Level 1 gives the field defaults; each level adds to every stat and refills hit points.
	/// </summary>
	public virtual void  DebugPlayerStats ( int level  ){
		// Level 3 gives hitRating 14, damage 14, crit 7, dodge 4 and 120 hit points.
		this.hitRating = 8 + 2 * level	;
		this.damage = 8 + 2 * level	;
		this.crit = 4 + level	;
		this.dodge = 1 + level	;
		this.maxHitpoints = 90 + 10 * level	;
		this.hitpoints = this.maxHitpoints	;
	}
	
	public virtual IEnumerator  attackSeqWaitForSeconds ( float seconds  ){
		// cancelAttackAnimation zeroes this timer, which ends the current attack wait on the next
		// frame.
		this.waitTimeLeft = seconds	;
		while ( this.waitTimeLeft > 0) {
			this.waitTimeLeft -= Time.deltaTime	;
			yield return null	;
		}
	}
	
	public virtual void  doStopCharacter (){
		// One push of m_Force opposite the facing: facing right pushes along local left.
		if (this.currDir.Equals("right")) {
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * -this.m_Force)	;
		}
		else {
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * this.m_Force)	;
		}
	}
	
	public override void  OnCollisionEnter ( Collision collision  ){
		base.OnCollisionEnter(collision)	;
		// Only this flag re-enables jumping after a jump clears it.
		if (collision.gameObject.tag == "game_ground") {
			if (!( this.isGrounded)) {
				this.isGrounded = true	;
			}
		}
	}
}
