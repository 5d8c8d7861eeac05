/*
 * Drives enemy, boss, obstacle, pickup and projectile code through scripted frames, then checks
 * hitpoints, broadcast events, HUD text and scene children. Each test first calls Level, which
 * resets the Host, seeds Random and wires the GameManager, HUD root, pool, player and a projectile
 * prefab. Enemy, Drop and P then add objects to that scene. Hit broadcasts the player's damage
 * message, and Listen collects what the code under test broadcasts, so a listener has to be added
 * before the action it records. Host.Frame, Host.Run and Until advance time, and many asserts
 * depend on reaching an exact amount of elapsed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

// Enemies and the level on the host stand-in: the test does what the enemies' FSMs and the
// physics engine would (isHit, moveToTarget, trigger contacts, SendMessage of FSM actions).
public class EnemyTests
{
	/// <summary>
	/// Filled by Level for each test; Hit names hero's GameObject as the attacker in every damage
	/// message it sends.
	/// </summary>
	GameManager gm;
	WarriorScript hero;
	/// <summary>
	/// hud is the HUD text prefab given to every enemy. fx is the GameManager's death-effect
	/// parent, which later also holds drops, pickup effects and teleport effects. shot is the
	/// projectile prefab that enemies fire, and its child trigger reports contacts.
	/// </summary>
	GameObject hud, fx, shot;

	/// <summary>
	/// FSM names that Enemy attaches to EnemyAI and EnemyBossAI; Events finds an FSM by one of
	/// these names.
	/// </summary>
	static readonly string[] aiFsms = { "Animation Control", "Hitbox Range Finder", "Range Finder", "Aggro Handler", "Attack Range Handler", "Attack Handler" };
	/// <summary>
	/// BasicEnemy gets left and right range and aggro FSMs in place of the single range finder and
	/// aggro handler.
	/// </summary>
	static readonly string[] basicFsms = { "Animation Control", "RangeFinder L", "RangeFinder R", "Aggro Handler L", "Aggro Handler R", "Attack Range Handler", "Attack Handler" };

	/// <summary>
	/// The tag is set at construction, and a child is snapped to its parent's origin, so a caller
	/// that needs a world position sets it after this returns.
	/// </summary>
	static GameObject Go(string name, GameObject parent = null, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null)
		{
			g.transform.parent = parent.transform;
			g.transform.localPosition = Vector3.zero;
		}
		return g;
	}

	/// <summary>
	/// Components are added to the prefab itself, so every instance made from it later carries
	/// them.
	/// </summary>
	static GameObject P(string name, params Type[] comps)
	{
		var p = Host.Prefab(name);
		foreach (var c in comps) p.AddComponent(c);
		return p;
	}

	/// <summary>
	/// Reads a field of any visibility by walking from the runtime type up through its base types,
	/// so a field declared on a base class is still found; the name must exist somewhere in that
	/// chain.
	/// </summary>
	static T F<T>(object o, string name)
	{
		for (var t = o.GetType(); ; t = t.BaseType)
			if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
				return (T)f.GetValue(o);
	}

	/// <summary>
	/// Walks the type chain like F but matches only non-public instance fields, so it is used for
	/// private fields that the tests cannot assign directly.
	/// </summary>
	static void Set(object o, string name, object v)
	{
		for (var t = o.GetType(); ; t = t.BaseType)
			if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) is FieldInfo f) { f.SetValue(o, v); return; }
	}

	/// <summary>
	/// Texts currently held by the HUDText stored in the named field; EnemyAI keeps damage numbers
	/// in hudtextdamage, while heals, shouts and BasicEnemy damage go to hudtext.
	/// </summary>
	static List<string> Shown(object o, string hudText = "hudtextdamage") => F<HUDText>(o, hudText).entries.Select(e => e.text).ToList();
	/// <summary>
	/// Events sent so far to the one FSM with that name among the component's children; Single
	/// throws if the name is missing or repeated.
	/// </summary>
	static List<string> Events(Component c, string fsm) => c.GetComponentsInChildren<PlayMakerFSM>().Single(f => f.FsmName == fsm).Fsm.events;

	/// <summary>
	/// Each payload broadcast under ev is appended to the returned list in order, and stays there
	/// for the rest of the test.
	/// </summary>
	static List<T> Listen<T>(string ev)
	{
		var l = new List<T>();
		Messenger.AddListener<T>(ev, l.Add);
		return l;
	}

	/// <summary>
	/// Counts each Host.Frame as 0.02 s of the max budget and stops early once done holds, so the
	/// default of 20 allows about 1000 frames; the final assert fails the test if the budget ran
	/// out first.
	/// </summary>
	static void Until(Func<bool> done, float max = 20)
	{
		for (float t = 0; !done() && t < max; t += 0.02f) Host.Frame();
		Assert.True(done());
	}

	// The warrior's attack (hit rating 100, so 99 of 100 rolls land) as its applyDamageToTargets sends it.
	void Hit(Component target, int damage, int crit = 0, string type = "atktypenormal") =>
		Messenger.Broadcast(SevenConstants.eventEnemyTakeDmg, new PlayerDamageVO(target.gameObject,
			new ArrayList { new[] { 100, damage, crit }, type, false, hero.gameObject }));

	/// <summary>
	/// Host.Clear drops the previous scene, and Random.InitState makes every roll repeat, so
	/// asserted damage, blast patterns and knockbacks depend on both the seed and the order of the
	/// calls that use Random.
	/// </summary>
	void Level(int seed = 1)
	{
		Host.Clear();
		Random.InitState(seed);
		var planet = Go("area1gravity").AddComponent<FauxGravityAttractor>();
		planet.m_Gravity = 0; // there is no ground to stand on here, so bodies keep their height
		Go("HUD").AddComponent<HudRootCon>();
		Go("Treasure").AddComponent<TreasureAnimCon>();
		Go("Pool").AddComponent<GenericObjectPooling>();
		gm = Go("GameManager").AddComponent<GameManager>();
		gm.m_Attractor = new[] { planet };
		gm.deathPrefab = P("death");
		gm.deathPrefabTarget = fx = Go("FX");
		// Group 1 starts inactive; tests read its activeSelf to learn when the last living enemy
		// of group 0 has died.
		gm.spawnGroups = new[] { Go("group0"), Go("group1") };
		gm.spawnGroups[1].SetActive(false);
		hud = P("hudText", typeof(UIFollowTarget), typeof(HUDText));
		shot = P("shot", typeof(FauxGravityBody), typeof(ParticleBaseController));
		// The projectile's trigger child and its base controller are linked both ways, and tests
		// reach the trigger through triggerController to simulate a contact.
		var trigger = P("trigger", typeof(BoxCollider), typeof(ParticleTriggerController));
		trigger.transform.parent = shot.transform;
		var pbc = shot.GetComponent<ParticleBaseController>();
		pbc.triggerController = trigger.GetComponent<ParticleTriggerController>();
		pbc.triggerController.baseController = pbc;
		var pm = Go("PlayerManager").AddComponent<PlayerManager>();
		pm.mCamera = Go("Camera").AddComponent<CameraController>();
		pm.mPlayer = Go("hero", null, "Player");
		// The hero stands at x 5, level with enemies at height 10, so an enemy at x 0 that chases
		// it ends with x above 1.
		pm.mPlayer.transform.position = new Vector3(5, 10, 0);
		pm.mPlayer.AddComponent<BoxCollider>();
		var mo = Go("MoveObject").AddComponent<MoveObject>();
		mo.mainChar = Go("model", pm.mPlayer);
		mo.mainChar.AddComponent<Animation>();
		hero = pm.mPlayer.AddComponent<WarriorScript>();
		hero.moveTouchPad = mo.gameObject.AddComponent<Joystick>();
		hero.jumpTouchPad = mo.gameObject.AddComponent<Joystick>();
		hero.attackTouchPad = mo.gameObject.AddComponent<Joystick>();
	}

	// An enemy root as a level holds it: Rigidbody + script, go_Animation, hit box, its FSMs.
	dynamic Enemy(Type type, float x = 0)
	{
		// Enemies are parented to spawn group 0 and tagged enemies; their deaths are what activate
		// group 1.
		var e = Go(type.Name, gm.spawnGroups[0], "enemies");
		e.transform.position = new Vector3(x, 10, 0);
		var anim = Go("go_Animation", e);
		anim.AddComponent<Animation>();
		var box = Go("hitBox", e, "enemyHitBox");
		box.AddComponent<BoxCollider>();
		var fsm = Go("FSM", e);
		// One PlayMakerFSM per name is placed on a shared FSM child, where Events looks them up.
		foreach (var n in type == typeof(BasicEnemy) ? basicFsms : aiFsms) fsm.AddComponent<PlayMakerFSM>().FsmName = n;
		// dynamic lets one helper assign same-named fields on three different enemy types; a
		// misspelt or missing field fails only when the test runs.
		dynamic c = e.AddComponent(type);
		c.go_Animation = anim;
		c.go_HitBox = box;
		c.htTarget = e.transform;
		c.hudTextPrefab = hud;
		c.attackAnimName = "attack";
		c.rangedTarget = Go("muzzle", e);
		// BasicEnemy receives only the fields set above; the remaining fields are for the AI
		// types.
		if (type == typeof(BasicEnemy)) return c;
		c.hudTextDamagePrefab = hud;
		c.idleAnimName = "idle";
		c.walkAnimName = "walk";
		c.deathAnimName = "death";
		c.spawnData = e.AddComponent<EnemySpawnData>();
		// The teleport points sit at x -20 and 20, so after any teleport the absolute x is 20.
		// Skill 2 is ranged, fires the shot prefab and does 6 damage. The single combat state at
		// 50 marks the hitpoint level at which a teleport starts.
		if (type == typeof(EnemyBossAI))
		{
			c.go_Character = anim;
			var points = Go("teleportPoints");
			Go("left", points).transform.position = new Vector3(-20, 10, 0);
			Go("right", points).transform.position = new Vector3(20, 10, 0);
			c.teleportPointsParentGO = points;
			c.teleportParticlePrefab = P("teleportFX");
			c.skillFXPrefab = P("skillFX");
			c.hasSkill = true;
			c.skill_id = new[] { 1, 2 };
			c.skill_damage = new[] { 4, 6 };
			c.skill_proc_chance = new[] { -1, -1 };
			c.skillTypeMelee = new[] { true, false };
			c.skillDamageInterval = new[] { 0.5f, 0.5f };
			c.skillAnimName = new[] { "skill1", "skill2" };
			c.isSkillInCooldown = new bool[2];
			c.skillParticlePrefab = new[] { shot, shot };
			c.CombatHealthStates = new[] { 50f };
			c.CombatStateDone = new bool[1];
		}
		return c;
	}

	/// <summary>
	/// Instantiates a pickup of the given item type under fx, the same parent its pickup effect
	/// uses, and returns the live copy rather than the prefab.
	/// </summary>
	GameObject Drop(int itemType)
	{
		var p = P("drop", typeof(FauxGravityBody), typeof(DroppedItemManager));
		var dim = p.GetComponent<DroppedItemManager>();
		dim.itemType = itemType;
		dim.particlePrefab = P("pickupFX");
		dim.particlePrefabTarget = fx;
		return NGUITools.AddChild(fx, p);
	}

	[Fact]
	public void BasicEnemyChasesHitsTakesRolledDamageAndDies()
	{
		Level();
		BasicEnemy e = Enemy(typeof(BasicEnemy));
		e.monster_id = 1;
		var hits = Listen<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg);
		var exp = Listen<int>(SevenConstants.eventPlayerGetExp);
		var quests = Listen<List<int>>(SevenConstants.eventQuestMonsterDeath);
		// The first frame runs before the enemy is steered by hand through playerTarget and
		// moveToTarget.
		Host.Frame();
		e.playerTarget = hero.gameObject;
		e.moveToTarget = true;
		Host.Run(1);
		Assert.True(e.transform.position.x > 1);
		e.canAttack = true;
		e.SendMessage("applyDamageToTargets");
		Assert.Equal(hero.gameObject, hits.Single().target);
		// The basic enemy's attack carries hit rating 1 and damage 3.
		Assert.Equal(new[] { 1, 3 }, hits.Single().damageData);
		e.isHit = true;
		// 50 less 5% defence is 47.5, rounded up to 48, so 100 hitpoints fall to 52; the two
		// following hits of 48 take it below zero.
		Hit(e, 50);
		Assert.Equal(52, e.hitpoints);
		Assert.Contains("48", Shown(e, "hudtext"));
		Hit(e, 50);
		Hit(e, 50);
		// The kill grants 3 exp once, and the quest event carries the list {1, 2}.
		Assert.Equal(new[] { 3 }, exp);
		Assert.Equal(new[] { 1, 2 }, quests.Single());
		Assert.Contains("To Death", Events(e, "Animation Control"));
		Assert.Equal(-2, e.go_HitBox.transform.localPosition.y);
		// One frame after ShowDrops, one object sits under fx and the enemy is destroyed; its HUD
		// texts leave the HUD root a frame later.
		e.SendMessage("ShowDrops");
		Host.Frame();
		Assert.Equal(1, fx.transform.childCount);
		Assert.True(e == null);
		Host.Frame();
		Assert.Equal(0, HudRootCon.go.transform.childCount);
	}

	[Fact]
	public void EnemyAIThinksAggroesChasesAndDiesThroughItsDeathSequence()
	{
		Level();
		EnemyAI e = Enemy(typeof(EnemyAI));
		e.DropItem_Prefab = P("treasure", typeof(DropTreasureManager));
		e.treasureDropChance = 100;
		e.treasureDropType = DropTreasureManager.ItemType.DefenseOrb;
		e.quantity = 2;
		e.monster_id = 2;
		e.hitpoints = 30;
		var exp = Listen<int>(SevenConstants.eventPlayerGetExp);
		var quests = Listen<List<int>>(SevenConstants.eventQuestMonsterDeath);
		var anim = e.go_Animation.GetComponent<Animation>();
		var clips = new List<string>();
		// Records each change in the last clip played over 320 frames, so the enemy's idle cycle
		// can be compared as a sequence.
		for (int i = 0; i < 320; i++)
		{
			Host.Frame();
			if (clips.LastOrDefault() != anim.lastPlayed) clips.Add(anim.lastPlayed);
		}
		Assert.Equal(new[] { "attack", "walk", "idle", "attack" }, clips.Take(4));
		// The enemy's single UI2DSprite indicator follows the enemy but stays disabled while the
		// enemy is not targeting anyone.
		var indicator = HudRootCon.go.GetComponentsInChildren<UI2DSprite>().Single();
		Assert.False(indicator.enabled);
		Assert.Equal(e.transform, indicator.GetComponent<UIFollowTarget>().target);
		e.isHit = true;
		// 10 less defence is 9.5, rounded to 10; the hit also makes the hero the target and sends
		// the run animation event.
		Hit(e, 10);
		Assert.Contains("10", Shown(e));
		Assert.Equal(hero.gameObject, e.playerTarget);
		Assert.Contains("Play Run Anim", Events(e, "Animation Control"));
		Host.Run(1);
		Assert.True(e.transform.position.x > 1);
		// 30 becomes 29 after defence, which is more than the 20 left, so this single hit kills
		// the enemy and opens spawn group 1.
		Hit(e, 30);
		Assert.True(e.isDead);
		Assert.Equal(new[] { 3 }, exp);
		Assert.Equal(new[] { 3 }, quests.Single());
		Assert.Contains("Play Death Anim", Events(e, "Animation Control"));
		Assert.True(gm.spawnGroups[1].activeSelf);
		// The treasure drop and death effect appear only after a delay, so Run(1.1) is needed
		// before they can be found.
		Host.Run(1.1f);
		var drop = TreasureAnimCon.go.GetComponentInChildren<DropTreasureManager>();
		Assert.Equal(DropTreasureManager.ItemType.DefenseOrb, drop.treasureType);
		Assert.Equal(2, drop.quantity);
		Assert.Equal(1, fx.transform.childCount);
		Assert.True(e == null);
		Assert.Equal(0, HudRootCon.go.transform.childCount);
	}

	[Fact]
	public void BossTeleportsAtItsThresholdChainsIntoSkillTwoAndDies()
	{
		Level();
		EnemyBossAI b = Enemy(typeof(EnemyBossAI));
		Host.Frame();
		b.isHit = true;
		// 60 less defence is 57, so hitpoints drop to 43, below the 50 threshold; a teleport
		// starts, and the hit landing during it is ignored.
		Hit(b, 60);
		Assert.Equal(43, b.hitpoints);
		Assert.True(b.isChangingState);
		Hit(b, 60);
		Assert.Equal(43, b.hitpoints);
		// 0.7 s into the change, the boss stands on one of the two points, and its two teleport
		// effects sit under fx.
		Host.Run(0.7f);
		Assert.Equal(20, Math.Abs(b.transform.position.x));
		Assert.Equal(2, fx.transform.childCount);
		// Skill 2 follows the teleport and fires the shot prefab, which takes its damage from
		// skill_damage[1].
		Until(() => Object.FindObjectOfType<ParticleBaseController>() != null, 2);
		var p = Object.FindObjectOfType<ParticleBaseController>();
		Assert.Equal(6, p.damage);
		Assert.True(p.autoDestroy);
		// Cancelling ends the skill and shows the animation object again, but leaves the boss on
		// its teleport point.
		b.CancelTeleportSequence();
		Assert.False(b.isSkilling);
		Assert.True(b.go_Animation.activeSelf);
		Assert.Equal(20, Math.Abs(b.transform.position.x));
		Until(() => !b.isSkilling, 1);
		Assert.Equal(20, Math.Abs(b.transform.position.x));
		Host.Run(1);
		Assert.Single(Shown(b, "hudtext"), t => t == "Nyahahaha!");
		// Another 57 from 43 kills the boss, and it is destroyed within 1.1 s.
		Hit(b, 60);
		Assert.True(b.isDead);
		Host.Run(1.1f);
		Assert.True(b == null);
		Assert.Equal(0, HudRootCon.go.transform.childCount);
	}

	[Fact]
	public void HealerPulsesItsTriggerAndHealsTheEnemiesItTouches()
	{
		Level();
		EnemyAI healer = Enemy(typeof(EnemyAI)), hurt = Enemy(typeof(EnemyAI), 2);
		hurt.hitpoints = 50;
		var h = healer.gameObject.AddComponent<AIHealer>();
		h.aiScript = healer;
		h.healTick = 3;
		h.healFXPrefab = Go("healFX", healer.gameObject);
		h.healAOETrigger = Go("healAOE", healer.gameObject);
		h.healAOETrigger.SetActive(false);
		h.healAOETrigger.AddComponent<AIHealTrigger>().parentHeal = h;
		// With healTick 3, the heal trigger switches on within about 3 s.
		Until(() => h.healAOETrigger.activeSelf, 3.1f);
		// The contact heals by healTick: 50 + 3 = 53, and the enemy shows "+3".
		h.healAOETrigger.SendMessage("OnTriggerEnter", hurt.go_HitBox.GetComponent<BoxCollider>());
		Assert.Equal(53, hurt.hitpoints);
		Assert.Contains("+3", Shown(hurt, "hudtext"));
		Host.Run(1);
		Assert.False(h.healAOETrigger.activeSelf);
	}

	[Fact]
	public void EnemyInBoundsForTwoSecondsGoesToTheResetPointUnlessItLeaves()
	{
		Level();
		gm.enemyResetPosition = Go("reset").transform;
		gm.enemyResetPosition.position = new Vector3(0, 12, 0);
		EnemyAI e = Enemy(typeof(EnemyAI), 3);
		var u = Go("unstuck", e.gameObject).AddComponent<AIAutoUnstuck>();
		u.parentTransform = e.transform;
		var bounds = Go("bounds", null, "Bounds").AddComponent<BoxCollider>();
		Host.Frame();
		// Entering and then leaving after 1 s resets the wait, so nothing moves 1.5 s later. A
		// fresh entry needs the full 2 s: at 1.9 s the enemy is still in place, and at 2.1 s it is
		// on the reset point.
		u.SendMessage("OnTriggerEnter", bounds);
		Host.Run(1);
		u.SendMessage("OnTriggerExit", bounds);
		Host.Run(1.5f);
		Assert.False(e.transform.position == gm.enemyResetPosition.position);
		u.SendMessage("OnTriggerEnter", bounds);
		Host.Run(1.9f);
		Assert.False(e.transform.position == gm.enemyResetPosition.position);
		Host.Run(0.2f);
		Assert.True(e.transform.position == gm.enemyResetPosition.position);
	}

	[Fact]
	public void SandWormRunsItsPhasesAndItsDeathEndsTheGame()
	{
		Level();
		gm.endScreen = Go("endScreen");
		gm.endScreen.SetActive(false);
		Go("SceneManager").AddComponent<SceneManager>();
		var w = Go("sandWorm");
		var sw = w.AddComponent<SandWormScript>();
		// hudTextPrefab and htTarget are private on SandWormScript, so they are written through
		// reflection.
		Set(sw, "hudTextPrefab", hud);
		Set(sw, "htTarget", w.transform);
		sw.animator = w.AddComponent<Animator>();
		var stats = w.AddComponent<MonsterStats>();
		var health = w.AddComponent<MonsterHealthManager>();
		health.stats = stats;
		health.TotalHitPoints = health.HitPoints = 30;
		sw.monsterModel = Go("model", w).transform;
		var proxy = sw.monsterModel.gameObject.AddComponent<SWAnimationProxy>();
		proxy.monsterScript = sw;
		sw.meleeRangeBox = Go("range", w);
		sw.meleeRangeBox.AddComponent<MonsterRange>().monsterScript = sw;
		sw.meleeDamageBox = Go("melee", w);
		sw.meleeDamageBox.AddComponent<MonsterSimpleDamage>().stats = stats;
		// Both boxes start inactive; the worm's own phases switch them on.
		sw.meleeRangeBox.SetActive(false);
		sw.meleeDamageBox.SetActive(false);
		sw.hitBox = Go("hitBox", w);
		sw.hitBox.AddComponent<BossHitbox>().healthManager = health;
		// Each blast starts hidden, deals 9 damage at hit rating 4, and waits half a second before
		// enabling its explosion trigger.
		SandBlastScript Blast()
		{
			var g = Go("blast", w);
			g.SetActive(false);
			var s = g.AddComponent<SandBlastScript>();
			s.explosionTrigger = Go("trigger", g);
			s.explosionTrigger.AddComponent<SandBlastTrigger>().parentScript = s;
			s.damage = 9;
			s.hitRating = 4;
			s.explosionDelay = 0.5f;
			return s;
		}
		sw.centerBlast = Blast();
		sw.sandBlastLeftGroup = new[] { Blast(), Blast(), Blast(), Blast() };
		sw.sandBlastRightGroup = new[] { Blast(), Blast(), Blast(), Blast() };
		var attack = Go("attackHitBox", hero.gameObject, "Player").AddComponent<BoxCollider>();
		var body = hero.GetComponent<BoxCollider>();
		var hits = Listen<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg);

		Until(() => sw.meleeRangeBox.activeSelf);
		sw.meleeRangeBox.SendMessage("OnTriggerEnter", attack);
		Host.Frame();
		Assert.True(sw.animator.GetBool("doNormalAttack"));
		proxy.SendMessage("enableMeleeDamageBox");
		// The melee contact is recorded as damage data {5, 5}, and the blast contact later as {4,
		// 9}.
		sw.meleeDamageBox.SendMessage("OnTriggerEnter", body);
		Until(() => sw.centerBlast.gameObject.activeSelf);
		Assert.False(sw.meleeRangeBox.activeSelf);
		// The left and right groups activate the same three of their four blasts.
		var left = sw.sandBlastLeftGroup.Select(s => s.gameObject.activeSelf).ToArray();
		Assert.Equal(left, sw.sandBlastRightGroup.Select(s => s.gameObject.activeSelf));
		Assert.Equal(3, left.Count(a => a));
		var blast = sw.sandBlastLeftGroup.First(s => s.gameObject.activeSelf);
		Until(() => blast.explosionTrigger.activeSelf, 0.6f);
		blast.explosionTrigger.SendMessage("OnTriggerEnter", body);
		Assert.Equal(new[] { new[] { 5, 5 }, new[] { 4, 9 } }, hits.Select(v => v.damageData));
		Assert.All(hits, v => Assert.Equal(hero.gameObject, v.target));
		Until(() => sw.animator.GetBool("doUltiAttack"));
		Assert.False(sw.hitBox.activeSelf);
		Until(() => sw.hitBox.activeSelf);
		sw.hitBox.SendMessage("OnTriggerEnter", attack);
		// Toggling the health manager runs its disable and enable handling again before the hits
		// land.
		health.enabled = false;
		health.enabled = true;
		// 20 less defence is 19, and 30 - 19 leaves 11; the next 19 kills the worm.
		Hit(sw, 20);
		Assert.Equal(11, health.HitPoints);
		Assert.Contains("19", Shown(sw, "hudtext"));
		Hit(sw, 20);
		Assert.True(sw.isDead && sw.animator.GetBool("onMonsterDeath"));
		Assert.False(sw.meleeDamageBox.activeSelf || sw.hitBox.activeSelf);
		// The end screen opens only when the death animation reports that it has completed.
		proxy.SendMessage("onDeathAnimationComplete");
		Assert.True(gm.endScreen.activeSelf);
		Object.Destroy(w);
		Host.Run(0.1f);
		Assert.Equal(0, HudRootCon.go.transform.childCount);
	}

	[Fact]
	public void ObstaclePlaysItsHitAnimationAndBreaksOnItsLastHit()
	{
		Level();
		var o = Go("crate");
		o.AddComponent<BoxCollider>();
		var anim = o.AddComponent<Animation>();
		o.AddComponent<Seven.ObstacleAnimationControl>();
		var d = o.AddComponent<DestroyableScript>();
		d.goHitBox = Go("hitBox", o);
		d.destroyFX = P("crateFX");
		Host.Frame();
		// The first hit plays the hit animation and leaves 1 hitpoint. The second also plays it,
		// stops the hero's attack loop, removes the collider and hit box on the next frame, adds
		// the crate effect as a child, and destroys the crate within 0.2 s.
		d.isHit = true;
		hero.bolLoopAttackAnim = true;
		Hit(d, 10);
		Assert.True(anim.IsPlaying("hit"));
		Assert.Equal(1, d.hitPoints);
		anim.Stop();
		Hit(d, 10);
		Assert.True(anim.IsPlaying("hit"));
		Assert.False(hero.bolLoopAttackAnim);
		Host.Frame();
		Assert.True(o.GetComponent<BoxCollider>() == null && d.goHitBox == null);
		Assert.Equal("crateFX(Clone)", o.transform.GetChild(0).name);
		Host.Run(0.2f);
		Assert.True(o == null);
	}

	[Fact]
	public void DroppedItemPopsOutAndIsGoneAfterThirtySeconds()
	{
		Level();
		var item = Drop(1);
		Host.Frame();
		// On its first frame, the pickup is thrown sideways faster than 3 and upward faster than
		// 4.
		var v = item.GetComponent<Rigidbody>().velocity;
		Assert.True(Math.Abs(v.x) > 3 && v.y > 4);
		// The pickup lives for 30 s: it still exists at 29.9 s and is gone by 30.1 s.
		Host.Run(29.9f);
		Assert.True(item != null);
		Host.Run(0.2f);
		Assert.True(item == null);
	}

	[Fact]
	public void FsmOpenerSendsOpenLidOnStart()
	{
		Host.Clear();
		var chest = Go("chest");
		var fsm = chest.AddComponent<PlayMakerFSM>();
		chest.AddComponent<CustFSMSCript>();
		Host.Frame();
		Assert.Equal(new[] { "Open Lid" }, fsm.Fsm.events);
	}

	[Fact]
	public void ParticleWithAutoDestroyIsDestroyedAfterItsLifetime()
	{
		Host.Clear();
		var p = Go("slashFX").AddComponent<SParticleHandler>();
		p.autoDestroy = true;
		p.particleLifeTime = 0.5f;
		// With a lifetime of 0.5, the particle still exists at exactly 0.5 s and is destroyed by
		// 0.6 s.
		Host.Run(0.5f);
		Assert.True(p != null);
		Host.Run(0.1f);
		Assert.True(p == null);
	}

	/// <summary>
	/// Each enemy type fires from its muzzle, and the damage data reads as rating, base damage 7,
	/// then 5; the rating is 5 for the AI types and 1 for BasicEnemy.
	/// </summary>
	[Theory]
	[InlineData(typeof(EnemyAI), 5)]
	[InlineData(typeof(BasicEnemy), 1)]
	[InlineData(typeof(EnemyBossAI), 5)]
	public void ShooterFiresAProjectileWithItsDamageThatHitsThePlayer(Type type, int hitRating)
	{
		Level();
		dynamic e = Enemy(type);
		e.rangedParticlePrefab = shot;
		e.base_damage = 7;
		e.playerTarget = hero.gameObject;
		var hits = Listen<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg);
		Host.Frame();
		((Component)e).SendMessage("fireProjectile");
		var p = Object.FindObjectOfType<ParticleBaseController>();
		Assert.True(p.transform.position == e.rangedTarget.transform.position);
		p.triggerController.SendMessage("OnTriggerEnter", hero.GetComponent<BoxCollider>());
		Assert.Equal(hero.gameObject, hits.Single().target);
		Assert.Equal(new[] { hitRating, 7, 5 }, hits.Single().damageData);
	}

	[Fact]
	public void ProjectileInUseIsNotHandedOutAgainUntilItsLifetimeEnds()
	{
		Level();
		EnemyAI e = Enemy(typeof(EnemyAI));
		e.rangedParticlePrefab = shot;
		Host.Frame();
		// The second shot gets a new pooled copy while the first is active; once the first's 0.5 s
		// lifetime ends, it is hidden, and the third shot reuses it, so the pool keeps two
		// children.
		var pool = GenericObjectPooling.instance.transform;
		e.SendMessage("fireProjectile");
		var first = pool.GetChild(0).gameObject;
		first.GetComponent<ParticleBaseController>().autoDestroy = true;
		first.GetComponent<ParticleBaseController>().particleLifeTime = 0.5f;
		e.SendMessage("fireProjectile");
		Assert.Equal(2, pool.childCount);
		Host.Run(0.6f);
		Assert.False(first.activeSelf);
		e.SendMessage("fireProjectile");
		Assert.Equal(2, pool.childCount);
		Assert.True(first.activeSelf);
	}

	// Damage rolls: defence takes 5% and rounds up, a crit is 1.5 times with knockback and a
	// camera shake, a raised shield makes any hit 1, a guard break drops the shield first.
	[Theory]
	[InlineData(10, 0, false, "atktypenormal", 10f, false)]
	[InlineData(20, 0, false, "atktypenormal", 19f, false)]
	[InlineData(20, 100, false, "atktypenormal", 28.5f, false)]
	[InlineData(20, 0, true, "atktypenormal", 1f, true)]
	[InlineData(20, 100, true, "atktypenormal", 1.5f, true)]
	[InlineData(20, 0, true, "atktypeguardbreak", 19f, false)]
	public void EnemyDamageRoll(int damage, int crit, bool shield, string type, float loss, bool shieldAfter)
	{
		// Rounding comes before the crit: 20 becomes 19, then 19 × 1.5 = 28.5. A raised shield
		// makes the base 1, so a shielded crit takes 1.5, while a guard break lowers the shield
		// and then applies the normal 19.
		Level();
		EnemyAI e = Enemy(typeof(EnemyAI));
		e.isShieldUp = shield;
		e.shieldModel = Go("shield", e.gameObject);
		e.shieldModel.SetActive(shield);
		Host.Frame();
		e.isHit = true;
		Hit(e, damage, crit, type);
		Assert.Equal(100 - loss, e.hitpoints);
		Assert.Contains(loss.ToString(), Shown(e));
		Assert.Equal(shieldAfter, e.isShieldUp);
		Assert.Equal(shieldAfter, e.shieldModel.activeSelf);
		// The camera is shaken only on a crit, and the crit's knockback shows in the velocity one
		// frame later.
		Assert.Equal(crit > 0, PlayerManager.use.mCamera.transform.localPosition != Vector3.zero);
		Host.Frame();
		Assert.Equal(crit > 0, e.GetComponent<Rigidbody>().velocity.x > 3);
	}

	[Fact]
	public void SkillProcsByChanceThenWaitsOutItsCooldown()
	{
		Level();
		EnemyAI e = Enemy(typeof(EnemyAI));
		e.hasSkill = true;
		e.skill_id = new[] { 1, 2 };
		// Here a proc chance of -1 never fires and 100 always does, so only skill 2 starts and
		// goes into cooldown.
		e.skill_proc_chance = new[] { -1, 100 };
		e.isSkillInCooldown = new bool[2];
		e.skill_damage = new[] { 4, 9 };
		e.skillTypeMelee = new[] { true, true };
		e.skillDamageInterval = new[] { 0.5f, 0.5f };
		e.skillAnimName = new[] { "skill1", "skill2" };
		e.skillFXPrefab = P("skillFX");
		e.playerTarget = hero.gameObject;
		var hits = Listen<EnemyDamageVO>(SevenConstants.eventPlayerTakeDmg);
		Host.Frame();
		e.SendMessage("DoSkillTriggerCheck");
		Assert.Equal(new[] { false, true }, e.isSkillInCooldown);
		Assert.True(e.go_Animation.GetComponent<Animation>().IsPlaying("skill2"));
		Assert.Equal("skillFX(Clone)", e.go_Animation.transform.GetChild(0).name);
		// The first damage tick arrives after the 0.5 s interval, and then the skill ends.
		Host.Run(0.56f);
		Assert.Equal(new[] { 5, 9 }, hits.Single().damageData);
		Host.Run(0.5f);
		Assert.False(e.isSkilling);
		e.SendMessage("DoSkillTriggerCheck");
		Assert.False(e.isSkilling);
		// The cooldown is still set about 7.96 s after the proc and clears by 8.06 s, when a check
		// starts the skill again.
		Host.Run(6.9f);
		Assert.True(e.isSkillInCooldown[1]);
		Host.Run(0.1f);
		e.SendMessage("DoSkillTriggerCheck");
		Assert.True(e.isSkilling);
	}

	[Fact]
	public void HealIsCappedAtTotalHitpointsAndIgnoredForThreeSeconds()
	{
		Level();
		EnemyAI e = Enemy(typeof(EnemyAI));
		Host.Frame();
		// The heal is capped at the total: 98 + 5 stops at 100 and shows "+2". That heal also
		// opens a 3 s window in which further heals are ignored, so 50 holds until about 3.1 s and
		// then becomes 55.
		e.hitpoints = 98;
		e.receiveHeal(5);
		Assert.Equal(100, e.hitpoints);
		Assert.Contains("+2", Shown(e, "hudtext"));
		e.hitpoints = 50;
		e.receiveHeal(5);
		Host.Run(2.9f);
		e.receiveHeal(5);
		Assert.Equal(50, e.hitpoints);
		Host.Run(0.2f);
		e.receiveHeal(5);
		Assert.Equal(55, e.hitpoints);
	}

	[Fact]
	public void BossTeleportsOncePerThresholdAndOncePerHit()
	{
		Level();
		EnemyBossAI b = Enemy(typeof(EnemyBossAI));
		// The single 60 hit drops 100 to 43, below both thresholds, yet marks only the first. The
		// next hit marks the second, and a third marks nothing; the two teleports leave four
		// effects under fx.
		b.CombatHealthStates = new[] { 75f, 50f };
		b.CombatStateDone = new bool[2];
		Host.Frame();
		b.isHit = true;
		Hit(b, 60);
		Assert.Equal(new[] { true, false }, b.CombatStateDone);
		Host.Run(3);
		Assert.False(b.isChangingState || b.isSkilling);
		Hit(b, 1);
		Assert.Equal(new[] { true, true }, b.CombatStateDone);
		Host.Run(3);
		Hit(b, 1);
		Assert.False(b.isChangingState);
		Assert.Equal(4, fx.transform.childCount);
	}

	/// <summary>
	/// Type 2 heals 50 (30 to 80) and is destroyed, leaving its pickup effect; type 1 grants
	/// nothing and stays active.
	/// </summary>
	[Theory]
	[InlineData(2, 80f, false)]
	[InlineData(1, 30f, true)]
	public void PickupOfTypeTwoHealsFiftyAndTypeOneStays(int itemType, float hitpoints, bool stays)
	{
		Level();
		var item = Drop(itemType);
		hero.hitpoints = 30;
		Host.Frame();
		item.GetComponent<DroppedItemManager>().DestroyMeNow(hero.transform);
		Host.Run(0.1f);
		Assert.Equal(hitpoints, hero.hitpoints);
		Assert.Equal(stays ? "active" : "destroyed", item == null ? "destroyed" : item.activeSelf ? "active" : "hidden");
		Assert.Equal(stays ? 0 : 1, fx.GetComponentsInChildren<Transform>().Count(t => t.name == "pickupFX(Clone)"));
	}

	[Fact]
	public void NextSpawnGroupWaitsForTheLastLivingEnemy()
	{
		Level();
		EnemyAI a = Enemy(typeof(EnemyAI)), b = Enemy(typeof(EnemyAI), 2);
		Host.Frame();
		// Each 10-damage hit kills an enemy with 1 hitpoint, and group 1 opens only after the
		// second of the two deaths.
		a.isHit = b.isHit = true;
		a.hitpoints = b.hitpoints = 1;
		Hit(a, 10);
		Assert.False(gm.spawnGroups[1].activeSelf);
		Hit(b, 10);
		Assert.True(gm.spawnGroups[1].activeSelf);
	}

	[Fact]
	public void TutorialTextsShowOnceThroughTheDialog()
	{
		Level();
		gm.isTutorialLevel = true;
		DialogManager.instance = null;
		var dm = Go("dialog").AddComponent<DialogManager>();
		dm.label = dm.gameObject.AddComponent<UILabel>();
		dm.hideDialog();
		EnemyAI e = Enemy(typeof(EnemyAI));
		var t = e.gameObject.AddComponent<TutorialMonsterKillEvent>();
		e.isShieldUp = true;
		// Shielded hits take 1: 12 goes to 11, then 10. The first shielded hit shows the shield
		// text; the second shows no dialog. The guard break turns 10 into 10 after rounding and
		// kills, so the death text follows after the delay.
		e.hitpoints = 12;
		Host.Frame();
		e.isHit = true;
		Hit(e, 10);
		Assert.Equal(t.shieldOnText, dm.label.text);
		dm.hideDialog();
		Hit(e, 10);
		Assert.False(dm.gameObject.activeSelf);
		Hit(e, 10, 0, "atktypeguardbreak");
		Assert.True(dm.gameObject.activeSelf);
		Assert.Equal(t.guardBreakText, dm.label.text);
		Host.Run(1.1f);
		Assert.Equal(t.monsterDeathText, dm.label.text);
	}

	[Fact]
	public void GameEndGrantsTheLevelTreasureAndTheDoubleRewardAdGrantsItAgain()
	{
		Level();
		gm.endScreen = Go("endScreen");
		gm.endScreen.SetActive(false);
		var sm = Go("SceneManager").AddComponent<SceneManager>();
		var ads = Go("Ads").AddComponent<AdAndRewardsManager>();
		EnemyAI e = Enemy(typeof(EnemyAI));
		e.DropItem_Prefab = P("treasure", typeof(DropTreasureManager));
		e.treasureDropChance = 100;
		e.treasureDropType = DropTreasureManager.ItemType.WeaponOrb;
		e.quantity = 3;
		Host.Frame();
		// Dropping the 3-orb treasure before the game ends lets onGameEnd add it to attack orbs;
		// the double-reward ad adds the same 3 again and leaves health orbs unchanged.
		e.ShowDrops();
		int orbs = sm.playerData.attackOrb, health = sm.playerData.healthOrb;
		gm.onGameEnd();
		Assert.True(gm.endScreen.activeSelf && sm.isPlayerDataDirty);
		Assert.Equal(orbs + 3, sm.playerData.attackOrb);
		ads.ShowDoubleRewardsAd();
		Assert.Equal(orbs + 6, sm.playerData.attackOrb);
		Assert.Equal(health, sm.playerData.healthOrb);
	}
}
