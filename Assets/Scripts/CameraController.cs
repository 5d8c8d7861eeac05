using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {
	public float shakeAmount = 0.1f;
	float shakeTime;

	public void doShake(float seconds) {
		// A shake during a shake restarts its time, so the rest position is taken only once.
		bool idle = shakeTime <= 0;
		shakeTime = seconds;
		if(idle) {
			StartCoroutine(_shake());
		}
	}

	IEnumerator _shake() {
		Vector3 rest = transform.localPosition;
		float offset = shakeAmount;
		while(shakeTime > 0) {
			offset = -offset;
			transform.localPosition = rest + new Vector3(offset, offset, 0);
			shakeTime -= Time.deltaTime;
			yield return null;
		}
		transform.localPosition = rest;
	}
}
