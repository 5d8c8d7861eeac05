/*
 * Pulls a FauxGravityBody toward this object's centre, sets its drag by contact state and turns it
 * upright relative to the pull.
 */
using UnityEngine;

[System.Serializable]
public class FauxGravityAttractor : MonoBehaviour
{
	
	public bool m_UseLocalVector  = true;
	public float m_Gravity  = -10f;
	
	public virtual void  Attract ( FauxGravityBody body  ){
		Vector3 gravityUp ;
		Rigidbody body_rigidbody ;
		gravityUp = (body.transform.position - this.transform.position).normalized	;
		body_rigidbody = body.GetComponent<Rigidbody>()	;
		// m_Gravity is negative, so the force points from the body to the centre. Scaling by mass
		// gives every body the same acceleration.
		body_rigidbody.AddForce(gravityUp * this.m_Gravity * body_rigidbody.mass)	;
		if (body.Grounded >= 1) {
			body_rigidbody.drag = 0.1f	;
		}
		else {
			body_rigidbody.drag = 1f	;
		}
		if (body_rigidbody.freezeRotation) {
			Quaternion targetRot ;
			Transform tTrans ;
			tTrans = body.transform	;
			targetRot = Quaternion.FromToRotation(tTrans.up, gravityUp)	;
			targetRot *= tTrans.rotation	;
			// A Slerp by 0.1 turns a tenth of the remaining angle per call, so the body eases
			// upright over several steps.
			tTrans.rotation = Quaternion.Slerp(tTrans.rotation, targetRot, 0.1f)	;
		}
	}
}
