using UnityEngine;
using System.Collections;

[System.Serializable]
public class WarriorMale : FauxGravityBody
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
	private float  __gWaitSystem ;
	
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
			bool move ;
			Joystick toptouchPad ;
			move = false	;
			toptouchPad = this.jumpTouchPad	;
			if (!( toptouchPad.IsFingerDown())) {
				this.isGrounded = true	;
			}
			if (this.isGrounded && toptouchPad.IsFingerDown()) {
				move = true	;
				this.isGrounded = false	;
			}
			if (move) {
				this.m_Jumping = true	;
			}
		}
		bool attack ;
		Joystick bottomtouchPad ;
		attack = false	;
		bottomtouchPad = this.attackTouchPad	;
		if (!( bottomtouchPad.IsFingerDown())) {
			this.canAttack = true	;
		}
		if (this.canAttack && bottomtouchPad.IsFingerDown()) {
			attack = true	;
			this.canAttack = false	;
		}
		if (attack) {
		}
	}
	
	/// <summary>
	/// Identical to PlayerGravityBodyJS; changes to one usually need the same in the other.
	/// </summary>
	public override void  FixedUpdate (){
		bool useL = true	;
		if (this.m_Attractor != null) {
			this.m_Attractor.Attract(this)	;
		}
		if (!( this.GetComponent<Rigidbody>().velocity.magnitude >= this.m_MaxSpeed)) {
			float Nforce ;
			Transform charT_Trans ;
			float Nx ;
			Nforce = 0	;
			charT_Trans = MoveObject.use.mainChar.transform	;
			// Zero input takes the idle branch and adds no force.
			if (!( this.moveTouchPad.position.x == 0)) {
				if (!( this.moveTouchPad.position.x >= 0)) {
					// The 0.5 offset gives any touch at least half force; x = 0.4 gives 0.9.
					Nforce = this.moveTouchPad.position.x + -0.5f	;
					if (!( this.currDir.Equals("left"))) {
						this.currDir = "left"	;
						StartCoroutine(MoveObject.use.Rotation(charT_Trans, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				else {
					Nforce = this.moveTouchPad.position.x + 0.5f	;
					if (!( this.currDir.Equals("right"))) {
						this.currDir = "right"	;
						StartCoroutine(MoveObject.use.Rotation(charT_Trans, new Vector3(0f, 180f, 0f), 0.05f))	;
					}
				}
				// With defaults Nx = Nforce times 8 over 6.5; Nforce above 0.65 in size plays run.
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
			this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * (Nforce * this.m_Force))	;
		}
		if (this.m_Jumping == useL) {
			// Jump speed is added along local up, keeping sideways velocity.
			this.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.GetComponent<Rigidbody>().transform.up * this.m_JumpSpeed	;
			this.m_Jumping = false	;
		}
	}
	
	public virtual IEnumerator  playAttackAnim (){
		MoveObject.use.charIsAttack = true	;
		MoveObject.use.mainChar.GetComponent<Animation>().Blend("mluco_attack", 1f, 0.2f)	;
		yield return StartCoroutine(this.attackSeqWaitForSeconds(MoveObject.use.mainChar.GetComponent<Animation>()["mluco_attack"].length))	;
		this.checkIfAttackShouldLoop()	;
	}
	
	/// <summary>
	/// Loops until bolLoopAttackAnim is false, then clears charIsAttack.
	/// </summary>
	public virtual void  checkIfAttackShouldLoop (){
		if (this.bolLoopAttackAnim) {
			StartCoroutine(this.playAttackAnim())	;
		}
		else {
			MoveObject.use.charIsAttack = false	;
		}
	}
	
	public virtual void  cancelAttackAnimation (){
		this.__gWaitSystem = 0f	;
		this.bolLoopAttackAnim = false	;
	}
	
	public virtual IEnumerator  attackSeqWaitForSeconds ( float seconds  ){
		this.__gWaitSystem = seconds	;
		while ( this.__gWaitSystem > 0) {
			this.__gWaitSystem -= Time.deltaTime	;
			yield return null	;
		}
	}
	
	/// <summary>
	/// Applies one opposing push based on facing, not a full stop.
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
		if (collision.gameObject.tag == "game_ground") {
			if (!( this.isGrounded)) {
				this.isGrounded = true	;
			}
		}
	}
}
