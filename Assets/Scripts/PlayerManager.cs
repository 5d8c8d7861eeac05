/*
 * Shares through use the player object, camera controller, item list and facing direction.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
	public static PlayerManager use;
	public GameObject mPlayer;
	public CameraController mCamera;
	public SevenPlayer mSevenPlayer = new SevenPlayer();
	// 0 facing right, 1 facing left
	public int playerFaceDirection;

	void Awake () {
		use = this;
	}
}
