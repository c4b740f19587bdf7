// What the game does, run through the example's scenes and the stand-in's frame loop with the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static UnityEngine.GameObject;
using static UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the engine's static state, including objects, timers, PlayerPrefs,
/// Time.timeScale and UniRate.Instance. Parallel runs are therefore turned off, and Load resets the
/// prefs, time scale and quit flag before building a scene anew.
/// </summary>
public class JobTests {
	/// <summary>
	/// Load redirects console output here, so Said can count Debug.Log lines and printed waits; the
	/// log builds up over the whole test, across several Loads.
	/// </summary>
	StringWriter log = new StringWriter();
	/// <summary>
	/// The spawner's full template list, kept for Put after Load trims the spawner to plain ground.
	/// </summary>
	GameObject[] segments;

	void Load (string level, params string[] commands) {
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Application.quit = false;
		Console.SetOut(log);
		Program.Load(level);
		// The spawner is left with only segment 0, so the run ahead is gapless ground with nothing
		// on it, and each test places what it needs with Put.
		if(level == "GamePlay") {
			var spawn = FindObjectsOfType<Spawn>()[0];
			segments = spawn.instances;
			spawn.instances = new[] { segments[0] };
		}
		Run(commands);
	}
	static void Run (params string[] commands) {
		foreach(var command in commands) {
			Program.Command(command);
		}
	}
	/// <summary>
	/// Counts log lines that start with the text, so a prefix such as "UniRate" counts every line
	/// from that class.
	/// </summary>
	int Said (string line) {
		return log.ToString().Split('\n').Count(l => l.StartsWith(line));
	}
	void Saw (params string[] lines) {
		Assert.All(lines, l => Assert.NotEqual(0, Said(l)));
	}
	static GameObject Ninja { get { return FindGameObjectWithTag("ninja"); } }
	/// <summary>
	/// Reads the committed text, not the text field, and throws when the object is hidden, since
	/// Find skips inactive objects.
	/// </summary>
	static int Shown (string text) {
		return int.Parse(Find(text).GetComponent<tk2dTextMesh>().shown);
	}
	/// <summary>
	/// Copies keep their template's name, so this counts live instances; the hidden templates
	/// themselves are left out.
	/// </summary>
	static int Count (string name) {
		return Engine.objects.Count(g => g.name == name && g.activeInHierarchy);
	}
	// Load keeps the level to plain ground; Put places segment k with what it holds dx ahead of the ninja.
	Transform Put (int k, float dx) {
		// Pickups and enemies sit at segment-local x 6, so the segment goes 6 to the left of the
		// wanted spot. For example, a ninja at x 3 with dx 0.5 puts the segment at -2.5 and its
		// first object at 3.5.
		return ((GameObject)Instantiate(segments[k], new Vector3(Ninja.transform.position.x + dx - 6, 0, 0), Quaternion.identity)).transform;
	}
	/// <summary>
	/// Moves the ninja to y -3.1, so its solid box spans -3.6 to -2.6. Landing only lifts boxes
	/// whose bottom was above the ground top of -2.0, so the ninja is not put back, and one frame
	/// of game code reacts to it.
	/// </summary>
	static void Fall () {
		Ninja.transform.position = new Vector3(Ninja.transform.position.x, -3.1f, 0);
		Run("wait 0.02");
	}
	/// <summary>
	/// Sorts the three tiles by x and checks that both gaps equal the width to 2 decimals and that
	/// the leftmost tile is no further left than -8 minus half a width.
	/// </summary>
	static void Apart (float width, params string[] tiles) {
		var x = tiles.Select(t => Find(t).transform.position.x).OrderBy(p => p).ToArray();
		Assert.Equal(width, x[1] - x[0], 2);
		Assert.Equal(width, x[2] - x[1], 2);
		Assert.True(x[0] >= -8 - width / 2);
	}

