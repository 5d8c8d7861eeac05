/*
 * Starts a looping enemy attack while the player is inside this trigger and cancels it when the
 * player leaves.
 */
using UnityEngine;

[System.Serializable]
public class enemyHitBoxScript : MonoBehaviour
{
	
	public AIBaseScriptJS parentScript ;
	private bool isAttacking ;
	
	public virtual void  OnTriggerStay ( Collider trigger  ){
		// isAttacking keeps repeated OnTriggerStay calls from stacking attack coroutines.
		if (!( this.isAttacking)) {
			if (trigger.gameObject.tag == "Player") {
				this.isAttacking = true	;
				this.parentScript.bolLoopAttackAnim = true	;
				StartCoroutine(this.parentScript.playAttackAnim())	;
			}
		}
	}
	
	public virtual void  OnTriggerExit ( Collider trigger  ){
		if (trigger.gameObject.tag == "Player") {
			if (this.isAttacking) {
				this.isAttacking = false	;
				this.parentScript.cancelAttackAnimation()	;
			}
		}
	}
}
