/*
 * When a Player-tagged "hero" object touches the explosion trigger, broadcasts player damage to
 * its root with the parent blast's hit rating and damage.
 */
using UnityEngine;

public class SandBlastTrigger : MonoBehaviour 
{	
	public SandBlastScript parentScript;

	void OnTriggerEnter(Collider other)	
	{
		if(other.gameObject.name.Contains("hero") && other.gameObject.tag.Equals("Player"))
		{
			Messenger.Broadcast<EnemyDamageVO>(
				SevenConstants.eventPlayerTakeDmg, 
				new EnemyDamageVO(
					other.transform.root.gameObject,
					new int[] {
						parentScript.hitRating, 
						parentScript.damage
					}
				)
			);
		}
	}
}
