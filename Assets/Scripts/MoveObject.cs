using UnityEngine;
using System.Collections;

[System.Serializable]
public class MoveObject : MonoBehaviour
{
	
	public static MoveObject use ;
	public GameObject mainChar ;
	public bool charIsAttack ;
	
	public virtual void  Awake (){
		MoveObject.use = this	;
	}
	
	/// <summary>
	/// Turns thisTransform by degrees over time seconds, easing from the start to the end rotation.
	/// </summary>
	public virtual IEnumerator  Rotation ( Transform thisTransform , Vector3 degrees , float time  ){
		Quaternion startRotation = thisTransform.rotation	;
		Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees)	;
		float rate = 1f / time	;
		float t = 0f	;
		while ( t < 1f) {
			t += Time.deltaTime * rate	;
			thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t)	;
			yield return null	;
		}
	}
}
