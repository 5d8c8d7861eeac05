/*
 * Moves the player character on a faux-gravity surface from three on-screen touch pads, one each
 * for moving, jumping and attacking. Update turns pad presses into one-shot jump and attack
 * requests. FixedUpdate applies movement force, picks walk, run or idle blends on
 * MoveObject.use.mainChar and performs any pending jump. Attacks keep the shared
 * MoveObject.use.charIsAttack flag set for as long as the attack cycle runs or loops.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerGravityBodyJS : FauxGravityBody
{
	
	public float m_MaxSpeed  = 4.5f;
	public float m_Force  = 8f;
	public float m_JumpSpeed  = 5f;
	private bool m_Jumping ;
	private float move_force ;
	public Joystick moveTouchPad ;
	public Joystick jumpTouchPad ;
	public Joystick attackTouchPad ;
	/// <summary>
	/// Cleared on a jump and set again by touching a game_ground object, so one jump is allowed per
	/// landing.
	/// </summary>
	public bool isGrounded  = true;
	/// <summary>
	/// Set again only once the attack pad is released, so holding the pad gives a single attack.
	/// </summary>
	private bool canAttack  = true;
	public bool bolLoopAttackAnim ;
	private string currDir  = "right";
	private float  waitTimeLeft ;
	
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
	}
	
	public virtual void  Update (){
		if (this.isGrounded) {
			bool jump ;
			jump = false	;
			if (!( this.jumpTouchPad.IsFingerDown())) {
				this.isGrounded = true	;
			}
			// A jump needs a press while grounded. The request is stored in m_Jumping for
			// FixedUpdate to apply.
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
		// At or above m_MaxSpeed no move force or move animation is applied, though a pending jump
		// still is.
		if (!( this.GetComponent<Rigidbody>().velocity.magnitude >= this.m_MaxSpeed)) {
			float Nforce ;
			Transform charTransform ;
			float Nx ;
			Nforce = 0	;
			charTransform = MoveObject.use.mainChar.transform	;
			if (!( this.moveTouchPad.position.x == 0)) {
				if (!( this.moveTouchPad.position.x >= 0)) {
					// The 0.5 offset makes any non-zero pad input push with at least half force: x
					// = -0.1 gives Nforce -0.6.
					Nforce = this.moveTouchPad.position.x + -0.5f	;
					if (!( this.currDir.Equals("left"))) {
						this.currDir = "left"	;
						StartCoroutine(MoveObject.use.Rotation(charTransform, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				else {
					Nforce = this.moveTouchPad.position.x + 0.5f	;
					if (!( this.currDir.Equals("right"))) {
						this.currDir = "right"	;
						StartCoroutine(MoveObject.use.Rotation(charTransform, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				// Nx picks the clip. With defaults, x = 0.1 gives Nforce 0.6 and Nx = 0.6 * 8 /
				// 6.5 ≈ 0.74, a walk. x = 0.5 gives Nforce 1.0 and Nx ≈ 1.23, above 0.8, a run.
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
				// Pad x is zero here, so no force is added this step.
				Nforce = this.moveTouchPad.position.x	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_idle", 1f, 0.3f)	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_walk", 0f, 0.2f)	;
				MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_run", 0f, 0.2f)	;
			}
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * (Nforce * this.m_Force))	;
		}
		if (this.m_Jumping) {
			// Adds m_JumpSpeed along the body's local up, which the attractor keeps turning toward
			// the direction away from its centre.
			this.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.GetComponent<Rigidbody>().transform.up * this.m_JumpSpeed	;
			this.m_Jumping = false	;
		}
	}
	
	public virtual IEnumerator  playAttackAnim (){
		MoveObject.use.charIsAttack = true	;
		MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_attack", 1f, 0.2f)	;
		// Waits one attack-clip length, which cancelAttackAnimation can shorten by zeroing
		// waitTimeLeft.
		yield return StartCoroutine(this.attackSeqWaitForSeconds(MoveObject.use.mainChar.GetComponent<Animation>()["mluco_attack"].length))	;
		this.checkIfAttackShouldLoop()	;
	}
	
	public virtual void  checkIfAttackShouldLoop (){
		if (this.bolLoopAttackAnim) {
			StartCoroutine(this.playAttackAnim())	;
		}
		else {
			// charIsAttack stays true through every looped cycle and is cleared only when the loop
			// ends.
			MoveObject.use.charIsAttack = false	;
		}
	}
	
	public virtual void  cancelAttackAnimation (){
		this.waitTimeLeft = 0f	;
		this.bolLoopAttackAnim = false	;
	}
	
	public virtual IEnumerator  attackSeqWaitForSeconds ( float seconds  ){
		this.waitTimeLeft = seconds	;
		while ( this.waitTimeLeft > 0) {
			this.waitTimeLeft -= Time.deltaTime	;
			yield return null	;
		}
	}
	
	/// <summary>
	/// Pushes once with m_Force opposite the current facing: facing right pushes along local left.
	/// </summary>
	public virtual void  doStopCharacter (){
		if (this.currDir.Equals("right")) {
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * -this.m_Force)	;
		}
		else {
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * this.m_Force)	;
		}
	}
	
	public override void  OnCollisionEnter ( Collision collision  ){
		base.OnCollisionEnter(collision)	;
		if (collision.gameObject.tag == "game_ground") {
			if (!( this.isGrounded)) {
				this.isGrounded = true	;
			}
		}
	}
}
