using UnityEngine;

/// <summary>
/// Analytics service: each event is only written to the log.
/// </summary>
public class AnalyticsManager : MonoBehaviour {

	public void LogEvent (string category, string action, string label) {
		Debug.Log("Analytics: " + category + " / " + action + " / " + label);
	}
}
