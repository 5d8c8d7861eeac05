/*
 * Loads graphic and audio on/off flags from PlayerPrefs into two UI toggles and writes them back
 * when a toggle changes. Only the audio flag is applied here, by muting or unmuting AudioListener.
 */
using UnityEngine;

public class GameSettingsManager : MonoBehaviour {

	public UIToggle graphicToggle;
	public UIToggle audioToggle;

	int graphicSettingValue;
	int audioSettingValue;

	// Use this for initialization
	void Start () {

		// A missing key reads as 1, so both settings start on.
		graphicSettingValue = PlayerPrefs.GetInt(SevenConstants.SETTING_GRAPHIC_QUALITY_TOGGLE, 1);
		audioSettingValue = PlayerPrefs.GetInt(SevenConstants.SETTING_AUDIO_TOGGLE, 1);
		graphicToggle.value = graphicSettingValue == 1 ? true : false;
		audioToggle.value = audioSettingValue == 1 ? true : false;

		ApplyAudioSettings();

	}

	private void ApplyAudioSettings()
	{
		AudioListener.volume = audioSettingValue == 1 		? 1f : 0f;
	}
	
	public void OnGraphicToggleStateChange(bool status)
	{

		int qSetting = status ? 1 : 0;
		
		// Stores only on a real change, so repeated callbacks with the same state write nothing.
		if(graphicSettingValue != qSetting)
		{
			graphicSettingValue = qSetting;
			PlayerPrefs.SetInt(SevenConstants.SETTING_GRAPHIC_QUALITY_TOGGLE, graphicSettingValue);
		}
	}
	
	public void OnSoundToggleStateChange(bool status)
	{
		
		int audioSetting = status ? 1 : 0;
		
		if(audioSettingValue != audioSetting)
		{
			audioSettingValue = audioSetting;
			PlayerPrefs.SetInt(SevenConstants.SETTING_AUDIO_TOGGLE, audioSettingValue);
			ApplyAudioSettings();
		}
			
	}
}
