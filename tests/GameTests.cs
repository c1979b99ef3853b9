// The game played as a player plays it: the example's scenes, driven by typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance per test, so each test starts from the menu with no saved settings;
/// the engine itself is static and shared.
/// </summary>
public class GameTests : IDisposable {
	static readonly string prefs = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
	readonly StringWriter screen = new StringWriter();

	public GameTests() {
		File.Delete(prefs);
		Game.Start(screen);
	}

	public void Dispose() => File.Delete(prefs);

	/// Plays the commands and returns what the last one printed.
	string Do(params string[] commands) {
		string seen = "";
		foreach (var c in commands) {
			// Cleared before each command, so seen holds only what that command printed.
			screen.GetStringBuilder().Clear();
			Assert.True(Game.Command(c), c);
			seen = screen.ToString();
			Assert.DoesNotContain("unknown", seen);
		}
		return seen;
	}

	/// Points at a place in the world; the stage's camera looks at the origin.
	string Aim(float x, float y) => Do($"mouse {(x / (10f * Screen.width / Screen.height) + 0.5f) * Screen.width} {(y / 10 + 0.5f) * Screen.height}");

	static GameObject Ship => GameObject.Find("Player");
	static Transform Patrol => GameObject.Find("Patrol").transform;
	/// <summary>
	/// Object's bool conversion drops objects without a T and destroyed ones.
	/// </summary>
	static T[] All<T>() where T : Component => Engine.Live().Select(g => g.GetComponent<T>()).Where(c => c).ToArray();
	/// <summary>
	/// Clones keep the prefab's name, so Count(Laser) counts the laser shots in the scene.
	/// </summary>
	static int Count(string name) => Engine.Live().Count(g => g.name == name);
	static float Distance(Transform t) => Vector2.Distance(t.position, Ship.transform.position);

	/// Flies the ship far below the stage, out of the enemies' reach for a while.
	void Park() {
		// Pointer coordinates may lie off screen: at 720 pixels high, y = -80 becomes (-8 + 0.5) ×
		// 720 = -5400.
		Aim(0, -80);
		Do("hold 1", "wait 0.5", "release 1");
	}

	/// Shoots the patrol enemy once it holds near the ship.
	void ShootPatrol() {
		// The patrol moves, so its position is read only after the wait.
		Do("wait 6");
		Aim(Patrol.position.x, Patrol.position.y);
		Do("hold 0", "wait 1.5", "release 0");
	}

	[Fact]
	public void MenuPanels() {
		// The newline pins that no labels or widgets follow the panel on the first line.
		Assert.Contains("scene 0 | panels: LevelMenu\n", Do("click Play"));
		Assert.Contains("panels: SettingsMenu |", Do("click ShowMainMenu", "click ShowSettings"));
		Assert.Contains("scene 0 | panels: MainMenu\n", Do("click ShowMainMenu"));
	}

