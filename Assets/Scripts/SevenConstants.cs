/// <summary>
/// String names under which Messenger events for damage, quest kills and experience are broadcast,
/// plus PlayerPrefs keys for settings.
/// </summary>
public static class SevenConstants
{
	public const string eventPlayerTakeDmg = "eventPlayerTakeDmg";
	public const string eventEnemyTakeDmg = "eventEnemyTakeDmg";
	public const string eventQuestMonsterDeath = "eventQuestMonsterDeath";
	public const string eventPlayerGetExp = "eventPlayerGetExp";
	// PlayerPrefs keys
	public const string SETTING_GRAPHIC_QUALITY_TOGGLE = "SETTING_GRAPHIC_QUALITY_TOGGLE";
	public const string SETTING_AUDIO_TOGGLE = "SETTING_AUDIO_TOGGLE";
}
