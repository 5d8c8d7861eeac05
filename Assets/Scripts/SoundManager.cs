/*
 * Plays the button, error and pop-up click sounds as one-shots on this object's AudioSource,
 * reached through Instance.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	public AudioClip buttonClick;
	public AudioClip buttonErrorClick;
	public AudioClip popUpClick;

	AudioSource audioSource;

	void Awake () {
		Instance = this;
		// Cached in Awake, so the Play methods assume Awake has already run.
		audioSource = GetComponent<AudioSource>();
	}

	public void PlayButtonClick () {
		audioSource.PlayOneShot(buttonClick);
	}

	public void PlayButtonErrorClick () {
		audioSource.PlayOneShot(buttonErrorClick);
	}

	public void PlayPoperUpClick () {
		audioSource.PlayOneShot(popUpClick);
	}
}
