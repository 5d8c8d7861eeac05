/*
 * A Rigidbody that an assigned FauxGravityAttractor pulls instead of built-in gravity. It counts
 * its contacts with WorldObject-tagged colliders, and the attractor reads that count through
 * Grounded to choose drag.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[System.Serializable]
public class FauxGravityBody : MonoBehaviour
{
	
	public FauxGravityAttractor m_Attractor ;
	private int m_Grounded ;
	
	public virtual int Grounded
	{
		get
		{
			return this.m_Grounded;
		}
	}
	
	public virtual void  Awake (){
		this.GetComponent<Rigidbody>().WakeUp()	;
		this.GetComponent<Rigidbody>().useGravity = false	;
		// Frozen physics rotation leaves orientation to the attractor's Slerp, which runs only
		// when this flag is set.
		this.GetComponent<Rigidbody>().freezeRotation = true	;
	}
	
	public virtual void  OnCollisionEnter ( Collision c  ){
		if (c.gameObject.tag == "WorldObject") {
			this.m_Grounded = this.m_Grounded + 1	;
		}
	}
	
	public virtual void  OnCollisionExit ( Collision c  ){
		if (c.gameObject.tag == "WorldObject") {
			if (this.m_Grounded > 0) {
				this.m_Grounded = this.m_Grounded - 1	;
			}
		}
	}
	
	public virtual void  FixedUpdate (){
		if (this.m_Attractor != null) {
			this.m_Attractor.Attract(this)	;
		}
	}
}
