/*
 * Drives the upgrade button for one player stat (attack, defense or health): it shows the orb cost
 * of the next level, fills bar sprites up to the current level, and spends orbs to raise the level
 * when pressed. All of its state lives in SceneManager.instance.playerData. Costs come from
 * upgradeTable indexed by the current level, so levels 0 to 9 show a price and level 10 shows MAX
 * with the button disabled. Start refreshes the cost label and the bars. After each purchase,
 * OnUpgradeStat colors one more bar, marks player data dirty, unlocks achievements and calls
 * UpdateUpgradeCost again, which also refreshes rune storage.
 */
using UnityEngine;

public class UpgradeManager : MonoBehaviour {

	public enum UpgradeType { Attack, Defense, Health };

	public UpgradeType upgradeType;

	public UILabel upgradeCostLabel;
	/// <summary>
	/// Bar i is colored once the level is above i, so this array needs at least one entry per
	/// level, up to the maximum of 10.
	/// </summary>
	public UISprite[] upgradeBars;

	/// <summary>
	/// Cached in Start and disabled once the stat reaches its maximum level.
	/// </summary>
	UIButton _button;
    /// <summary>
    /// Looked up on the first upgrade press instead of in Start.
    /// </summary>
    SocialManager socialManager;

	// Use this for initialization
	void Start () {
		_button = GetComponent<UIButton>();
		UpdateUpgradeCost ();
		UpdateBarsOnUpgradeLevel ();
	}

	void UpdateBarsOnUpgradeLevel(){
		int currLevel;
		string colorCode;

		switch (upgradeType) {
		case UpgradeType.Attack:
			currLevel = SceneManager.instance.playerData.weaponLevel;
			colorCode = "bar_upgrade_attack";
			break;
		case UpgradeType.Defense:
			currLevel = SceneManager.instance.playerData.armorLevel;
			colorCode = "bar_upgrade_defense";
			break;
		case UpgradeType.Health:
			currLevel = SceneManager.instance.playerData.healthLevel;
			colorCode = "bar_upgrade_health";
			break;
		// Used only for a value outside the three named members; it colors a single bar with the
		// disabled sprite.
		default:
			currLevel = 1;
			colorCode = "bar_upgrade_disabled";
			break;
		}

		// At level 3, bars 0, 1 and 2 take the stat's sprite; higher bars keep whatever sprite
		// they already have.
		for (int i = 0; i < currLevel; i++) {
			upgradeBars [i].spriteName = colorCode;
		}
	}

	void UpdateUpgradeCost(){
		switch (upgradeType) {
		case UpgradeType.Attack:
			// At weapon level 4 the label shows upgradeTable[4]; at level 10 or above it shows MAX
			// and the button is turned off.
			if (SceneManager.instance.playerData.weaponLevel > 9) {
				upgradeCostLabel.text = "MAX";
				_button.isEnabled = false;
			} else {
				upgradeCostLabel.text = SceneManager.instance.upgradeTable [SceneManager.instance.playerData.weaponLevel].ToString ();
			}
			break;
		case UpgradeType.Defense:
			if (SceneManager.instance.playerData.armorLevel > 9) {
				upgradeCostLabel.text = "MAX";
				_button.isEnabled = false;
			} else {
				upgradeCostLabel.text = SceneManager.instance.upgradeTable [SceneManager.instance.playerData.armorLevel].ToString ();
			}
			break;
		case UpgradeType.Health:
			if (SceneManager.instance.playerData.healthLevel > 9) {
				upgradeCostLabel.text = "MAX";
				_button.isEnabled = false;
			} else {
				upgradeCostLabel.text = SceneManager.instance.upgradeTable [SceneManager.instance.playerData.healthLevel].ToString ();
			}
			break;
		default:
			break;
		}


		// Runs on every cost refresh, both from Start and after each successful purchase.
		SceneManager.instance.UpdateRuneStorage ();
	}

