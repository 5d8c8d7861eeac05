using UnityEngine;
using System.Collections;

/// <summary>
/// The player's hit on an enemy: damageData is [0] int[]{hit, damage, crit}, [1] the attack type,
/// [2] the hitTrigger / adapter flag, [3] the attacker.
/// </summary>
public class PlayerDamageVO
{
	public GameObject target;
	public ArrayList damageData;

	public PlayerDamageVO(GameObject target, ArrayList damageData)
	{
		this.target = target;
		this.damageData = damageData;
	}
}
