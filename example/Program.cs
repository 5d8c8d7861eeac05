// The start: does the host's part of one level, as Unity's player and a scene would.
// It builds the objects the level scene holds, plays the fight and prints what happened;
// all game logic is the game's own scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Radius of the planet's surface around the world origin, where the planet object stays; the
	/// start points and StandOnPlanet both use it.
	/// </summary>
	const float PlanetRadius = 5f;

	/// <summary>
	/// Makes a tagged child placed at its parent's origin; callers move it afterwards where needed.
	/// </summary>
	static GameObject Child(GameObject parent, string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// A named host prefab with a HUDText and a UIFollowTarget added, used for the enemy's floating
	/// texts.
	/// </summary>
	static GameObject HudTextPrefab(string name)
	{
		GameObject prefab = Host.Prefab(name);
		prefab.AddComponent<UIFollowTarget>();
		prefab.AddComponent<HUDText>();
		return prefab;
	}

	// What the physics engine would do for the planet's collider: bodies rest on its surface.
	static void StandOnPlanet(Rigidbody body)
	{
		// The planet sits at the origin, so the normalized position is the surface normal. A body
		// below the radius is put back on the surface, and only the inward part of its velocity is
		// removed: at up (0,1,0), a velocity of (1,-2,0) gives inward -2 and becomes (1,0,0), so
		// walking along the surface and moving outward are kept.
		Vector3 up = body.transform.position.normalized;
		if (body.transform.position.magnitude < PlanetRadius) {
			body.transform.position = up * PlanetRadius;
			float inward = Vector3.Dot(body.velocity, up);
			if (inward < 0) body.velocity = body.velocity - up * inward;
		}
	}

	static int Main()
	{
		// A fixed seed makes every roll of UnityEngine.Random, and so every printed result, repeat
		// from run to run.
		UnityEngine.Random.InitState(7);

		GameObject planet = new GameObject("area1gravity");
		planet.tag = "WorldObject";
		FauxGravityAttractor attractor = planet.AddComponent<FauxGravityAttractor>();
		// Stands for a touch with the planet; after the first frame it is sent to the hero and the
		// enemy as a landing would be.
		Collision ground = new Collision(planet);

		GameObject hud = new GameObject("HUD Root");
		hud.AddComponent<HudRootCon>();
		new GameObject("Treasure").AddComponent<TreasureAnimCon>();
		new GameObject("Pool").AddComponent<GenericObjectPooling>();
		GameObject effects = new GameObject("Effects");

		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		gm.m_Attractor = new FauxGravityAttractor[] { attractor };
		gm.deathPrefab = Host.Prefab("deathFX");
		gm.deathPrefabTarget = effects;
		gm.itemDropParentPrefab = Host.Prefab("itemDrop");
		gm.enemyResetPosition = Child(planet, "enemyReset").transform;

		// The warrior: its model, three touch pads and the attack hitbox.
		GameObject hero = new GameObject("hero");
		hero.tag = "Player";
		// Normalizing and scaling puts the hero on the surface at about (-1.99, 4.59, 0); the
		// rotation turns its local up away from the planet's center.
		hero.transform.position = new Vector3(-2f, 4.6f, 0f).normalized * PlanetRadius;
		hero.transform.rotation = Quaternion.FromToRotation(Vector3.up, hero.transform.position);
		GameObject model = Child(hero, "warriorModel");
		model.AddComponent<Animation>();
		MoveObject moveObject = new GameObject("MoveObject").AddComponent<MoveObject>();
		moveObject.mainChar = model;
		GameObject pads = new GameObject("TouchPads");
		Joystick movePad = Child(pads, "movePad").AddComponent<Joystick>();
		Joystick jumpPad = Child(pads, "jumpPad").AddComponent<Joystick>();
		Joystick attackPad = Child(pads, "attackPad").AddComponent<Joystick>();
		WarriorScript warrior = hero.AddComponent<WarriorScript>();
		warrior.m_Attractor = attractor;
		warrior.moveTouchPad = movePad;
		warrior.jumpTouchPad = jumpPad;
		warrior.attackTouchPad = attackPad;
		GameObject attackHitBox = Child(hero, "attackHitBox", "Player");
		// In the hero's tilted frame this offset lands about (0.55, 0.24, 0) from its center,
		// putting the hitbox near (-1.44, 4.82, 0).
		attackHitBox.transform.localPosition = new Vector3(0.6f, 0f, 0f);
		attackHitBox.AddComponent<BoxCollider>().isTrigger = true;
		attackHitBox.AddComponent<WarriorHitBoxScript>().parentScript = warrior;

		PlayerManager pm = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		pm.mPlayer = hero;
		pm.mCamera = new GameObject("Main Camera").AddComponent<CameraController>();

		// One EnemyAI with its model, hit box and PlayMaker FSMs.
		GameObject enemy = new GameObject("enemy");
		enemy.tag = "enemies";
		// About (1.49, 4.77, 0), so at the start the hero's hitbox is about 2.94 from the enemy's
		// hit box: inside the 3-unit aggro check but outside the 1-unit reach.
		enemy.transform.position = new Vector3(1.5f, 4.8f, 0f).normalized * PlanetRadius;
		enemy.transform.rotation = Quaternion.FromToRotation(Vector3.up, enemy.transform.position);
		GameObject enemyModel = Child(enemy, "enemyModel");
		enemyModel.AddComponent<Animation>();
		GameObject enemyHitBox = Child(enemy, "hitBox", "enemyHitBox");
		Collider enemyHitBoxCollider = enemyHitBox.AddComponent<BoxCollider>();
		enemyHitBoxCollider.isTrigger = true;
		Dictionary<string, PlayMakerFSM> fsm = new Dictionary<string, PlayMakerFSM>();
		// Kept by name in fsm, so the result can print the events sent to Animation Control.
		foreach (string name in new[] { "Animation Control", "Hitbox Range Finder", "Range Finder", "Aggro Handler", "Attack Range Handler", "Attack Handler" }) {
			PlayMakerFSM f = Child(enemy, name).AddComponent<PlayMakerFSM>();
			f.FsmName = name;
			fsm[name] = f;
		}
		EnemyAI ai = enemy.AddComponent<EnemyAI>();
		ai.go_Animation = enemyModel;
		ai.go_HitBox = enemyHitBox;
		ai.htTarget = enemy.transform;
		ai.hudTextPrefab = HudTextPrefab("hudText");
		ai.hudTextDamagePrefab = HudTextPrefab("hudTextDamage");
		ai.idleAnimName = "idle";
		ai.walkAnimName = "walk";
		ai.attackAnimName = "attack";
		ai.deathAnimName = "death";

		// One frame runs before the HUD texts and the Rigidbody components are fetched below.
		Host.Frame();
		// Takes the second HUDText under the HUD root as the damage text, so this relies on the
		// order in which the two HUD texts were added.
		HUDText damageText = hud.GetComponentsInChildren<HUDText>()[1];
		HashSet<HUDText.Entry> shown = new HashSet<HUDText.Entry>();
		Rigidbody heroBody = hero.GetComponent<Rigidbody>();
		Rigidbody enemyBody = enemy.GetComponent<Rigidbody>();
		// No physics engine runs, so the landing on the planet is delivered by hand.
		hero.SendMessage("OnCollisionEnter", ground);
		enemy.SendMessage("OnCollisionEnter", ground);

		Console.WriteLine("== the warrior walks right toward the enemy ==");
		// A positive x on the pad walks toward +x, where the enemy stands.
		movePad.position = new Vector2(0.3f, 0f);
		movePad.fingerDown = true;
		bool enemyAttacked = false;
		int frame = 0;
		// Ends when the enemy object is destroyed, which makes it compare equal to null, or after
		// 3000 frames.
		while (enemy != null && frame < 3000) {
			frame++;
			float reach = (attackHitBox.transform.position - enemyHitBox.transform.position).magnitude;
			// A distance under 1 unit between the hitbox and the enemy's hit box counts as
			// touching.
			bool inReach = reach < 1f;
			// The x check makes the release happen once, since the pad then stays at zero.
			if (inReach && movePad.position.x != 0) {
				Console.WriteLine("== in reach after " + frame + " frames: the pad is released ==");
				movePad.position = Vector2.zero;
				movePad.fingerDown = false;
			}
			// The enemy's FSMs: Range Finder sees the player, the hitbox range finder marks it hit.
			if (!ai.isDead) {
				// Stands in for Range Finder: the target is set once, the first time the hitbox
				// comes within 3 units.
				if (!ai.moveToTarget && reach < 3f) {
					ai.playerTarget = hero;
					ai.moveToTarget = true;
				}
				// Both follow reach every frame, so they drop back to false once the hitbox leaves
				// reach.
				ai.isHit = inReach;
				ai.canAttack = inReach;
				// The enemy strikes only once in the whole run, on the first frame in reach.
				if (inReach && !enemyAttacked) {
					enemyAttacked = true;
					float before = warrior.hitpoints;
					enemy.SendMessage("applyDamageToTargets");
					Console.WriteLine("the enemy attacks: warrior " + before + " -> " + warrior.hitpoints + " hp");
				}
			}
			// The physics engine: the hitboxes overlap while in reach.
			if (inReach)
				attackHitBox.SendMessage("OnTriggerStay", enemyHitBoxCollider);
			Host.Frame();
			// Runs after the frame, so any movement the frame applied is pulled back onto the
			// surface before the next check.
			StandOnPlanet(heroBody);
			// The enemy may have been destroyed during the frame.
			if (enemy != null) {
				StandOnPlanet(enemyBody);
				// Two solid bodies that touch stop each other instead of passing through.
				if ((hero.transform.position - enemy.transform.position).magnitude < 1.2f)
					heroBody.velocity = enemyBody.velocity = Vector3.zero;
			}
			// Entries stay listed until they expire, so the set makes each one print only once;
			// red entries are marked as crits.
			foreach (HUDText.Entry e in damageText.entries)
				if (shown.Add(e))
					Console.WriteLine("HUD: " + e.text + (e.color == Color.red ? " (crit)" : "") + "   enemy " + ai.hitpoints + " hp");
		}

		Console.WriteLine("== log ==");
		foreach (string line in Host.Log)
			Console.WriteLine(line);
		if (Host.Log.Count == 0) Console.WriteLine("(the game logged nothing)");
		Console.WriteLine("== result after " + frame + " frames (" + Time.time + " s) ==");
		Console.WriteLine("enemy: " + ai.hitpoints + " hp, " + (enemy == null ? "dead and destroyed" : "alive"));
		Console.WriteLine("enemy animation FSM events: " + string.Join(", ", fsm["Animation Control"].Fsm.events));
		Console.WriteLine("warrior: " + warrior.hitpoints + " hp, " + warrior.experience + " exp");
		Console.WriteLine("death effect shown: " + (effects.transform.childCount > 0));
		Console.WriteLine("total damage in level: " + gm.TotalDamageInLevel);
		// Exit code 0 means the enemy died and was destroyed within the frame cap; 1 means it
		// still exists.
		return enemy == null ? 0 : 1;
	}
}