	public void OnUpgradeStat(){
        if (socialManager == null) socialManager = FindObjectOfType<SocialManager>(); ;


		int currentLevel;
		int upgradeCost;
		int currentCrystal;

		switch (upgradeType) {
		case UpgradeType.Attack:		
			currentLevel = SceneManager.instance.playerData.weaponLevel;
			upgradeCost = SceneManager.instance.upgradeTable [currentLevel];
			currentCrystal = SceneManager.instance.playerData.attackOrb;
			// Both the level cap and the orb balance must pass; with 50 orbs and a cost of 30, 20
			// orbs remain and the level goes from 2 to 3.
			if (currentLevel < 10 && currentCrystal >= upgradeCost) {
                if (SoundManager.Instance) SoundManager.Instance.PlayPoperUpClick();

				SceneManager.instance.playerData.attackOrb = currentCrystal - upgradeCost;
				// Colors the bar at the old level index, which matches the loop in
				// UpdateBarsOnUpgradeLevel once the level has gone up by one.
				upgradeBars [currentLevel].spriteName = "bar_upgrade_attack";
				SceneManager.instance.playerData.weaponLevel++;
				// Tells SceneManager that playerData has changed.
				SceneManager.instance.isPlayerDataDirty = true;

                if (socialManager)
                {
                    // One achievement is unlocked on every successful upgrade; currentLevel + 1 is
                    // the new level, so reaching 3 or 5 also unlocks one achievement specific to
                    // this stat.
                    socialManager.UnlockAchievement("CgkI3uytkvkPEAIQDA");
                    if (currentLevel + 1 == 3) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQGw", null);
                    if (currentLevel + 1 == 5) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQHA", null);
                }

				// Refreshes the label for the new level; reaching level 10 shows MAX and disables
				// the button.
				UpdateUpgradeCost();
			}else{
                // Plays when the stat is maxed or the player lacks enough orbs; nothing else
                // changes.
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
            }
			break;
		case UpgradeType.Defense:
			// Same flow as Attack, spending defenseOrb on armorLevel.
			currentLevel = SceneManager.instance.playerData.armorLevel;
			upgradeCost = SceneManager.instance.upgradeTable [currentLevel];
			currentCrystal = SceneManager.instance.playerData.defenseOrb;
			if (currentLevel < 10 && currentCrystal >= upgradeCost) {
                if (SoundManager.Instance) SoundManager.Instance.PlayPoperUpClick();

				SceneManager.instance.playerData.defenseOrb = currentCrystal - upgradeCost;
				upgradeBars [currentLevel].spriteName = "bar_upgrade_defense";
				SceneManager.instance.playerData.armorLevel++;
				SceneManager.instance.isPlayerDataDirty = true;

                if (socialManager)
                {
                    socialManager.UnlockAchievement("CgkI3uytkvkPEAIQDA");
                    if (currentLevel + 1 == 3) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQHQ", null);
                    if (currentLevel + 1 == 5) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQHg", null);
                }

				UpdateUpgradeCost();
			}else{
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
            }
			break;
		case UpgradeType.Health:
			// Same flow as Attack, spending healthOrb on healthLevel.
			currentLevel = SceneManager.instance.playerData.healthLevel;
			upgradeCost = SceneManager.instance.upgradeTable [currentLevel];
			currentCrystal = SceneManager.instance.playerData.healthOrb;
			if (currentLevel < 10 && currentCrystal >= upgradeCost) {
                if (SoundManager.Instance) SoundManager.Instance.PlayPoperUpClick();

				SceneManager.instance.playerData.healthOrb = currentCrystal - upgradeCost;
				upgradeBars [currentLevel].spriteName = "bar_upgrade_health";
				SceneManager.instance.playerData.healthLevel++;
				SceneManager.instance.isPlayerDataDirty = true;

                if (socialManager)
                {
                    socialManager.UnlockAchievement("CgkI3uytkvkPEAIQDA");
                    if (currentLevel + 1 == 3) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQHw", null);
                    if (currentLevel + 1 == 5) socialManager.UnlockAchievement("CgkI3uytkvkPEAIQIA", null);
                }

				UpdateUpgradeCost();
			}else{
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
            }
			break;
		}
	}
}
