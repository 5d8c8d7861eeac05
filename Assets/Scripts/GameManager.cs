using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One per level: the shared points and prefabs the enemies read in Start, the spawn groups, and
/// the treasure dropped in the level, which is granted to the player data when the game ends.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager instance;

	public Transform enemyResetPosition;
	public FauxGravityAttractor[] m_Attractor;
	public GameObject itemDropParentPrefab;
	public GameObject deathPrefab;
	public GameObject deathPrefabTarget;
	public GameObject item_drop_rare_prefab;
	public GameObject item_drop_epic_prefab;
	public GameObject item_drop_mythical_prefab;
	public GameObject item_drop_legendary_prefab;
	public bool isTutorialLevel;
	public int TotalDamageInLevel;
	// Only the first group starts active; each next one is activated when the one before is cleared.
	public GameObject[] spawnGroups;
	public GameObject endScreen;

	private List<DropTreasureManager> treasureList = new List<DropTreasureManager>();
	private AdAndRewardsManager adManager;

	void Awake () {
		instance = this;
	}

	void Start () {
		adManager = FindObjectOfType<AdAndRewardsManager>();
		if (adManager)
			adManager.onDoubleRewardAdComplete += grantTreasure;
	}

	void OnDestroy () {
		if (adManager)
			adManager.onDoubleRewardAdComplete -= grantTreasure;
	}

	public void AddTreasureToList (DropTreasureManager dtm) {
		treasureList.Add(dtm);
	}

	/// <summary>
	/// Called by a dying enemy, which has already set isDead, while it plays its death animation.
	/// </summary>
	public void onCheckNextMonsterSpawn (int spawnGroup) {
		foreach (EnemyAI enemy in spawnGroups[spawnGroup].GetComponentsInChildren<EnemyAI>())
			if (!enemy.isDead)
				return;
		foreach (EnemyBossAI boss in spawnGroups[spawnGroup].GetComponentsInChildren<EnemyBossAI>())
			if (!boss.isDead)
				return;
		if (spawnGroup + 1 < spawnGroups.Length)
			spawnGroups[spawnGroup + 1].SetActive(true);
	}

	public void onGameEnd () {
		endScreen.SetActive(true);
		grantTreasure();
	}

	void grantTreasure () {
		PlayerData data = SceneManager.instance.playerData;
		foreach (DropTreasureManager dtm in treasureList) {
			switch (dtm.treasureType) {
			case DropTreasureManager.ItemType.WeaponOrb:
				data.attackOrb += dtm.quantity;
				break;
			case DropTreasureManager.ItemType.DefenseOrb:
				data.defenseOrb += dtm.quantity;
				break;
			case DropTreasureManager.ItemType.HealthOrb:
				data.healthOrb += dtm.quantity;
				break;
			}
		}
		SceneManager.instance.isPlayerDataDirty = true;
	}
}
