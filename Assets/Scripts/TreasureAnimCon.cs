using UnityEngine;

/// <summary>
/// Marks the UI object that dropped treasure is added under.
/// </summary>
public class TreasureAnimCon : MonoBehaviour {
	public static GameObject go;

	void Awake () {
		go = gameObject;
	}
}
