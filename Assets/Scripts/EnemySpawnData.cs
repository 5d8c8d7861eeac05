using UnityEngine;

/// <summary>
/// Set on spawned enemies: their spawn group, their planet in GameManager.m_Attractor, and the
/// hemisphere they walk on.
/// </summary>
public class EnemySpawnData : MonoBehaviour {
	public int spawnGroup;
	public int mGravityID;
	public bool isUpperHemishpere = true;
}
