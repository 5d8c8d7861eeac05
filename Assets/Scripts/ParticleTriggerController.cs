using UnityEngine;
using System.Collections;

/// <summary>
/// The damaging trigger of a projectile: an enemy's one hurts the player, a player's one hurts
/// the enemy whose hit box it touches.
/// </summary>
public class ParticleTriggerController : MonoBehaviour {
	public bool isPlayer;
	public ParticleBaseController baseController;

	void OnTriggerEnter (Collider other) {
		int[] attackData = new int[] {baseController.hit_rating, baseController.damage, baseController.crit_rating};
		if (!isPlayer && other.gameObject.tag.Equals("Player")) {
			Messenger.Broadcast<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg,
				new EnemyDamageVO(other.transform.root.gameObject, attackData));
		} else if (isPlayer && other.gameObject.tag.Equals("enemyHitBox")) {
			ArrayList damageData = new ArrayList() {attackData, "atktypeparticle", false, PlayerManager.use.mPlayer};
			Messenger.Broadcast<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg,
				new PlayerDamageVO(other.transform.root.gameObject, damageData));
		}
	}
}
