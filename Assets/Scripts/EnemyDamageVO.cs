using UnityEngine;

/// <summary>
/// An enemy's hit on the player: damageData is {hit, damage} or {hit, damage, crit}.
/// </summary>
public class EnemyDamageVO
{
	public GameObject target;
	public int[] damageData;

	public EnemyDamageVO(GameObject target, int[] damageData)
	{
		this.target = target;
		this.damageData = damageData;
	}
}
