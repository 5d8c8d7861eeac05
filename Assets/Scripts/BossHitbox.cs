/*
 * Tells the health manager whether the player's attack hitbox (tag "Player", name "attackHitBox")
 * is inside this trigger; that flag gates melee damage in its ApplyDamage.
 */
using UnityEngine;

public class BossHitbox : MonoBehaviour 
{	
	public MonsterHealthManager healthManager;

	// Use this for initialization
	void Start () 
	{	


	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			if(other.gameObject.name.Equals("attackHitBox"))
			{
				healthManager.isInRangeForDamage = true;
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			if(other.gameObject.name.Equals("attackHitBox"))
			{
				healthManager.isInRangeForDamage = false;
			}
		}	
	}
}