	[Fact]
	public void TilesStartAtTheLeftEdgeAndScrollWithoutGaps () {
		Load("Home");
		// BG2 is moved far out of line, yet after one frame BG1 and Land1 are expected at 1.95 and
		// -3.05; the spacing is then checked after every 4 seconds of scrolling.
		Find("BG2").transform.position = new Vector3(55, 0, 0);
		Run("wait 0.02");
		Assert.Equal(1.95f, Find("BG1").transform.position.x, 3);
		Assert.Equal(-3.05f, Find("Land1").transform.position.x, 3);
		for(int i = 0; i < 4; i++) {
			Apart(20, "BG1", "BG2", "BG3");
			Apart(10, "Land1", "Land2", "Land3");
			Run("wait 4");
		}
	}

	[Fact]
	public void PlayLoadsGamePlay () {
		Load("Home", "wait 0.1", "click play", "wait 0.02");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.NotNull(Ninja);
	}

	[Fact]
	public void RateAsksTheMenuBeforeOpeningTheStorePage () {
		Load("Home", "wait 0.1", "click Menurate");
		Saw("UniRate: rating page opened");
		var ask = (Delegate)typeof(UniRate).GetField("ShouldUniRateOpenRatePage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UniRate.Instance);
		Assert.Contains(ask.GetInvocationList(), d => d.Target is BGfollow);
	}

	[Fact]
	public void BackQuitsFromHome () {
		Load("Home", "wait 0.1", "back", "wait 0.1");
		Assert.True(Application.quit);
	}

	[Fact]
	public void NinjaRunsAndTheCameraFollows () {
		Load("GamePlay", "wait 1");
		var cam = Find("Main Camera").transform.position;
		Assert.Equal(3, Ninja.transform.position.x, 1);
		Assert.InRange(cam.x - Ninja.transform.position.x, 5.29f, 5.35f);
		Assert.Equal(new Vector2(0, -10), new Vector2(cam.y, cam.z));
		Assert.Equal(-0.03f, Find("background").renderer.material.mainTextureOffset.x, 3);
	}

	[Fact]
	public void ScoreAndPointsRiseWhileTheNinjaLives () {
		Load("GamePlay", "wait 3");
		Assert.InRange(Shown("Score"), 10, 11);
		Assert.Equal(5 * Shown("Score"), Shown("Points"));
		Fall();
		// The run's score is read just after death and again a second later, to show that scoring
		// stops once the ninja is gone.
		int score = Shown("RunScore");
		Run("wait 1");
		Assert.Equal(new[] { score, 5 * score }, new[] { Shown("RunScore"), Shown("RunPoints") });
	}

	[Fact]
	public void SpeedStepsOnlyAtTheirExactScoreAndResetEachGame () {
		// Values from an earlier game are set on purpose, to show that loading GamePlay resets
		// them to speed 3 and points 5.
		StaticController.speed = 8;
		StaticController.points = 999;
		Load("GamePlay", "wait 0.02");
		Assert.Equal(new[] { 3f, 5 }, new[] { StaticController.speed, StaticController.points });
		Run("wait 14");
		Assert.Equal(3, StaticController.speed);
		Run("wait 1.5");
		Assert.Equal(3.5f, StaticController.speed);
		// Putting the speed back to 3 just after the step and seeing it stay at 3 shows the step
		// happens at one exact score, not at every score above it.
		StaticController.speed = 3;
		Run("wait 0.5");
		Assert.Equal(3, StaticController.speed);
	}

	[Fact]
	public void BetterRunReplacesTheBestRecordsAndWorseKeepsThem () {
		Load("GamePlay", "wait 2");
		Fall();
		// A first run of 2 seconds scores 7 and 35 and is saved as the best in both the texts and
		// the prefs.
		Assert.Equal(new[] { 7, 35, 7, 35 }, new[] { Shown("BestScore"), Shown("BestPoints"), PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("point") });
		Run("click regame", "wait 0.5");
		Fall();
		// The shorter second run of 0.5 s scores 2 and 10, while the bests and the saved score
		// keep the first run's values.
		Assert.Equal(new[] { 2, 10, 7, 35, 7 }, new[] { Shown("RunScore"), Shown("RunPoints"), Shown("BestScore"), Shown("BestPoints"), PlayerPrefs.GetInt("score") });
	}

	[Fact]
	public void TapJumpsThenJumpsAgainInTheAirThenNoMoreUntilLanding () {
		Load("GamePlay", "wait 0.5", "tap", "wait 0.02");
		var animator = Ninja.GetComponent<tk2dSpriteAnimator>();
		// Physics runs before Update in each frame, so the velocity the tap sets in Update is read
		// here before gravity has touched it.
		Assert.Equal(new Vector2(0.5f, 10), Ninja.rigidbody2D.velocity);
		Assert.Equal("NinjaJump", animator.CurrentClip.name);
		Assert.Null(Find("runEffect") ?? Find("shadow"));
		Run("wait 0.3", "tap", "wait 0.02");
		Assert.Equal(new Vector2(0.5f, 8), Ninja.rigidbody2D.velocity);
		Run("wait 0.1", "tap", "wait 0.02");
		// A third jump would set y back to 8. Seven frames of gravity since the second jump take
		// about 1.14 off, leaving about 6.86, so a value under 7.5 shows the third tap was
		// ignored.
		Assert.True(Ninja.rigidbody2D.velocity.y < 7.5f);
		Assert.Equal(new[] { 1, 1 }, new[] { Said("Sound: jump"), Said("Sound: doubleJump") });
		// Three seconds is enough to land: the ninja is back at its resting height of -1.5 with
		// the run clip and effects restored.
		Run("wait 3");
		Assert.Equal("NinjaRun", animator.CurrentClip.name);
		Assert.NotNull(Find("runEffect") ?? Find("shadow"));
		Assert.Equal(-1.5f, Ninja.transform.position.y, 2);
	}

	[Fact]
	public void GoldAddsThirtyPoints () {
		Load("GamePlay", "wait 0.02");
		// Segment 1's four gold pieces start 0.5 ahead. In 0.2 s only the first is reached,
		// leaving 3 pieces and one gold effect, and points rise 30 above five per score.
		Put(1, 0.5f);
		Run("wait 0.2");
		Assert.Equal(new[] { 3, 1 }, new[] { Count("gold"), Count("goldEffect") });
		Assert.Equal(5 * Shown("Score") + 30, StaticController.points);
	}

	[Fact]
	public void ShurikenItemFiresThirtyStars () {
		Load("GamePlay", "wait 0.02");
		Put(2, 0.5f);
		Run("wait 0.1");
		Assert.Equal(0, Count("item1"));
		Saw("Sound: item", "Analytics: event Game / Phi tieu");
		Run("wait 1");
		Assert.InRange(Count("star"), 10, 20);
		Run("wait 2");
		Assert.Equal(30, Count("star"));
		// Only copies are active, so checking activeSelf skips the hidden star template.
		Assert.All(Engine.objects.Where(g => g.name == "star" && g.activeSelf), s => Assert.Equal(14, s.rigidbody2D.velocity.x, 3));
	}

	[Fact]
	public void MagnetPullsNearGoldForThreeSeconds () {
		Load("GamePlay", "wait 0.02");
		Put(3, 0.5f);
		Run("wait 0.1");
		Assert.Equal(0, Count("item2"));
		Assert.NotNull(Find("magnet"));
		Saw("Sound: item", "Analytics: event Game / An Nam Cham");
		Run("wait 0.4");
		// Gold at 3.5 and 4.5 ahead is gone within 0.5 s, sooner than the ninja's run of about 3
		// units per second would reach it.
		Assert.Equal(0, Count("gold"));
		Run("wait 2.6");
		Assert.Null(Find("magnet"));
	}

	[Fact]
	public void EnemiesOfType1And2KillTheNinjaAndOthersDoNothing () {
		Load("GamePlay", "wait 0.02");
		// The enemy is switched to type 3 in this copy only; touching it must leave the ninja
		// alive.
		Put(5, 0.5f).Find("Enemy").GetComponent<Enemy>().TypeOfEnemy = 3;
		Run("wait 0.5");
		Assert.NotNull(Ninja);
		Put(4, 0.9f);
		Run("wait 0.1");
		Assert.Null(Ninja);
		Assert.Equal(0, Count("enemyAttack"));
		Assert.Equal(2, Said("Sound: ninjadie"));
		// Load does not clear the log, so any later Said counts would include the first half of
		// this test.
		Load("GamePlay", "wait 0.02");
		var enemy = Put(5, 0.9f).Find("Enemy");
		Run("wait 0.1");
		Assert.Null(Ninja);
		// A type 2 enemy places the attack effect 0.4 to its left and plays its attack clip.
		Assert.Equal(enemy.position.x - 0.4f, Find("enemyAttack").transform.position.x, 3);
		Assert.Equal("Enemy2Attack", enemy.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
	}

	[Fact]
	public void EnemyAttackEffectRemovesItselfWhenItsClipEnds () {
		Load("GamePlay", "wait 0.02");
		Put(5, 0.9f);
		// The effect's clip lasts 0.5 s and plays automatically, so the effect is still there at
		// 0.3 s and gone by 0.7 s.
		Run("wait 0.3");
		Assert.NotNull(Find("enemyAttack"));
		Run("wait 0.4");
		Assert.Null(Find("enemyAttack"));
	}

	[Fact]
	public void StompRemovesTheEnemyAndBounces () {
		Load("GamePlay", "wait 0.02");
		// Raised to y 0.5 so the ninja comes down on the enemy from above instead of running into
		// it.
		Ninja.transform.position = new Vector3(Ninja.transform.position.x, 0.5f, 0);
		var enemy = Put(4, 0.9f).Find("Enemy");
		Run("wait 0.35");
		Assert.True(enemy == null && Ninja.rigidbody2D.velocity.y > 8);
		Saw("Sound: enemyDie");
		Assert.Equal(5 * Shown("Score") + 100, StaticController.points);
		// The debris, effect and explosion templates are hidden, so these counts are copies only.
		Assert.Equal(new[] { 4, 1, 1 }, new[] { Count("debris"), Count("effect"), Count("explosion") });
		Run("wait 0.3");
		Assert.Equal(new[] { 1, 0 }, new[] { Count("effect"), Count("explosion") });
		Run("wait 0.8");
		Assert.Equal(0, Count("effect"));
	}

	[Fact]
	public void FallingKillsTheNinjaAndShowsGameOver () {
		Load("GamePlay", "wait 1");
		var cam = Find("Main Camera").transform.position;
		Fall();
		Assert.Null(Ninja);
		// The rating prompt opens on this first death, and no interstitial is shown yet.
		Saw("Analytics: event Game / Chet", "Sound: ninjadie", "Sound: lose", "UniRate: rating prompt open");
		Assert.Equal(0, Said("AdMob: interstitial shown"));
		Assert.Equal(new[] { 4, 1 }, new[] { Count("debris"), Count("effect") });
		Assert.NotNull(Find("gameover") ?? Find("gameoverBackground"));
		Run("wait 1.1");
		Assert.Equal(0, Count("effect"));
		Assert.Equal(cam.x, Find("Main Camera").transform.position.x, 1);
	}

	[Fact]
	public void DeathAfterRatingShowsAds () {
		Load("GamePlay", "wait 0.5");
		Fall();
		// Answering yes stores rate = 1. The next death shows the interstitial and the top banner
		// and opens no new prompt, as the single UniRate line shows.
		Run("rate yes");
		Assert.Equal(1, PlayerPrefs.GetInt("rate"));
		Run("click regame", "wait 0.5");
		Fall();
		Saw("AdMob: interstitial shown", "AdMob: banner TopCenter");
		Assert.Equal(1, Said("UniRate"));
	}

	[Fact]
	public void DebrisFadesAndRemovesItself () {
		Load("GamePlay", "wait 0.5");
		Fall();
		Run("wait 0.5");
		// Half a second after death every sprite's alpha is about 0.5, and by 1.1 s all debris is
		// removed.
		Assert.All(FindObjectsOfType<tk2dSprite>(), s => Assert.InRange(s.color.a, 0.4f, 0.6f));
		Run("wait 0.6");
		Assert.Equal(0, Count("debris"));
	}

	[Fact]
	public void SpawnerAddsTheNextSegmentAndRemovesPassedOnes () {
		Load("GamePlay", "wait 0.02");
		Assert.Equal(new float[] { -3, 17 }, FindGameObjectsWithTag("spawnTrigger").Select(t => t.transform.position.x));
		// Moving the ninja to x 19.7, past the trigger at 17, leads within three frames to the
		// segment at -3 being gone and a new one starting at 37.
		Ninja.transform.position = new Vector3(19.7f, -1.5f, 0);
		Run("wait 0.05");
		Assert.Equal(new float[] { 17, 37 }, FindGameObjectsWithTag("spawnTrigger").Select(t => t.transform.position.x));
	}

	[Fact]
	public void PauseFreezesAndContinueResumes () {
		Load("GamePlay", "wait 1", "click stop", "wait 1");
		// With timeScale 0 every deltaTime is 0, so frames still run but nothing moves, and Shows
		// prints the same line.
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(Find("pause"));
		Saw("AdMob: banner BottomCenter");
		var frozen = Program.Shows();
		Run("wait 1");
		Assert.Equal(frozen, Program.Shows());
		Run("click Continue", "wait 0.5");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Find("pause"));
		Saw("AdMob: banner removed");
		Assert.NotEqual(frozen, Program.Shows());
		// The back key during play also pauses.
		Run("back", "wait 0.02");
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(Find("pause"));
	}

	[Fact]
	public void ReplayBackAndHomeLeaveTheGame () {
		// Both ways out of a paused or ended game restore timeScale to 1 and return to Home.
		Load("GamePlay", "wait 1", "click stop", "click home", "wait 0.02");
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Saw("AdMob: banner removed");
		Load("GamePlay", "wait 1");
		Fall();
		Run("click stop", "click regame", "wait 0.05");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Shown("Score"));
		Fall();
		Run("click stop", "click back", "wait 0.02");
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void NoThanksAndLaterShowAdsUntilGamePlayIsLeft () {
		foreach(var answer in new[] { "no", "later" }) {
			Load("GamePlay", "wait 0.5");
			Fall();
			Run("rate " + answer);
		}
		Load("GamePlay", "wait 0.5");
		Fall();
		// Each Load clears PlayerPrefs, so all three games here start with no stored rating; the
		// third is left through back before answering.
		Run("click back", "wait 0.05", "rate no");
		Assert.Equal(new[] { 2, 2 }, new[] { Said("AdMob: interstitial shown"), Said("AdMob: banner TopCenter") });
	}

	[Fact]
	public void EachSceneRequestsAnInterstitialAtStart () {
		Load("Home", "wait 0.02", "click play", "wait 0.05");
		// Home and GamePlay each request one interstitial when they start, which gives two.
		Assert.Equal(2, Said("AdMob: interstitial loaded"));
	}

	[Fact]
	public void OneAudioPlaysEachSoundOnItsOwnObjectForTheClipsLength () {
		Load("GamePlay", "wait 0.1", "tap", "wait 0.02");
		var first = Audio.Instance;
		// A second Audio is expected to remove itself, leaving the first as Instance; the jump
		// sound's own object lives for the clip's 0.5 s.
		var second = new GameObject("Audio").AddComponent<Audio>();
		Assert.NotNull(Find("Audio: jump"));
		Run("wait 0.6");
		Assert.Null(Find("Audio: jump"));
		Assert.True(second == null && Audio.Instance == first);
	}

	[Fact]
	public void RunEffectDrawsOnLayer2 () {
		Load("GamePlay", "wait 0.02");
		Assert.Equal("layer2 10", Find("runEffect").renderer.sortingLayerName + " " + Find("runEffect").renderer.sortingOrder);
	}

	[Fact]
	public void EnteringGamePlayLogsTheScreen () {
		Load("GamePlay", "wait 0.02");
		// The screen hit is recorded on the scene's analytics object as the game starts.
		Assert.Contains("screen GamePlay", FindObjectsOfType<GoogleAnalyticsV3>()[0].hits);
	}
}
