// Joystick (touch pad device): plain stand-in; the host sets position and fingerDown.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
	public bool fingerDown;
	public bool IsFingerDown() { return fingerDown; }
}
