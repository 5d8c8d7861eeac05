using UnityEngine;

/// <summary>
/// Combat stats of a monster built on BaseMonsterScript; baseDodge is worked out from baseDex on
/// each hit.
/// </summary>
public class MonsterStats : MonoBehaviour {
	public int baseDex = 5;
	public int baseDodge = 1;
	public float baseDef = 0.05f;
	public int baseHit = 5;
	public int baseBasicDamage = 5;
}
