using UnityEngine;
using System;

public class SocialManager : MonoBehaviour {

	/// <summary>
	/// Reports the achievement as 100% done, which unlocks it.
	/// </summary>
	public void UnlockAchievement (string id, Action<bool> callback = null) {
		Social.ReportProgress(id, 100, callback);
	}
}
