// The host, in Unity's place: builds the scenes "Home" and "GamePlay" in code from src/'s classes, with blank boxes for art, and runs frames of 1/60 s on typed input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Starts on the menu scene and passes each console line to Command until the input ends or the
	/// game sets Application.quit; a quit during a wait also ends that wait early.
	/// </summary>
	public static void Main () {
		Load("Home");
		string line;
		while(!Application.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
	}
	/// <summary>
	/// Both builders are registered on every call, so game code that later calls
	/// Application.LoadLevel or LoadLevelAsync can find either name. LoadLevel first destroys every
	/// existing object, so each load starts from an empty world.
	/// </summary>
	public static void Load (string level) {
		Application.levels["Home"] = Home;
		Application.levels["GamePlay"] = GamePlay;
		Application.LoadLevel(level);
	}
	/// <summary>
	/// Words are split on single spaces and an unknown first word is ignored. The wait, click and
	/// rate commands read word[1] and throw when it is missing.
	/// </summary>
	public static void Command (string line) {
		var word = line.Split(' ');
		switch(word[0]) {
		case "wait":
			// Seconds become whole frames of 1/60 s: "wait 1" runs 60 frames, "wait 0.02" rounds
			// 1.2 to one frame, and "wait 0.005" rounds to none. The state is printed after the
			// frames have run.
			for(int i = (int)Math.Round(float.Parse(word[1], CultureInfo.InvariantCulture) * 60); i > 0 && !Application.quit; i--) {
				Engine.Frame();
			}
			Console.WriteLine(Shows());
			break;
		case "tap":
			// The flag is cleared at the end of the next Engine.Frame, so only that frame's Update
			// calls see the tap, and a following wait is needed for it to take effect.
			Input.mouseButtonDown = true;
			break;
		case "back":
			Input.escapeKey = true;
			break;
		case "click":
			// Only items in an active hierarchy are found, so Continue and home cannot be clicked
			// until their pause parent is shown; a name with no match does nothing.
			UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.gameObject.name == word[1])?.SimulateClick();
			break;
		case "rate":
			UniRate.Instance.Answer(word[1]);
			break;
		}
	}
	/// <summary>
	/// Lists every visible text mesh by object name and committed text, then the ninja's position
	/// if one exists, then the first shown panel, with pause winning over gameover. The menu has no
	/// texts or ninja, so it prints "Home:  | panel none".
	/// </summary>
	public static string Shows () {
		var texts = UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Select(t => t.gameObject.name + " " + t.shown);
		var ninja = GameObject.FindGameObjectWithTag("ninja");
		var panel = new[] { "pause", "gameover" }.FirstOrDefault(p => GameObject.Find(p) != null) ?? "none";
		var at = ninja == null ? "" : FormattableString.Invariant($" | ninja {ninja.transform.position.x:0.00} {ninja.transform.position.y:0.00}");
		return Application.loadedLevelName + ": " + string.Join(", ", texts) + at + " | panel " + panel;
	}

	/// <summary>
	/// The menu camera stands at x 0 and carries BGfollow; background tiles get a width of 20 and
	/// land tiles a width of 10 through their renderer bounds.
	/// </summary>
	static void Home () {
		var menu = MainCamera(0).AddComponent<BGfollow>();
		menu.BG1 = Tile("BG1", 20);
		menu.BG2 = Tile("BG2", 20);
		menu.BG3 = Tile("BG3", 20);
		menu.Land1 = Tile("Land1", 10);
		menu.Land2 = Tile("Land2", 10);
		menu.Land3 = Tile("Land3", 10);
		menu.play = Item("play");
		menu.Menurate = Item("Menurate");
	}
	/// <summary>
	/// Builds the play scene: a camera with CameraFollow and its UI, the ninja, hidden templates
	/// that game code copies, and seven ground segments handed to the spawner.
	/// </summary>
	static void GamePlay () {
		var cam = MainCamera(5.35f);
		var follow = cam.AddComponent<CameraFollow>();
		follow.offset = new Vector3(-5, 0, 0);
		follow.bg = Tile("background", 20);
		follow.tk2dScore = Text("Score");
		follow.tk2dPoint = Text("Points");
		follow.stop = Item("stop");
		// The pause panel is created inactive, and Continue and home are its children, so they
		// stay hidden along with it.
		follow.systemPause = Hidden("pause");
		follow.Continue = Item("Continue", follow.systemPause);
		follow.home = Item("home", follow.systemPause);
		// Everything under gameover stays hidden with it, so the run and best texts are left out
		// of Shows until the panel is activated.
		var over = Hidden("gameover");
		follow.tk2dScoregameOver = Text("RunScore", over);
		follow.tk2dPointgameOver = Text("RunPoints", over);
		follow.tk2dScoregameOver1 = Text("BestScore", over);
		follow.tk2dPointgameOver1 = Text("BestPoints", over);
		follow.regame = Item("regame", over);
		follow.back = Item("back", over);
		var audio = Make("Audio").AddComponent<Audio>();
		audio.enemyDie = Sound("enemyDie");
		audio.jump = Sound("jump");
		audio.lose = Sound("lose");
		audio.doubleJump = Sound("doubleJump");
		audio.ninjadie = Sound("ninjadie");
		audio.item = Sound("item");
		follow.googleAnalytics = Make("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();

		// Tagged "ninja" so Shows and the tests can find it. The solid 0.2×1 box spans y -2.0 to
		// -1.0, so the ninja starts resting on the ground top at -2.0 (-2.5 + 1/2).
		var body = Make("ninja", null, 0, -1.5f, "ninja");
		body.AddComponent<Rigidbody2D>();
		Box(body, 0.2f, 1, false);
		// A wider trigger box, offset 0.08 up. Only the solid box takes part in landing, but
		// trigger pairs form with either box.
		Box(body, 0.9f, 1.2f, true).offset = new Vector2(0, 0.08f);
		body.AddComponent<tk2dSpriteAnimator>().clips = new[] { Clip("NinjaRun", 1, true), Clip("NinjaJump", 1, true) };
		var ninja = body.AddComponent<Ninja>();
		follow.Ninja = body;
		ninja.googleAnalytics = follow.googleAnalytics;
		ninja.systeGameOver = over;
		ninja.bg = Hidden("gameoverBackground");
		Make("attack", body, 0.5f);
		ninja.EffectOfRun = Make("runEffect", body, -0.3f, -0.5f);
		ninja.EffectOfRun.AddComponent<ParticleSystem>();
		ninja.EffectOfRun.AddComponent<Renderer>();
		ninja.EffectOfRun.AddComponent<Particle>();
		ninja.shadow = Make("shadow", body, 0, -0.5f);
		ninja.magnet = Make("magnet", body);
		ninja.magnet.SetActive(false);
		// The leg is a small trigger below the body. Its collider finds the body's Rigidbody2D
		// through attachedRigidbody, so it moves with the ninja and counts as having a body.
		Box(Make("leg", body, 0, -0.6f), 0.5f, 0.3f, true).gameObject.AddComponent<LegNinja>();

		// Templates are kept inactive so they are neither updated nor found; Instantiate activates
		// each copy.
		var debris = Hidden("debris");
		debris.AddComponent<tk2dSprite>();
		debris.AddComponent<Rigidbody2D>();
		ninja.dead = debris.AddComponent<Explode>();
		ninja.tree = Hidden("effect");
		ninja.effectOfGold = Hidden("goldEffect");
		ninja.attackPrefab = Hidden("star");
		// Stars get no gravity, so a thrown star keeps a straight line at whatever velocity it is
		// given.
		ninja.attackPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
		var attack = Hidden("enemyAttack");
		attack.AddComponent<AttackofEnemy>();
		var effect = attack.AddComponent<tk2dSpriteAnimator>();
		effect.playAutomatically = true;
		effect.clips = new[] { Clip("EnemyAttackEffect", 0.5f, false) };

		// Six gapless segments and one with a 4-unit gap. Segment 1 holds gold at x 6 to 9,
		// segment 2 item1, segment 3 item2 plus gold at 9 and 10, and segments 4 and 5 an enemy of
		// type 1 and type 2.
		var segments = new[] { Segment(0), Segment(0), Segment(0), Segment(0), Segment(0), Segment(0), Segment(4) };
		for(int i = 6; i < 10; i++) {
			Thing(segments[1], "gold", i, 0.5f);
		}
		Thing(segments[2], "item1", 6, 0.5f);
		Thing(segments[3], "item2", 6, 0.5f);
		Thing(segments[3], "gold", 9, 0.5f);
		Thing(segments[3], "gold", 10, 0.5f);
		var explosion = Hidden("explosion");
		for(int type = 1; type <= 2; type++) {
			var go = Thing(segments[3 + type], "Enemy", 6, 1);
			var enemy = go.AddComponent<Enemy>();
			enemy.TypeOfEnemy = type;
			enemy.attack = attack;
			enemy.Animator = go.AddComponent<tk2dSpriteAnimator>();
			enemy.Animator.clips = new[] { Clip("Enemy2Attack", 0.5f, false) };
			var dead = go.AddComponent<Dead>();
			dead.dead = debris;
			dead.tree = ninja.tree;
			dead.exploder = explosion;
		}
		// The spawner is a child of the camera, 8 units to its left, so it moves with the view.
		// Trigger events only fire when one side has a body and the segments have none, so the
		// spawner needs its gravity-free body.
		var spawner = Make("spawner", cam, -8);
		spawner.AddComponent<Rigidbody2D>().gravityScale = 0;
		Box(spawner, 0.2f, 10, true);
		spawner.AddComponent<Spawn>().instances = segments;
		// The first segment is placed at x -3, so its ground runs from -3 to 17 under the ninja at
		// x 0.
		UnityEngine.Object.Instantiate(segments[0], new Vector3(-3, 0, 0), Quaternion.identity);
	}

	/// <summary>
	/// Local position is set after parenting, so x and y are relative to the parent.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged") {
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
	static GameObject Hidden (string name, GameObject parent = null) {
		var go = Make(name, parent);
		go.SetActive(false);
		return go;
	}
	static Collider2D Box (GameObject go, float width, float height, bool trigger) {
		var box = go.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}
	/// <summary>
	/// Places a square trigger, named and tagged after its kind, at segment-local (x, -1.2). With
	/// size 1 it spans y -1.7 to -0.7, which overlaps the ninja's height range.
	/// </summary>
	static GameObject Thing (GameObject segment, string tag, float x, float size) {
		return Box(Make(tag, segment, x, -1.2f, tag), size, size, true).gameObject;
	}
	// 20 wide from its left end, ground on both sides of the gap.
	static GameObject Segment (float gap) {
		var segment = Hidden("segment");
		// Each ground piece is half of what the gap leaves. Gap 4 gives half = 8, with boxes
		// centred at 4 and 16 spanning 0 to 8 and 12 to 20; gap 0 gives two 10-wide boxes meeting
		// at 10. All tops are at -2.0.
		float half = (20 - gap) / 2;
		Box(Make("ground", segment, half / 2, -2.5f, "Ground"), half, 1, false);
		Box(Make("ground", segment, 20 - half / 2, -2.5f, "Ground"), half, 1, false);
		// Marker triggers sit at both ends and are found by tag; with the first segment at -3 they
		// sit at -3 and 17.
		Box(Make("spawnTrigger", segment, 0, 0, "spawnTrigger"), 1, 1, true);
		Box(Make("spawnLocation", segment, 20, 0, "spawnLocation"), 1, 1, true);
		return segment;
	}
	static GameObject MainCamera (float x) {
		// Tagged MainCamera so Camera.main finds it.
		var cam = Make("Main Camera", null, x, 0, "MainCamera");
		cam.AddComponent<Camera>();
		return cam;
	}
	static GameObject Tile (string name, float width) {
		var go = Make(name);
		// The bounds are centred on the origin, not on the object's position; only the width and
		// the height of 10 are given.
		go.AddComponent<Renderer>().bounds = new Bounds(new Vector3(), new Vector3(width, 10, 0));
		return go;
	}
	static tk2dUIItem Item (string name, GameObject parent = null) {
		return Make(name, parent).AddComponent<tk2dUIItem>();
	}
	static tk2dTextMesh Text (string name, GameObject parent = null) {
		var text = Make(name, parent).AddComponent<tk2dTextMesh>();
		// Committed at once so shown holds "0" before any game script writes a value.
		text.text = "0";
		text.Commit();
		return text;
	}
	static AudioClip Sound (string name) {
		// Every sound lasts 0.5 s, which is how long the audio test expects a sound's object to
		// live.
		return new AudioClip { name = name, length = 0.5f };
	}
	static tk2dSpriteAnimationClip Clip (string name, float length, bool loop) {
		return new tk2dSpriteAnimationClip { name = name, length = length, loop = loop };
	}
}
