/*
 * Teleports an enemy to the game manager's reset pose after it has stayed inside a "Bounds"
 * trigger for two seconds. Leaving the trigger first cancels the pending reset, and the flag keeps
 * only one timer running.
 */
using UnityEngine;

public class AIAutoUnstuck : MonoBehaviour 
{	
	public Transform parentTransform;
	private bool isStuckCounterStarted;

	// Use this for initialization
	void Start () 
	{
		

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Bounds"))
		{
			if(!isStuckCounterStarted)
			{
				isStuckCounterStarted = true;
				Invoke("autoUnstuck", 2f);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag.Equals("Bounds"))
		{
			if(isStuckCounterStarted)
			{
				isStuckCounterStarted = false;
				CancelInvoke("autoUnstuck");
			}
		}
	}

	void autoUnstuck()
	{
		isStuckCounterStarted = false;
		parentTransform.position = GameManager.instance.enemyResetPosition.position;
		parentTransform.rotation = GameManager.instance.enemyResetPosition.rotation;
	}

}
