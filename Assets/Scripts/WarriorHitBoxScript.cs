/*
 * Passes the warrior's hit box contacts to its WarriorScript: while an enemy hit box overlaps, an
 * attack starts if none is running and the enemy's root is added to targets once; on exit, a
 * running attack is cancelled and the enemy removed.
 */
using UnityEngine;

public class WarriorHitBoxScript : MonoBehaviour {
	public WarriorScript parentScript;

	void OnTriggerStay(Collider trigger){
		if (!parentScript.isAttacking && trigger.gameObject.tag == "enemyHitBox") {
			StartCoroutine(parentScript.playAttackAnim());
		}
		if (trigger.gameObject.tag == "enemyHitBox") {
			if (!parentScript.isInTargetsArray(trigger.transform.root.gameObject, parentScript.targets)) {
				parentScript.targets.Add(trigger.transform.root.gameObject);
			}
		}

	}

	void OnTriggerExit(Collider trigger){
		if (trigger.gameObject.tag == "enemyHitBox") {
			if (parentScript.isAttacking) {
				parentScript.cancelAttackAnimation();
			}
			parentScript.removeInArray(trigger.transform.root.gameObject);
		}
	}
}
