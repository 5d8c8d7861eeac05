/*
 * When a Player-tagged object whose name contains "hero" touches this trigger, broadcasts player
 * damage to its root using the monster's hit rating and basic damage.
 */
using UnityEngine;

public class MonsterSimpleDamage : MonoBehaviour 
{	
	public MonsterStats stats;
	
	void OnTriggerEnter(Collider other)	
	{
		if(other.gameObject.name.Contains("hero") && other.gameObject.tag.Equals("Player"))
		{
			Messenger.Broadcast<EnemyDamageVO>(
				SevenConstants.eventPlayerTakeDmg, 
				new EnemyDamageVO(
					other.transform.root.gameObject,
					new int[] {
						stats.baseHit, 
						stats.baseBasicDamage
					}
				)
			);
		}
	}
}
