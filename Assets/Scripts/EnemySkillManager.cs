using UnityEngine;

/// <summary>
/// Shows a boss's skill effect where the boss stands.
/// </summary>
public class EnemySkillManager : MonoBehaviour {
	public GameObject skillFXPrefab;

	public void ShowSkillFX () {
		GameObject fx = GenericObjectPooling.instance.getPooledObject(skillFXPrefab);
		fx.transform.position = transform.position;
		fx.transform.rotation = transform.rotation;
		fx.SetActive(true);
	}
}
