/*
 * xUnit tests that build the player and enemy sides of a level from bare GameObjects, then drive
 * them with Host steps, Messenger broadcasts and SendMessage calls standing in for touches,
 * collisions and triggers. They assert on rigidbody velocity and drag, model facing, animation
 * names, hit points and flags. Player calls Host.Clear and Enemy does not, so tests that need both
 * call Warrior first and Enemy after it. Random.InitState seeds fix the draws behind damage, dodge
 * and attack results.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WarriorTests
{
	/// <summary>
	/// Creates a named GameObject, parents it only when a parent is given (Unity's bool conversion
	/// treats a missing Transform as false), and returns the newly added component.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Compares positions or unit directions within a distance of 0.01, so a facing check such as
	/// transform.right against Vector3.left passes despite float drift.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;

	// The level scene's player side: PlayerManager with camera, MoveObject, the warrior with its pads.
	static WarriorScript Warrior() => (WarriorScript)Player(typeof(WarriorScript));

	static FauxGravityBody Player(System.Type type)
	{
		Host.Clear();
		var pm = Add<PlayerManager>("PlayerManager");
		pm.mCamera = Add<CameraController>("camera");
		var mo = Add<MoveObject>("MoveObject");
		// The component type is picked at runtime, so dynamic lets WarriorScript and
		// PlayerGravityBodyJS have their touch-pad fields set by name without a shared base type
		// declaring them.
		dynamic w = new GameObject("warrior").AddComponent(type);
		w.tag = "Player";
		// The cast keeps the Add call statically typed; the model child becomes
		// MoveObject.mainChar, whose facing and last-played animation the tests read.
		mo.mainChar = Add<Animation>("model", (Transform)w.transform).gameObject;
		mo.mainChar.tag = "Player";
		w.moveTouchPad = Add<Joystick>("move");
		w.jumpTouchPad = Add<Joystick>("jump");
		w.attackTouchPad = Add<Joystick>("attack");
		pm.mPlayer = w.gameObject;
		Host.Frame();
		return w;
	}

	// An EnemyAI as a level holds it: GameManager, HUD root, HUD text prefab, model and hit box.
	static EnemyAI Enemy()
	{
		Add<GameManager>("GameManager").m_Attractor = new[] { Add<FauxGravityAttractor>("area1gravity") };
		Add<HudRootCon>("HUD");
		var hud = Host.Prefab("hudText");
		hud.AddComponent<HUDText>();
		hud.AddComponent<UIFollowTarget>();
		var e = Add<EnemyAI>("enemy");
		e.go_Animation = Add<Animation>("enemyModel", e.transform).gameObject;
		e.idleAnimName = "idle"; e.walkAnimName = "walk"; e.attackAnimName = "attack"; e.deathAnimName = "death";
		// One prefab serves both the plain and the damage HUD text fields.
		e.hudTextPrefab = e.hudTextDamagePrefab = hud;
		e.htTarget = e.transform;
		e.go_HitBox = Add<BoxCollider>("enemyHitBox", e.transform).gameObject;
		e.go_HitBox.tag = "enemyHitBox";
		Host.Frame();
		return e;
	}

	/// <summary>
	/// The damage payload is {hit rating, damage}, and the event names the warrior itself as the
	/// damaged object.
	/// </summary>
	static void Hit(WarriorScript w, int hit, int damage) =>
		Messenger.Broadcast(SevenConstants.eventPlayerTakeDmg, new EnemyDamageVO(w.gameObject, new[] { hit, damage }));

	[Fact]
	public void FauxGravity_PullsInTurnsUprightAndSetsDrag()
	{
		Host.Clear();
		var planet = Add<FauxGravityAttractor>("planet");
		var body = Add<FauxGravityBody>("body");
		body.transform.position = new Vector3(30, 40, 0);
		body.m_Attractor = planet;
		// The body starts 50 units from the attractor at the origin (3-4-5 triangle), so a
		// distance under 49 shows the pull; up matching the radius shows the upright turn. Drag is
		// 1 in the air and 0.1 after touching a WorldObject.
		Host.Run(1);
		var rb = body.GetComponent<Rigidbody>();
		Assert.True(body.transform.position.magnitude < 49);
		Assert.True(Near(body.transform.up, body.transform.position.normalized));
		Assert.Equal(1f, rb.drag);
		body.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject("ground") { tag = "WorldObject" }));
		Host.Frame();
		Assert.Equal(0.1f, rb.drag);
	}

	[Fact]
	public void TouchPads_MoveTurnAndJumpTheWarrior()
	{
		var w = Warrior();
		var anim = MoveObject.use.mainChar.GetComponent<Animation>();
		// A pad x of -0.5 gives a run to the left with face direction 1; a later x of 0.1 gives a
		// walk facing right with direction 0.
		w.moveTouchPad.position = new Vector2(-0.5f, 0);
		Host.Run(0.2f);
		var rb = w.GetComponent<Rigidbody>();
		Assert.True(rb.velocity.x < -0.5f);
		Assert.True(Near(MoveObject.use.mainChar.transform.right, Vector3.left));
		Assert.Equal(1, PlayerManager.use.playerFaceDirection);
		Assert.Equal("mluco_run", anim.lastPlayed);
		w.moveTouchPad.position = new Vector2(0.1f, 0);
		Host.Run(0.2f);
		Assert.Equal("mluco_walk", anim.lastPlayed);
		Assert.Equal(0, PlayerManager.use.playerFaceDirection);
		Assert.True(Near(MoveObject.use.mainChar.transform.right, Vector3.right));
		w.moveTouchPad.position = Vector2.zero;
		w.jumpTouchPad.fingerDown = true;
		Host.Run(0.5f);
		Assert.Equal(5f, rb.velocity.y, 3);
	}

	[Theory]
	[InlineData(typeof(WarriorScript))]
	[InlineData(typeof(PlayerGravityBodyJS))]
	public void AttackPad_HeldGivesOneAttackPerTouch(System.Type type)
	{
		dynamic w = Player(type);
		// The pad stays held through the 3-unit run, yet charIsAttack ends, so only releasing and
		// pressing again starts a new attack.
		w.attackTouchPad.fingerDown = true;
		Host.Frame();
		Assert.True(MoveObject.use.charIsAttack);
		Host.Run(3);
		Assert.False(MoveObject.use.charIsAttack);
		w.attackTouchPad.fingerDown = false;
		Host.Frame();
		w.attackTouchPad.fingerDown = true;
		Host.Frame();
		Assert.True(MoveObject.use.charIsAttack);
	}

	[Theory]
	[InlineData(typeof(WarriorScript))]
	[InlineData(typeof(PlayerGravityBodyJS))]
	public void GroundContact_GivesGroundDragToThePlayer(System.Type type)
	{
		var w = Player(type);
		w.m_Attractor = Add<FauxGravityAttractor>("planet");
		w.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject("ground") { tag = "WorldObject" }));
		Host.Frame();
		Assert.Equal(0.1f, w.GetComponent<Rigidbody>().drag);
	}

	[Fact]
	public void PrototypeEnemy_ChasesAttacksAndGivesUp()
	{
		var player = Warrior().GetComponent<Rigidbody>();
		player.transform.position = new Vector3(-10, 0, 0);
		var col = player.gameObject.AddComponent<BoxCollider>();
		var ai = Add<AIBaseScriptJS>("enemy");
		ai.target = player.gameObject;
		ai.enemyChar = Add<Animation>("enemyModel", ai.transform).gameObject;
		var range = Add<AIRangeScript>("range", ai.transform);
		range.script = ai;
		var reach = Add<enemyHitBoxScript>("hitBox", ai.transform);
		reach.parentScript = ai;
		ai.m_MaxSpeed = 100;
		var rb = ai.GetComponent<Rigidbody>();
		// The enemy's ground tag is game_ground, unlike the WorldObject tag the player tests use.
		ai.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject("ground") { tag = "game_ground" }));
		// With the player at x = -10, staying in range must start a chase with negative x velocity
		// and the model turned left.
		range.SendMessage("OnTriggerStay", col);
		Host.Run(0.5f);
		Assert.True(rb.velocity.x < 0);
		Assert.True(Near(ai.enemyChar.transform.right, Vector3.left));
		// Inside reach, velocity must stay at the captured value, and an attack weight forced to 0
		// must come back to 1.
		reach.SendMessage("OnTriggerStay", col);
		var speed = rb.velocity;
		var attack = ai.enemyChar.GetComponent<Animation>()["mluco_attack"];
		Host.Run(1.5f);
		attack.weight = 0;
		Host.Run(1);
		Assert.Equal(1f, attack.weight);
		Assert.Equal(speed, rb.velocity);
		// After leaving reach and then range, the enemy still moves 1.5 units later but has
		// stopped 1 unit after that.
		reach.SendMessage("OnTriggerExit", col);
		Host.Frame();
		range.SendMessage("OnTriggerExit", col);
		Host.Run(1.5f);
		Assert.NotEqual(Vector3.zero, rb.velocity);
		Host.Run(1);
		Assert.Equal(Vector3.zero, rb.velocity);
	}

	[Fact]
	public void WarriorHitBox_AttacksEnemyAndLeavingCancels()
	{
		var w = Warrior();
		var box = Add<WarriorHitBoxScript>("attackHitBox", w.transform);
		box.parentScript = w;
		var e = Enemy();
		e.isHit = true;
		var col = e.go_HitBox.GetComponent<BoxCollider>();
		Random.InitState(3);
		box.SendMessage("OnTriggerStay", col);
		Assert.True(w.isAttacking);
		Assert.Equal(new List<GameObject> { e.gameObject }, w.targets);
		Host.Run(1.1f);
		// One hit lands within 1.1 units; the re-entry and exit that follow cancel the attack
		// before a second hit, so hit points stay at one hit's loss.
		Assert.Equal(100f - w.damage, e.hitpoints);
		box.SendMessage("OnTriggerStay", col);
		Host.Run(0.5f);
		box.SendMessage("OnTriggerExit", col);
		Host.Run(0.1f);
		Assert.False(w.isAttacking);
		Assert.Empty(w.targets);
		Assert.Equal(100f - w.damage, e.hitpoints);
	}

	[Fact]
	public void EnemyHitsCostHitPointsAndExpAdds()
	{
		var w = Warrior();
		var e = Enemy();
		e.playerTarget = MoveObject.use.mainChar;
		Random.InitState(1);
		// Seed 1 fixes the draw so the full base damage lands.
		e.applyDamageToTargets();
		Assert.Equal(100f - e.base_damage, w.hitpoints);
		// This event names the enemy rather than the warrior, and the warrior's hit points must
		// stay unchanged.
		Messenger.Broadcast(SevenConstants.eventPlayerTakeDmg, new EnemyDamageVO(e.gameObject, new[] { 99, 50 }));
		Assert.Equal(100f - e.base_damage, w.hitpoints);
		// Experience adds up across events: 3 + 4 = 7.
		Messenger.Broadcast(SevenConstants.eventPlayerGetExp, 3);
		Messenger.Broadcast(SevenConstants.eventPlayerGetExp, 4);
		Assert.Equal(7, w.experience);
	}

	// Each seed's first draw is one slot of a fresh 100-slot bag; the seeds cover every slot once.
	[Theory]
	[InlineData(1000, 1)]
	[InlineData(1, 50)]
	public void Dodge_WeighsHitRatingWithAtLeastOneMissIn100(int hit, int misses)
	{
		var w = Warrior();
		var seeds = new Dictionary<int, int>();
		// Keeps the first seed seen for each first draw until all 100 values from 0 to 99 are
		// covered.
		for (int s = 0; seeds.Count < 100; s++)
		{
			Random.InitState(s);
			seeds.TryAdd(Random.Range(0, 100), s);
		}
		int missed = 0;
		foreach (var s in seeds.Values)
		{
			float before = w.hitpoints;
			Random.InitState(s);
			Hit(w, hit, 1);
			// A hit that leaves hit points unchanged counts as a miss: rating 1000 gives 1 miss in
			// 100, rating 1 gives 50.
			if (w.hitpoints == before) missed++;
		}
		Assert.Equal(misses, missed);
	}

	[Fact]
	public void OrbHeal_IsCappedAtMaximum()
	{
		var w = Warrior();
		w.hitpoints = 40;
		// 40 + 50 = 90 is below the cap; a second 50 would give 140, so it is clamped to
		// maxHitpoints.
		w.ApplyConsumableOrbHeal(50);
		Assert.Equal(90f, w.hitpoints);
		w.ApplyConsumableOrbHeal(50);
		Assert.Equal(w.maxHitpoints, w.hitpoints);
	}

	[Fact]
	public void WarpPortal_SetsAreaAndPortalFlag()
	{
		var w = Warrior();
		var col = MoveObject.use.mainChar.AddComponent<BoxCollider>();
		var portal = Add<WarpPointManager>("portal");
		portal.area_id = 3;
		portal.SendMessage("OnTriggerStay", col);
		Assert.Equal(3, w.targetAreaID);
		Assert.True(w.isInPortal);
		// Leaving the portal clears only isInPortal; the target area id stays 3.
		portal.SendMessage("OnTriggerExit", col);
		Assert.False(w.isInPortal);
		Assert.Equal(3, w.targetAreaID);
	}
}
