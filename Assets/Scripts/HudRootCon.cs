using UnityEngine;

/// <summary>
/// Marks the HUD root that HUD texts and enemy indicators are added under.
/// </summary>
public class HudRootCon : MonoBehaviour {
	public static GameObject go;

	void Awake () {
		go = gameObject;
	}
}
