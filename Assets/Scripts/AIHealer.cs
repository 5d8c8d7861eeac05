using UnityEngine;
using System.Collections;

/// <summary>
/// Heals nearby enemies every healTick seconds by pulsing the AOE trigger and showing the effect
/// for two seconds.
/// </summary>
public class AIHealer : MonoBehaviour 
{	
	public EnemyAI aiScript;
	public GameObject healAOETrigger;
	public float healTick;
	public GameObject healFXPrefab;
	public int healAmount;

	// Use this for initialization
	void Start () 
	{	
		// Heal strength always equals the linked AI's base damage and overrides any value set in
		// the inspector.
		healAmount = aiScript.base_damage;
		Debug.Log("heal = damage: " + aiScript.base_damage + " | " + healAmount);
		InvokeRepeating("castHeal", healTick,healTick);
	}

	void castHeal()
	{
		// Stopping by name only matches coroutines started by name, so doHeal is started by name.
		StopCoroutine("doHeal");
		StartCoroutine("doHeal");
		healFXPrefab.SetActive(true);
		Invoke("disableHealFX", 2f);
	}

	void disableHealFX()
	{
		healFXPrefab.SetActive(false);
	}

	IEnumerator doHeal()
	{
		healAOETrigger.SetActive(true);
		yield return new WaitForSeconds(1f);
		healAOETrigger.SetActive(false);
	}
}
