/*
 * Drives an enemy that walks on a faux-gravity surface toward a target once detected and plays a
 * looping attack. Detection and attacks are switched from outside: a range trigger calls
 * instantDetect and undetectTarget, and a hit-box trigger sets bolLoopAttackAnim, starts
 * playAttackAnim and later calls cancelAttackAnimation. FixedUpdate reads hasDetectedEnemy and
 * isAttacking to choose between chasing, standing still and idling.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AIBaseScriptJS : FauxGravityBody
{
	
	public float m_MaxSpeed  = 4.5f;
	public float m_Force  = 8f;
	public float m_JumpSpeed  = 5f;
	private bool m_Jumping ;
	private float move_force ;
	private bool isGrounded ;
	public GameObject target ;
	public GameObject enemyChar ;
	public float trackingTime  = 2f;
	/// <summary>
	/// Facing flag, "right" or "left". The model is turned only when the chase direction differs
	/// from it, so the turn coroutine starts once per reversal.
	/// </summary>
	private string currDir  = "right";
	private float  waitTimeLeft ;
	private bool hasDetectedEnemy ;
	private bool tmpHasDetectedEnemy ;
	private bool canAttack  = true;
	private bool isAttacking ;
	public bool bolLoopAttackAnim ;
	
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
			// Layer 10 ranks the attack clip above the idle and walk clips, which stay on the
			// default layer 0, so blending it in takes over the pose.
			enemyChar.GetComponent<Animation>()["mluco_attack"].layer = 10	;
			enemyChar.GetComponent<Animation>().Blend("mluco_idle", 1f, 0.2f)	;
	}
	
	public virtual void  Update (){
	}
	
	public override void  FixedUpdate (){
		// Repeats the base class pull instead of calling base.FixedUpdate, so attraction runs once
		// per step.
		if (this.m_Attractor != null) {
			this.m_Attractor.Attract(this)	;
		}
		// Force is added only below m_MaxSpeed (4.5 by default). At or above it the body coasts
		// and the animation blends are left as they were.
		if (!( this.GetComponent<Rigidbody>().velocity.magnitude >= this.m_MaxSpeed)) {
			if (this.hasDetectedEnemy) {
				if (!( this.isAttacking)) {
					// Compares world x positions: a target at x 3 with the enemy at x 1 pushes
					// along the enemy's local right, and equal x pushes left.
					if (!( target.transform.position.x <= this.transform.position.x)) {
						this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * this.m_Force)	;
						if (!( this.currDir.Equals("right"))) {
							this.currDir = "right"	;
							StartCoroutine(MoveObject.use.Rotation(this.enemyChar.transform, new Vector3(0f, 180f, 0f), 0.1f))	;
						}
					}
					else {
						this.GetComponent<Rigidbody>().AddForce(this.transform.rotation * Vector3.right * -this.m_Force)	;
						if (!( this.currDir.Equals("left"))) {
							this.currDir = "left"	;
							StartCoroutine(MoveObject.use.Rotation(this.enemyChar.transform, new Vector3(0f, 180f, 0f), 0.1f))	;
						}
					}
					enemyChar.GetComponent<Animation>().Blend("mluco_idle", 0f, 0.1f)	;
					enemyChar.GetComponent<Animation>().Blend("mluco_walk", 1f, 0.2f)	;
				}
			}
			else {
				enemyChar.GetComponent<Animation>().Blend("mluco_idle", 1f, 0.2f)	;
				enemyChar.GetComponent<Animation>().Blend("mluco_walk", 0f, 0.1f)	;
				// isGrounded is only ever set true in this class, so after its first touch of a
				// game_ground object an undetected enemy has its velocity zeroed every step.
				if (this.isGrounded) {
					this.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f)	;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets detection at once. AIRangeScript calls it with true on entry and with false once the
	/// post-exit tracking wait ends.
	/// </summary>
	public virtual void  instantDetect ( bool detect  ){
		this.waitTimeLeft = 0f	;
		this.hasDetectedEnemy = detect	;
	}
	
	/// <summary>
	/// Counts waitTimeLeft down each frame; instantDetect and cancelAttackAnimation zero it, which
	/// ends this wait early.
	/// </summary>
	public virtual IEnumerator  undetectTarget ( float seconds  ){
		this.waitTimeLeft = seconds	;
		while ( this.waitTimeLeft > 0) {
			this.waitTimeLeft -= Time.deltaTime	;
			yield return null	;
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
	
	public virtual IEnumerator  playAttackAnim (){
		// While isAttacking is true FixedUpdate adds no chase force, and only
		// cancelAttackAnimation sets it back to false.
		if (!( this.isAttacking)) {
			this.isAttacking = true	;
		}
		enemyChar.GetComponent<Animation>().Blend("mluco_attack", 1f, 0.2f)	;
		// Waits one full length of the attack clip before deciding whether to repeat.
		yield return StartCoroutine(this.attackSeqWaitForSeconds(enemyChar.GetComponent<Animation>()["mluco_attack"].length))	;
		this.checkIfAttackShouldLoop()	;
	}
	
	public virtual void  checkIfAttackShouldLoop (){
		// Each loop starts a fresh playAttackAnim coroutine, so attacks chain until
		// bolLoopAttackAnim is cleared.
		if (this.bolLoopAttackAnim) {
			StartCoroutine(this.playAttackAnim())	;
		}
	}
	
	public virtual void  cancelAttackAnimation (){
		// With the timer at zero and the loop flag cleared, the current wait ends next frame and
		// checkIfAttackShouldLoop starts no further cycle.
		this.waitTimeLeft = 0f	;
		this.bolLoopAttackAnim = false	;
		this.isAttacking = false	;
	}
	
	/// <summary>
	/// Shares waitTimeLeft with undetectTarget, so starting one wait resets the other.
	/// </summary>
	public virtual IEnumerator  attackSeqWaitForSeconds ( float seconds  ){
		this.waitTimeLeft = seconds	;
		while ( this.waitTimeLeft > 0) {
			this.waitTimeLeft -= Time.deltaTime	;
			yield return null	;
		}
	}
}
