/*
 * Exercises menu, save, settings, upgrade and rewarded-ad code by building the GameObjects each
 * screen needs and then pressing buttons through Host.Click or calling handlers directly. It
 * checks labels, saved files, PlayerPrefs, played sounds, logs and reported achievements. Fresh
 * gives each test an empty scene over an emptied data folder, and Dispose restores the data path
 * afterwards. Menu, Upgrader, Settings and Ads add the SceneManager, sound and service objects
 * that the code under test looks up. Host flags decide whether ads are ready and how they end, so
 * they are set before each ad call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Menus and services on the host stand-in: the test presses what NGUI buttons and IMGUI would.
public class MenuTests : IDisposable
{
	/// <summary>
	/// Captured when the test instance is built, so Dispose can restore the path after Fresh
	/// changes it.
	/// </summary>
	readonly string home = Host.DataPath;

	public void Dispose() => Host.DataPath = home;

	/// <summary>
	/// Every successful upgrade of any type reports this achievement id.
	/// </summary>
	const string attackAny = "CgkI3uytkvkPEAIQDA";

	static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

	// An empty scene over a fresh persistent data folder (PlayerPrefs and the save file live there).
	static string Fresh()
	{
		Host.Clear();
		Host.DataPath = Path.Combine(Path.GetTempPath(), "menutests");
		// The recursive delete removes the PlayerPrefs and save file left by an earlier test, so
		// settings and upgrades start from their defaults.
		Directory.Delete(Application.persistentDataPath, true);
		return Application.persistentDataPath;
	}

	// The menu scene: SceneManager with its rune labels, sound and social services.
	static PlayerData Menu()
	{
		// Returns the SceneManager's player data object, which the tests then edit in place.
		var sm = Add<SceneManager>("SceneManager");
		sm.attackOrbLabel = Add<UILabel>("attackOrbs");
		sm.defenseOrbLabel = Add<UILabel>("defenseOrbs");
		sm.healthOrbLabel = Add<UILabel>("healthOrbs");
		var snd = Add<SoundManager>("SoundManager");
		// The clips are named so that Played can compare the sequence of sounds by name.
		snd.buttonClick = new AudioClip { name = "click" };
		snd.buttonErrorClick = new AudioClip { name = "error" };
		snd.popUpClick = new AudioClip { name = "popup" };
		Add<SocialManager>("SocialManager");
		return sm.playerData;
	}

	static List<string> Played() => SoundManager.Instance.GetComponent<AudioSource>().played.Select(c => c.name).ToList();

	static UpgradeManager Upgrader(UpgradeManager.UpgradeType type)
	{
		// Ten bars, one per level, plus a UIButton whose isEnabled shows when the maximum is
		// reached.
		var um = Add<UpgradeManager>("upgrade" + type);
		um.gameObject.AddComponent<UIButton>();
		um.upgradeType = type;
		um.upgradeCostLabel = Add<UILabel>("cost");
		um.upgradeBars = Enumerable.Range(0, 10).Select(i => Add<UISprite>("bar" + i)).ToArray();
		return um;
	}

	/// <summary>
	/// A frame follows the click so the GUI handler's results are visible before the test asserts.
	/// </summary>
	static void Click(string label)
	{
		Host.Click(label);
		Host.Frame();
	}

	// The level side the ads reward: energy, and one dropped treasure of 4 attack orbs in GameManager.
	static AdAndRewardsManager Ads()
	{
		Menu();
		Add<InGameEnergyManager>("InGameEnergy");
		Add<AnalyticsManager>("Analytics");
		var dtm = Add<DropTreasureManager>("treasure");
		dtm.quantity = 4;
		Add<GameManager>("GameManager").AddTreasureToList(dtm);
		var ads = Add<AdAndRewardsManager>("ads");
		Host.Frame();
		return ads;
	}

	static int Orbs(PlayerData d) => d.attackOrb + d.defenseOrb + d.healthOrb;

	[Fact]
	public void XmlContainers_SaveLoadAndReadText()
	{
		// Every loader returns null when the file does not exist.
		string file = Path.Combine(Fresh(), "data.xml");
		Assert.Null(EquipmentContainer.Load(file));
		Assert.Null(EquipmentContainer.LoadXML(file));
		Assert.Null(ItemContainer.Load(file));
		Assert.Null(ConsumableContainer.Load(file));
		var ec = new EquipmentContainer();
		// The accented name and the seven-entry bonus_stats array must survive the round trip
		// through the file.
		ec.equipments.Add(new Equipment { id = 7, name = "épée", min_damage = 5, bonus_stats = new int[7] });
		ec.Save(file);
		var eq = EquipmentContainer.Load(file).equipments.Single();
		Assert.Equal((7, "épée", 5, 7), (eq.id, eq.name, eq.min_damage, eq.bonus_stats.Length));
		Assert.Equal("Equipments", EquipmentContainer.LoadXML(file).DocumentElement.FirstChild.Name);
		// Save2 returns the XML as a string, which LoadFromText reads back without a file.
		string text = ec.Save2();
		Assert.Contains("<Equipments id=\"7\">", text);
		Assert.Equal("épée", EquipmentContainer.LoadFromText(text).equipments[0].name);
		var ic = new ItemContainer();
		ic.items.Add(new Item { id = 1, name = "key" });
		ic.Save(file);
		Assert.Equal("key", ItemContainer.Load(file).items[0].name);
		var cc = new ConsumableContainer();
		cc.consumables.Add(new Consumable { id = 2, charges = 3 });
		cc.Save(file);
		Assert.Equal(3, ConsumableContainer.Load(file).consumables[0].charges);
	}

	[Fact]
	public void GuiScript_SavesEncryptedFileAndReadsItBack()
	{
		string dir = Fresh();
		var gui = Add<GUIscript>("gui");
		var shown = gui.maintext = gui.gameObject.AddComponent<GUIText>();
		Click("Read XMl Encrypted");
		Assert.Equal("File does not exist yet.", shown.text);
		Click("Save XML");
		Assert.Contains("<Equipments id=\"1\">", shown.text);
		var doc = new XmlDocument();
		// The encrypted file's root holds a single text node, and Read Encrypted shows that raw
		// text, with no Equipment element names readable in it.
		doc.Load(Path.Combine(dir, "_poozASDLKX1373.dat"));
		Assert.IsType<XmlText>(doc.DocumentElement.ChildNodes.Cast<XmlNode>().Single());
		Click("Read XMl Encrypted");
		Assert.Equal(doc.DocumentElement.InnerText, shown.text);
		Assert.DoesNotContain("Equipment", shown.text);
		Click("Read XMl Decrypted");
		Assert.Equal("Reading saved data.\nID: 0 : Equipment description 0\nID: 1 : Equipment description 1\n", shown.text);
	}

	[Fact]
	public void JsonRoundTrip_PrintsFiveSwords()
	{
		Fresh();
		Add<TestJsonNetScript>("json");
		Host.Frame();
		Assert.StartsWith("[{", Host.Log[0]);
		Assert.Contains("\"name\":\"sword 4\"", Host.Log[0]);
		// The first log line is the JSON array; the next five lines are one per sword.
		Assert.Equal(Enumerable.Range(0, 5).Select(n => n + " - sword " + n + " bonus stats: 7"), Host.Log.Skip(1));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RewardedAds_GrantEachRewardThroughUnityAdsOrAdColony(bool unityReady)
	{
		// Refill sets both energy counters to 5, the gacha adds one orb to one of the three types,
		// and three double-reward calls add 8, which is two grants of the 4-orb treasure. Across
		// the five calls, four clicks play.
		Fresh();
		var ads = Ads();
		var data = SceneManager.instance.playerData;
		Host.AdReady = unityReady;
		Host.AdColonyReady = !unityReady;
		ads.ShowEnergyRefillAd();
		Assert.Equal((5, 5), (data.energy, InGameEnergyManager.Instance.energy));
		Assert.Contains("Analytics: Video Ads" + (unityReady ? "" : " AC") + " / Play / Refill Ad", Host.Log);
		ads.ShowRandomGatchaAd();
		Assert.Equal(1, Orbs(data));
		var sm = SceneManager.instance;
		Assert.Equal(new[] { "0", "0", "1" }, new[] { sm.attackOrbLabel.text, sm.defenseOrbLabel.text, sm.healthOrbLabel.text }.OrderBy(t => t));
		for (int i = 0; i < 3; i++) ads.ShowDoubleRewardsAd();
		Assert.Equal(1 + 2 * 4, Orbs(data));
		Assert.Equal(Enumerable.Repeat("click", 4), Played());
	}

	[Theory]
	[InlineData(false, false, ShowResult.Finished)]
	[InlineData(true, false, ShowResult.Skipped)]
	[InlineData(true, false, ShowResult.Failed)]
	[InlineData(false, true, ShowResult.Finished)]
	public void RewardedAds_NoAdOrUnfinishedAdGrantsNothing(bool unityReady, bool colonyReady, ShowResult result)
	{
		// With no ad ready, every call plays an error sound; with an ad ready that is skipped,
		// fails or reports no success, the call plays a click but grants nothing.
		Fresh();
		var ads = Ads();
		var data = SceneManager.instance.playerData;
		Host.AdReady = unityReady;
		Host.AdColonyReady = colonyReady;
		Host.AdResult = result;
		Host.AdColonySuccess = false;
		ads.ShowEnergyRefillAd();
		ads.ShowRandomGatchaAd();
		ads.ShowDoubleRewardsAd();
		Assert.Equal((0, 0, 0), (data.energy, InGameEnergyManager.Instance.energy, Orbs(data)));
		Assert.Equal(Enumerable.Repeat(unityReady || colonyReady ? "click" : "error", 3), Played());
	}

	[Fact]
	public void PayMenu_SendsTypedProductAndShowsUnpaidAnswer()
	{
		Fresh();
		var pay = Add<Pay>("pay");
		// Host.Type fills the text field before the button press reads it into payProduct.
		Host.Type("gold_pack");
		Click("Call Pay");
		Assert.Equal("gold_pack", typeof(Pay).GetField("payProduct", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pay));
		Assert.StartsWith("Cancelled Response:", pay.LastResponse);
		Assert.Contains("unpaid", pay.LastResponse);
	}

	[Fact]
	public void Dialog_ShowsHidesAndKeepsOneInstance()
	{
		Fresh();
		var dialog = Add<DialogManager>("dialog");
		// The first instance stays registered even while inactive; the second only logs an error.
		dialog.gameObject.SetActive(false);
		Add<DialogManager>("dialog2");
		Assert.Same(dialog, DialogManager.instance);
		Assert.Contains("Only one instance of the DialogManager script in a scene is allowed", Host.Log);
		DialogManager.instance.showDialog();
		Assert.True(dialog.gameObject.activeSelf);
		DialogManager.instance.hideDialog();
		Assert.False(dialog.gameObject.activeSelf);
	}

	[Fact]
	public void EquipmentWindow_ShowsEquippedItemsTintedByRarity()
	{
		// Equipped pieces fill their slots: rarity 3 tints yellow and rarity 5 magenta. The
		// unequipped armor leaves its slot empty and white. The window is filled when it is
		// activated after its slots are assigned.
		Fresh();
		var items = Add<PlayerManager>("PlayerManager").mSevenPlayer.playerItems;
		items.Add(new Equipment { isEquiped = true, equipment_type = 1001, spriteName = "helm", rarity = 3 });
		items.Add(new Equipment { isEquiped = true, equipment_type = 1005, spriteName = "sword", rarity = 5 });
		items.Add(new Equipment { isEquiped = false, equipment_type = 1002, spriteName = "mail", rarity = 2 });
		var window = new GameObject("equipment");
		window.SetActive(false);
		var ewh = window.AddComponent<EquipmentWindowHandler>();
		ewh.uisSlotHelmet = Add<UISprite>("helmet");
		ewh.uisSlotArmor = Add<UISprite>("armor");
		ewh.uisSlotMainhand = Add<UISprite>("mainhand");
		ewh.uisSlotMainhand.color = Color.gray;
		window.SetActive(true);
		Assert.Equal(("helm", Color.yellow), (ewh.uisSlotHelmet.spriteName, ewh.uisSlotHelmet.color));
		Assert.Equal(("sword", Color.magenta), (ewh.uisSlotMainhand.spriteName, ewh.uisSlotMainhand.color));
		Assert.Equal(("", Color.white), (ewh.uisSlotArmor.spriteName, ewh.uisSlotArmor.color));
	}

	static GameSettingsManager Settings()
	{
		var gsm = Add<GameSettingsManager>("settings");
		gsm.graphicToggle = Add<UIToggle>("graphic");
		gsm.audioToggle = Add<UIToggle>("audio");
		Host.Frame();
		return gsm;
	}

	[Fact]
	public void Settings_ChangesAreSavedAndAudioMutesAtOnce()
	{
		// Host.Clear keeps the data path, so the second Settings reads the values the first saved.
		Fresh();
		var gsm = Settings();
		gsm.OnSoundToggleStateChange(false);
		Assert.Equal(0f, AudioListener.volume);
		gsm.OnGraphicToggleStateChange(false);
		Host.Clear();
		gsm = Settings();
		Assert.False(gsm.audioToggle.value);
		Assert.False(gsm.graphicToggle.value);
		Assert.Equal(0f, AudioListener.volume);
		gsm.OnSoundToggleStateChange(true);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt(SevenConstants.SETTING_AUDIO_TOGGLE));
	}

	[Fact]
	public void LevelDebugger_StepsWithinOneToTenAndSetsStats()
	{
		Fresh();
		var pm = Add<PlayerManager>("PlayerManager");
		var mo = Add<MoveObject>("MoveObject");
		var w = Add<WarriorScript>("warrior");
		mo.mainChar = Add<Animation>("model").gameObject;
		w.moveTouchPad = Add<Joystick>("move");
		w.jumpTouchPad = Add<Joystick>("jump");
		w.attackTouchPad = Add<Joystick>("attack");
		pm.mPlayer = w.gameObject;
		var dbg = Add<LevelDebugger>("debugger");
		dbg.levelText = dbg.gameObject.AddComponent<UnityEngine.UI.Text>();
		// The debugger starts at level 1 and cannot go below it, and subtracting at level 1 leaves
		// hitpoints untouched. Twelve additions stop at level 10 with 190 hitpoints, and one step
		// down gives 9 and 180, ten hitpoints per level.
		Host.Frame();
		Assert.Equal("1", dbg.levelText.text);
		w.hitpoints = 1;
		dbg.SubtractLevel();
		Assert.Equal(("1", 1f), (dbg.levelText.text, w.hitpoints));
		for (int i = 0; i < 12; i++) dbg.AddLevel();
		Assert.Equal(("10", 190f), (dbg.levelText.text, w.hitpoints));
		dbg.SubtractLevel();
		Assert.Equal(("9", 180f), (dbg.levelText.text, w.hitpoints));
	}

	[Fact]
	public void TalentButton_SelectsItsSlot()
	{
		Fresh();
		var tree = Add<UISkillTreeManager>("skillTree");
		var button = Add<UITalentButton>("talent");
		button.slot = 3;
		button.OnTalentSkillClick();
		Assert.Equal(3, tree.currTalentSlotSelected);
	}

	[Fact]
	public void Upgrades_SpendOrbsFillBarsReachMaxAndAreSaved()
	{
		Fresh();
		var data = Menu();
		data.attackOrb = 5;
		var um = Upgrader(UpgradeManager.UpgradeType.Attack);
		Host.Frame();
		var table = SceneManager.instance.upgradeTable;
		Assert.Equal(table[0].ToString(), um.upgradeCostLabel.text);
		Assert.All(um.upgradeBars, b => Assert.Equal("", b.spriteName));
		// 5 orbs cannot pay table[0], so nothing changes and an error sound plays.
		um.OnUpgradeStat();
		Assert.Equal((0, 5), (data.weaponLevel, data.attackOrb));
		Assert.Equal(new[] { "error" }, Played());
		// The sum of the ten costs plus one pays for every level and leaves exactly 1 orb, a popup
		// sound per upgrade, and attackAny reported ten times.
		data.attackOrb = table.Take(10).Sum() + 1;
		for (int i = 0; i < 10; i++)
		{
			um.OnUpgradeStat();
			Assert.Equal("bar_upgrade_attack", um.upgradeBars[i].spriteName);
			Assert.Equal(i + 1, data.weaponLevel);
		}
		Assert.Equal(("MAX", false, 1), (um.upgradeCostLabel.text, um.GetComponent<UIButton>().isEnabled, data.attackOrb));
		Assert.Equal("1", SceneManager.instance.attackOrbLabel.text);
		Assert.Equal(10, Host.Reported.Count(id => id == attackAny));
		Assert.Contains("CgkI3uytkvkPEAIQGw", Host.Reported);
		Assert.Equal(new[] { "error" }.Concat(Enumerable.Repeat("popup", 10)), Played());
		// The frame lets the dirty data save before Host.Clear, so a new Menu reloads level 10 and
		// 1 orb.
		Host.Frame();
		Host.Clear();
		Assert.Equal((10, 1), (Menu().weaponLevel, SceneManager.instance.playerData.attackOrb));
	}

	// Rules: the cost shown is the table entry of the level, achievements at levels 3 and 5, MAX at 10.
	[Theory]
	[InlineData(UpgradeManager.UpgradeType.Defense, 2, "CgkI3uytkvkPEAIQHQ")]
	[InlineData(UpgradeManager.UpgradeType.Health, 4, "CgkI3uytkvkPEAIQIA")]
	[InlineData(UpgradeManager.UpgradeType.Attack, 4, "CgkI3uytkvkPEAIQHA")]
	[InlineData(UpgradeManager.UpgradeType.Health, 3, null)]
	[InlineData(UpgradeManager.UpgradeType.Defense, 9, null)]
	public void Upgrade_CostFromTableAchievementsAtThreeAndFiveMaxAtTen(UpgradeManager.UpgradeType type, int level, string achievement)
	{
		// With 1000 of each orb, the upgrade charges table[level]. Going from 2 to 3 or from 4 to
		// 5 also reports the type's achievement, and reaching 10 shows MAX and disables the
		// button.
		Fresh();
		var data = Menu();
		data.armorLevel = data.healthLevel = data.weaponLevel = level;
		data.attackOrb = data.defenseOrb = data.healthOrb = 1000;
		var um = Upgrader(type);
		Host.Frame();
		int[] table = SceneManager.instance.upgradeTable;
		Assert.Equal(table[level].ToString(), um.upgradeCostLabel.text);
		um.OnUpgradeStat();
		Assert.Equal(level + 1 > 9 ? "MAX" : table[level + 1].ToString(), um.upgradeCostLabel.text);
		Assert.Equal(level + 1 <= 9, um.GetComponent<UIButton>().isEnabled);
		Assert.Equal(achievement == null ? new[] { attackAny } : new[] { attackAny, achievement }, Host.Reported);
		Assert.Equal(3000 - table[level], Orbs(data));
	}

	[Fact]
	public void Upgrade_AtMaxLevelNothingIsSpent()
	{
		Fresh();
		var data = Menu();
		data.healthLevel = 10;
		data.healthOrb = 1000;
		var um = Upgrader(UpgradeManager.UpgradeType.Health);
		Host.Frame();
		// At level 10, an upgrade spends nothing, reports nothing and plays only the error sound.
		um.OnUpgradeStat();
		Assert.Equal(("MAX", 10, 1000), (um.upgradeCostLabel.text, data.healthLevel, data.healthOrb));
		Assert.Equal(new[] { "error" }, Played());
		Assert.Empty(Host.Reported);
	}

	// Rule: a setting is on only when its stored value is 1, and an unset one reads as 1.
	[Theory]
	[InlineData(null, true)]
	[InlineData(1, true)]
	[InlineData(0, false)]
	[InlineData(2, false)]
	public void Settings_StartFromStoredValueOneWhenUnset(int? stored, bool on)
	{
		// When nothing is stored, both settings read as 1 and are on; 0 and 2 both turn them off
		// and mute audio.
		Fresh();
		if (stored.HasValue)
		{
			PlayerPrefs.SetInt(SevenConstants.SETTING_GRAPHIC_QUALITY_TOGGLE, stored.Value);
			PlayerPrefs.SetInt(SevenConstants.SETTING_AUDIO_TOGGLE, stored.Value);
		}
		var gsm = Settings();
		Assert.Equal((on, on), (gsm.graphicToggle.value, gsm.audioToggle.value));
		Assert.Equal(on ? 1f : 0f, AudioListener.volume);
	}
}