	[Fact]
	public void SettingsApplyAtOnceAndAgainOnTheNextRun() {
		Assert.Contains("Resolution - of 800x600 1280x720 1920x1080", Do("click ShowSettings"));
		Do("pick Resolution 800x600", "click Fullscreen", "click VSync", "pick Quality 3");
		Assert.Equal((800, 600, true, 1, 3), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.vSyncCount, QualitySettings.GetQualityLevel()));
		// A second Start stands for a new run: Reset restores 1280x720 windowed and vsync 0, yet
		// the saved choices are back once it returns.
		Game.Start(screen);
		Assert.Equal((800, 600, true, 1), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.vSyncCount));
	}

	[Fact]
	public void MissingOrMalformedSavedResolutionLeavesTheResolution() {
		foreach (var saved in new[] { "800", "800xwide" }) {
			PlayerPrefs.SetString("Resolution", saved);
			// Saved to the file so the next Start's Load reads it.
			PlayerPrefs.Save();
			Game.Start(screen);
			Assert.Equal((1280, 720), (Screen.width, Screen.height));
		}
	}

	[Fact]
	public void ExitEndsTheGame() => Assert.False(Game.Command("click Exit"));

	[Fact]
	public void SurvivalStartsStageOneAtScoreZero() {
		// Set just before the stage starts; the stage still shows a score of 0.
		PlayerPrefs.SetInt("Score", 700);
		var seen = Do("click PlaySurvival");
		Assert.Contains("scene 1 |", seen);
		Assert.Contains("Score: 0", seen);
	}

	[Fact]
	public void LevelButtonsLoadTheirStage() {
		for (int stage = 1; stage <= 10; stage++) {
			Game.Start(screen);
			Assert.Contains($"scene {stage} |", Do("click Play", $"click Level{stage}"));
		}
	}

	[Fact]
	public void ShipFacesThePointerAndFliesToItSlowing() {
		Do("click PlaySurvival");
		// The ship starts at the origin, so a pointer at (0, 4) lies straight up: heading 90.
		Assert.Contains("heading 90", Aim(0, 4));
		Do("hold 1", "wait 0.1");
		float first = Ship.transform.position.y;
		Do("wait 0.1");
		float second = Ship.transform.position.y - first;
		// Rising by less in the second 0.1 s than in the first shows it slowing, and less than 4
		// in all shows it has not reached the pointer.
		Assert.True(first > second && second > 0 && first + second < 4, $"{first} then {second}");
		Assert.Contains("heading 180", Aim(-4, Ship.transform.position.y));
	}

	[Fact]
	public void ShootingCostsEnergyRefillsAndWeaponsTakeTurns() {
		Do("click PlaySurvival");
		Aim(0, -4);
		var player = Ship.GetComponent<PlayerController>();
		// One second is 50 frames; four lasers leave energy 96, shown on the bar as 0.96.
		var seen = Do("hold 0", "wait 1");
		Assert.Equal(4, Count("Laser"));
		Assert.Equal((4, 96f), (player.AudioSource.plays, player.energyLevel));
		Assert.Contains("energy 0.96", seen);
		Do("key Q", "wait 0.3");
		Assert.Equal(1, Count("Plasma"));
		Do("key Q", "wait 0.3", "key Q", "wait 0.3");
		Assert.Equal((1, 5), (Count("Rocket"), Count("Laser")));
		Do("release 0", "wait 1");
		Assert.Equal(95f, player.energyLevel);
	}

	[Fact]
	public void NoShotWithoutEnergy() {
		Do("click PlaySurvival");
		Aim(0, -4);
		var player = Ship.GetComponent<PlayerController>();
		player.EnergyCost = 60;
		Do("hold 0", "wait 1");
		// Two shots and energy -20: the second takes it below zero, and no third follows.
		Assert.Equal((2, -20f), (player.AudioSource.plays, player.energyLevel));
	}

	[Fact]
	public void ShotHittingAnEnemyExplodesAndScoresAndAMissIsGoneAfterItsTime() {
		Do("click PlaySurvival");
		var patrol = Patrol.gameObject;
		ShootPatrol();
		// A destroyed object reads as false.
		Assert.False(patrol);
		Assert.Equal((1, 1), (Count("Explosion"), Count("Sparks")));
		Assert.Equal(Ship.GetComponent<AudioSource>().plays - 1, Count("Laser"));
		Assert.Contains("Score: 100", Do("wait 0.02"));
		Park();
		Do("wait 3.5");
		Assert.Equal(0, Count("Laser"));
	}

	[Fact]
	public void SpawnersSendEnemiesAtTheShip() {
		Do("click PlaySurvival", "wait 1.6");
		var enemies = All<EnemyAI>();
		Assert.Equal(2, enemies.Length);
		Assert.All(enemies, e => Assert.Equal(Ship.transform, e.Target));
		var before = enemies.Select(e => Distance(e.transform)).ToArray();
		Do("wait 1.5");
		Assert.Equal(4, All<EnemyAI>().Length);
		for (int i = 0; i < 2; i++) {
			var e = enemies[i].transform;
			// At speed 1.5 for 1.5 s an enemy going straight at the ship closes 2.25, inside the
			// range.
			Assert.InRange(before[i] - Distance(e), 2f, 2.3f);
			// The enemy's own right or left, by travel direction, turned into world space; a dot
			// product above 0.99 with the way to the ship puts it within about 8 degrees.
			var side = e.rotation * new Vector3(enemies[i].travelDirection == EnemyAI.TravelDiretion.Right ? 1 : -1, 0, 0);
			var toShip = (Ship.transform.position - e.position).normalized;
			Assert.True(side.x * toShip.x + side.y * toShip.y > 0.99f);
		}
		var spawner = All<SpawnEnemy>()[0];
		var stray = UnityEngine.Object.Instantiate(spawner.Enemy[0], spawner.transform.position, spawner.transform.rotation).GetComponent<EnemyAI>();
		Do("wait 0.02");
		Assert.Equal(Ship.transform, stray.Target);
	}

	[Fact]
	public void NoSpawnAtTheCap() {
		Do("click PlaySurvival");
		foreach (var spawner in All<SpawnEnemy>()) spawner.SpawnLimit = 1;
		Do("wait 6");
		// One enemy per spawner plus the patrol's hull, as the tag is on hulls.
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void PatrolTurnsDriftsClosesInHoldsBacksOffAndGoesBackToIdle() {
		Do("click PlaySurvival", "wait 0.5");
		Assert.InRange(Patrol.eulerAngles.z, 120, 177);
		Assert.Equal((12f, 12f), (Patrol.position.x, Patrol.position.y));
		Do("wait 1");
		Assert.InRange(Patrol.eulerAngles.z, 177, 180);
		Assert.True(Patrol.position.x < 12 && Math.Abs(Patrol.position.y - 12) < 0.1f);
		Do("wait 4.5");
		Assert.InRange(Distance(Patrol), 4.5f, 5);
		Do("wait 1");
		Assert.InRange(Distance(Patrol), 4.5f, 5);
		Aim(Patrol.position.x * 0.5f, Patrol.position.y * 0.5f);
		Do("hold 1", "wait 0.1", "release 1");
		float near = Distance(Patrol);
		Do("wait 0.1");
		// After the thrust toward the patrol the distance drops below 4.5, and five frames later
		// it grows.
		Assert.True(near < 4.5f && Distance(Patrol) > near);
		Park();
		Do("wait 2");
		var at = Patrol.position;
		Do("wait 0.5");
		Assert.InRange(Patrol.eulerAngles.z, 177, 183);
		Assert.True(Patrol.position.x < at.x - 1 && Math.Abs(Patrol.position.y - at.y) < 0.1f);
	}

	[Fact]
	public void CountdownMovesOnToTheNextStage() {
		Do("click PlaySurvival");
		Park();
		Assert.Contains("Time until next phase: 19 seconds", Do("wait 0.6"));
		var seen = "";
		// Steps a frame at a time, up to 1100 frames (22 s), until the cleared label shows; the
		// next stage loads one frame later.
		for (int frames = 0; !seen.Contains("STAGE CLEARED") && frames < 1100; frames++) seen = Do("wait 0.02");
		Assert.Contains("scene 1 |", seen);
		Assert.Contains("scene 2 |", Do("wait 0.02"));
	}

	[Fact]
	public void LastStageEndsInsteadOfLoading() {
		Do("click Play", "click Level10");
		Park();
		// 21 s outlasts the 20 s countdown; with no stage after 10, time is frozen instead.
		var seen = Do("wait 21");
		Assert.Contains("scene 10 |", seen);
		Assert.Contains("ALL STAGES CLEARED", seen);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void ScoreCarriesIntoTheNextStage() {
		Do("click PlaySurvival");
		ShootPatrol();
		Park();
		// ShootPatrol and Park already took about 8 s of the level, so 14 more pass the 20 s
		// countdown.
		var seen = Do("wait 14");
		Assert.Contains("scene 2 |", seen);
		Assert.Contains("Score: 100", seen);
	}

	[Fact]
	public void EscapePausesAndResumeRunsAgain() {
		// The typed Escape is down during the frame of the key command itself.
		var seen = Do("click PlaySurvival", "wait 1", "key Escape");
		Assert.Contains("panels: SecondaryMenu | labels: GAME IS PAUSED", seen);
		Assert.Equal(0, Time.timeScale);
		float time = Time.timeSinceLevelLoad;
		Do("wait 1");
		// With timeScale 0 each frame adds no time, so timeSinceLevelLoad stays put.
		Assert.Equal(time, Time.timeSinceLevelLoad);
		Assert.Contains("scene 1 | labels: SURVIVAL MODE", Do("click Resume"));
		Assert.True(Time.timeSinceLevelLoad > time);
	}

	[Fact]
	public void RestartAndQuitRunWithTimeRunning() {
		Do("click Play", "click Level3", "wait 2", "key Escape");
		Do("click RestartLevel");
		// 0.02 is one frame: the frame that rebuilds the scene sets the load time and then adds
		// one step at timeScale 1.
		Assert.Equal((1f, 0.02f), (Time.timeScale, Time.timeSinceLevelLoad));
		Assert.Contains("scene 3 |", Do("key Escape"));
		Assert.Contains("scene 0 | panels: MainMenu", Do("click QuitToMenu"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void EnemyTouchingTheShipDestroysItAndEndsTheStage() {
		Do("click PlaySurvival");
		ShootPatrol();
		for (int frames = 0; Ship && frames < 500; frames++) Do("wait 0.02");
		var enemies = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.Equal(1, Count("ShipExplosion"));
		// Enemies alive 2.4 s after the ship's end are gone 0.2 s later.
		Assert.Contains("Score: 0", Do("wait 2.4"));
		Assert.Contains(enemies, e => e);
		Do("wait 0.2");
		Assert.DoesNotContain(enemies, e => e);
		Assert.Contains("panels: SecondaryMenu", Do("wait 0.5"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void EnemiesLeavingTheViewAreDestroyed() {
		Do("click PlaySurvival");
		Aim(40, 0);
		Do("hold 1", "wait 18");
		var enemies = All<EnemyAI>();
		Assert.NotEmpty(enemies);
		Assert.All(enemies, e => Assert.True(e.transform.position.x < 10));
	}
}
