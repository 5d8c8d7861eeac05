using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Keeps the player's data between menus: loaded from PlayerPrefs on Awake, saved whenever
/// isPlayerDataDirty is set.
/// </summary>
public class SceneManager : MonoBehaviour {

	public static SceneManager instance;

	public PlayerData playerData = new PlayerData();
	/// <summary>
	/// Orb cost of the next level, indexed by the current level; index 10 is read at MAX but
	/// never paid.
	/// </summary>
	public int[] upgradeTable = { 10, 20, 30, 45, 60, 80, 100, 125, 150, 200, 0 };
	public bool isPlayerDataDirty;
	public int maxEnergy = 5;

	public UILabel attackOrbLabel;
	public UILabel defenseOrbLabel;
	public UILabel healthOrbLabel;

	AdAndRewardsManager adManager;

	void Awake () {
		instance = this;
		if (PlayerPrefs.HasKey("playerData"))
			playerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("playerData"));
	}

	void Start () {
		adManager = FindObjectOfType<AdAndRewardsManager>();
		if (adManager) adManager.onRandomItemVideoAdComplete += OnRandomItemVideoAdComplete;
	}

	void OnDestroy () {
		if (adManager) adManager.onRandomItemVideoAdComplete -= OnRandomItemVideoAdComplete;
	}

	void Update () {
		if (isPlayerDataDirty) {
			PlayerPrefs.SetString("playerData", JsonConvert.SerializeObject(playerData));
			isPlayerDataDirty = false;
		}
	}

	public void UpdateRuneStorage () {
		attackOrbLabel.text = playerData.attackOrb.ToString();
		defenseOrbLabel.text = playerData.defenseOrb.ToString();
		healthOrbLabel.text = playerData.healthOrb.ToString();
	}

	public void ReloadEnergyAfterVideoPlayComplete () {
		playerData.energy = maxEnergy;
		isPlayerDataDirty = true;
	}

	void OnRandomItemVideoAdComplete () {
		switch (Random.Range(0, 3)) {
		case 0:
			playerData.attackOrb++;
			break;
		case 1:
			playerData.defenseOrb++;
			break;
		default:
			playerData.healthOrb++;
			break;
		}
		isPlayerDataDirty = true;
		UpdateRuneStorage();
	}
}
