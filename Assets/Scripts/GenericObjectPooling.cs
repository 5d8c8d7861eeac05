using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses copies of prefabs: an inactive copy is free, and users hand it back by deactivating it.
/// </summary>
public class GenericObjectPooling : MonoBehaviour {
	public static GenericObjectPooling instance;

	private Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Gives an inactive copy; the caller places it and sets it active.
	/// </summary>
	public GameObject getPooledObject (GameObject prefab) {
		List<GameObject> copies;
		if (!pool.TryGetValue(prefab, out copies)) {
			copies = new List<GameObject>();
			pool[prefab] = copies;
		}
		// Some copies destroy themselves (SParticleHandler), so those are dropped first.
		copies.RemoveAll(copy => copy == null);
		foreach (GameObject copy in copies)
			if (!copy.activeSelf)
				return copy;
		GameObject newCopy = Instantiate(prefab);
		newCopy.SetActive(false);
		newCopy.transform.parent = transform;
		copies.Add(newCopy);
		return newCopy;
	}
}
