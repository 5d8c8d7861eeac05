using UnityEngine;
using UnityEngine.UI;

public class LevelDebugger : MonoBehaviour {
	public Text levelText;
	private int currentLevel = 1;
	private int maxLevel = 10;
	private WarriorScript playerScript;

	// Use this for initialization
	void Start () {
		levelText.text = "1";
	}

	public void AddLevel()
	{
		// The player is looked up lazily on first press, since it may not exist yet when Start
		// runs.
		if(playerScript == null && PlayerManager.use != null) {
			playerScript =	PlayerManager.use.mPlayer.GetComponent<WarriorScript>();
		}

		// Level stays within 1 to maxLevel; presses past either end, or with no player yet, are
		// ignored and send no stats.
		if(currentLevel < maxLevel && playerScript != null) {
			currentLevel ++;
			playerScript.DebugPlayerStats(currentLevel);
			updateLevelLabel();
		} 
	}
	
	public void SubtractLevel() 
	{
		if(playerScript == null && PlayerManager.use != null) {
			playerScript =	PlayerManager.use.mPlayer.GetComponent<WarriorScript>();
		}

		if(currentLevel > 1 && playerScript != null) {
			currentLevel --;
			playerScript.DebugPlayerStats(currentLevel);
			updateLevelLabel();
		}
	}

	private void updateLevelLabel()
	{
		// Concatenating with the empty string turns the int into label text, e.g. 3 becomes "3".
		levelText.text = string.Empty+currentLevel;
	}
}
