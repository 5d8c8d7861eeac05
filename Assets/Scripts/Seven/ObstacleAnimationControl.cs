using UnityEngine;

namespace Seven {
	/// <summary>
	/// Plays a destroyable obstacle's hit clip.
	/// </summary>
	public class ObstacleAnimationControl : MonoBehaviour {
		public string hitAnimName = "hit";

		public void PlayHitAnimation () {
			GetComponent<Animation>().Play(hitAnimName);
		}
	}
}
