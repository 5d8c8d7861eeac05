/*
 * Holds no behaviour; both Unity callbacks are empty.
 */
using UnityEngine;

[System.Serializable]
public class GlobeScript : MonoBehaviour
{
	
	public virtual void  Start (){
	}
	
	public virtual void  Update (){
	}
}
