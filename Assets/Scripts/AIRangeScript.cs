/*
 * Detects the player entering and leaving a trigger range and forwards that to an AIBaseScriptJS,
 * keeping detection on for a grace period after exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AIRangeScript : MonoBehaviour
{
	
	private bool hasDetected ;
	public AIBaseScriptJS script ;
	
	public virtual void  OnTriggerStay ( Collider trigger  ){
		// hasDetected stops repeated OnTriggerStay calls from re-sending detection every physics
		// step.
		if (!( this.hasDetected)) {
			if (trigger.gameObject.tag == "Player") {
				this.hasDetected = true	;
				this.script.instantDetect(true)	;
			}
		}
	}
	
	public virtual IEnumerator  OnTriggerExit ( Collider trigger  ){
		if (trigger.gameObject.tag == "Player") {
			if (this.hasDetected) {
				// Keeps tracking for trackingTime seconds after the player leaves the range before giving up.
				yield return StartCoroutine(this.script.undetectTarget(this.script.trackingTime))	;
				this.hasDetected = false	;
				this.script.instantDetect(false)	;
			}
		}
	}
}
