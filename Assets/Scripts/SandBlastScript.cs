using UnityEngine;
using System.Collections;

/// <summary>
/// Area blast that, after explosionDelay, switches its damage trigger on for 0.3 seconds each time
/// the object is enabled.
/// </summary>
public class SandBlastScript : MonoBehaviour 
{	
	public GameObject explosionTrigger;
	
	public int damage;
	public int hitRating;

	public float explosionDelay;

	//add in delay for AOE to "explode".
	//turn on and turn off trigger
	void OnEnable()
	{
		// Stopping by name does not stop a coroutine started from an enumerator, so re-enabling
		// the object can overlap explosions.
		StopCoroutine("explode");
		StartCoroutine(explode());
	}

	void OnDisable()
	{
		// Disabling the object in the middle of a blast leaves the trigger off next time.
		explosionTrigger.SetActive(false);
	}

	IEnumerator explode()
	{
		yield return new WaitForSeconds(explosionDelay);
		explosionTrigger.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		explosionTrigger.SetActive(false);
	}





}
