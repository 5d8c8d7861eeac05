using UnityEngine;

/// <summary>
/// On a tutorial monster: the dialog explains the shield the first time a hit meets it and the
/// first time a guard break crushes it, and tells when the monster is killed.
/// </summary>
public class TutorialMonsterKillEvent : MonoBehaviour {
	public string shieldOnText = "Its shield is up! Break its guard to hurt it.";
	public string guardBreakText = "Guard crushed! Now it takes full damage.";
	public string monsterDeathText = "Well done, the monster is defeated!";

	private bool hasShownShieldOn;
	private bool hasShownGuardBreak;

	public void FirstTimeHitWithGuardBreak () {
		if (!hasShownGuardBreak) {
			hasShownGuardBreak = true;
			showTutorialText(guardBreakText);
		}
	}

	public void FirstTimeHitWithShieldOn () {
		if (!hasShownShieldOn) {
			hasShownShieldOn = true;
			showTutorialText(shieldOnText);
		}
	}

	public void OnMonsterDeath () {
		showTutorialText(monsterDeathText);
	}

	void showTutorialText (string text) {
		DialogManager.instance.label.text = text;
		DialogManager.instance.showDialog();
	}
}
