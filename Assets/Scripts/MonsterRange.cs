/*
 * Sets the monster's canAttackMelee flag while the player's attack hitbox (tag "Player", name
 * "attackHitBox") is inside this trigger, and clears it when that hitbox leaves.
 */
using UnityEngine;

public class MonsterRange : MonoBehaviour 
{
	public BaseMonsterScript monsterScript;

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			if(other.gameObject.name.Equals("attackHitBox"))
			{
				monsterScript.canAttackMelee = true;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			if(other.gameObject.name.Equals("attackHitBox"))
			{
				monsterScript.canAttackMelee = false;
			}
		}
	}
}
