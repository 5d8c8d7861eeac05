using UnityEngine;

/// <summary>
/// A projectile or area effect from the pool. The shooter fills in its damage, ratings and
/// lifetime after setting it active; its trigger child deals the damage on contact.
/// </summary>
public class ParticleBaseController : MonoBehaviour {
	public int damage;
	public int hit_rating;
	public int crit_rating;
	public bool autoDestroy;
	public float particleLifeTime;
	public ParticleTriggerController triggerController;

	private float timeAlive;

	void OnEnable () {
		timeAlive = 0;
	}

	// Checked every frame, since autoDestroy may be set after the object is enabled.
	void Update () {
		if (autoDestroy) {
			timeAlive += Time.deltaTime;
			if (timeAlive >= particleLifeTime)
				gameObject.SetActive(false);
		}
	}
}
