// The engine's part of the game, as the Unity editor and player would do it: builds the menu (build
// index 0) and the ten stages (1 to 10) from the scripts of src/, wired as in the inspector, runs
// frames, takes a player's input as typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start registers the scene builder and shows the menu, Command turns a typed line into input and
/// frames, and Show prints two lines of what is live.
/// </summary>
public static class Game {
	static TextWriter screen = Console.Out;
	/// <summary>
	/// Cleared by the builder before each scene; Show names only the active ones.
	/// </summary>
	static readonly List<GameObject> panels = new List<GameObject>();

	public static void Main() {
		Start(Console.Out);
		for (string line; (line = Console.ReadLine()) != null && Command(line);) { }
	}

	/// Starts the game at the menu, with the settings saved by earlier runs.
	public static void Start(TextWriter output) {
		screen = output;
		Engine.Reset();
		// Index 0 builds the menu and every other index a stage, so all ten stages share one
		// layout.
		Engine.build = index => { panels.Clear(); if (index == 0) Menu(); else Stage(); };
		// LoadSceneAsync only records a pending index; this Frame loads, builds and starts the
		// menu before Show runs.
		SceneManager.LoadSceneAsync(0);
		Engine.Frame();
		Show();
	}

	/// Plays one typed command, then prints the screen; false once the game has quit.
	public static bool Command(string line) {
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x = 0, y = 0;
		switch (w.FirstOrDefault()) {
			case "wait" when w.Length == 2 && float.TryParse(w[1], out x) && x >= 0:
				// Each frame is 0.02 s, so wait 1 runs 50 frames and wait 0.005 still runs one;
				// frames run even while time is frozen, with no game time passing.
				for (int n = Math.Max(1, (int)Math.Round(x / 0.02f)); n-- > 0 && !Engine.quit;) Engine.Frame();
				break;
			case "mouse" when w.Length == 3 && float.TryParse(w[1], out x) && float.TryParse(w[2], out y):
				Input.mousePosition = new Vector3(x, y, 0);
				Engine.Frame();
				break;
			case "hold" or "release" when w.Length == 2 && w[1] is "0" or "1":
				if (w[0] == "hold") Input.held.Add(w[1][0] - '0'); else Input.held.Remove(w[1][0] - '0');
				Engine.Frame();
				break;
			// IsDefined rejects numbers like 7 that TryParse accepts, though 0 and 1 pass as
			// Escape and Q; the Frame below moves the key into Input.down for that frame only.
			case "key" when w.Length == 2 && Enum.TryParse(w[1], out KeyCode key) && Enum.IsDefined(key):
				Input.typed.Add(key);
				Engine.Frame();
				break;
			// Each guard does the click or pick itself, before the frame; a false guard falls to
			// the default case.
			case "click" when w.Length == 2 && Click(w[1]):
			case "pick" when w.Length == 3 && Pick(w[1], w[2]):
				Engine.Frame();
				break;
			default:
				screen.WriteLine("unknown or wrong command: " + line);
				// No frame runs and nothing is printed but this line.
				return true;
		}
		Show();
		return !Engine.quit;
	}

	/// <summary>
	/// FirstOrDefault(c =&gt; c) uses Object's bool conversion, skipping objects without a T and
	/// destroyed components; null when none is left.
	/// </summary>
	static T Widget<T>(string name) where T : Component =>
		Engine.Live().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);

	/// Flips the checkbox of that name, or calls the button handler of that name on an active behaviour.
	static bool Click(string name) {
		if (Widget<UIToggle>(name) is UIToggle toggle) {
			toggle.value = !toggle.value;
			return true;
		}
		// DeclaredOnly keeps inherited methods such as GetType out of reach, and Type.EmptyTypes
		// admits only parameterless handlers; the first enabled behaviour declaring one wins.
		var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		var button = Engine.Live().SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => b.enabled)
			.Select(b => (b, handler: b.GetType().GetMethod(name, flags, Type.EmptyTypes))).FirstOrDefault(p => p.handler != null);
		button.handler?.Invoke(button.b, null);
		return button.handler != null;
	}

	/// Picks an item of the popup of that name, which calls its handler.
	static bool Pick(string name, string item) {
		var popup = Widget<UIPopupList>(name);
		// The popup's setter calls its handler even if the item was already chosen.
		if (popup == null || !popup.items.Contains(item)) return false;
		popup.value = item;
		return true;
	}

	static void Show() {
		var shown = Engine.Live().SelectMany(g => g.comps).OfType<Behaviour>().Where(c => c.enabled).ToList();
		string All<T>(Func<T, string> text) => string.Join(", ", shown.OfType<T>().Select(text).Where(s => s != ""));
		var ship = GameObject.Find("Player");
		// Headings with nothing after them and empty parts are dropped, so the menu at start
		// prints just scene 0 | panels: MainMenu; a popup with no value shows a dash.
		screen.WriteLine(string.Join(" | ", new[] {
			"scene " + SceneManager.GetActiveScene().buildIndex,
			"panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)),
			"labels: " + All<UILabel>(l => l.text),
			All<UIToggle>(t => t.gameObject.name + (t.value ? " on" : " off")),
			All<UIPopupList>(p => $"{p.gameObject.name} {p.value ?? "-"} of {string.Join(" ", p.items)}") }.Where(s => !s.EndsWith(": ") && s != "")));
		// Ship and energy parts are empty outside a stage; enemies are counted only while a camera
		// exists.
		screen.WriteLine(string.Join(" | ", new[] {
			All<UIProgressBar>(b => $"energy {b.value:0.00}"),
			ship ? $"ship ({ship.transform.position.x:0.00}, {ship.transform.position.y:0.00}) heading {ship.transform.eulerAngles.z:0}" : "",
			Camera.main ? "enemies " + GameObject.FindGameObjectsWithTag("Enemy").Length : "",
			$"screen {Screen.width}x{Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}, vsync {QualitySettings.vSyncCount}, quality {QualitySettings.GetQualityLevel()}"
				+ (Time.timeScale == 0 ? ", frozen" : "") }.Where(s => s != "")));
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are offsets from it.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static GameObject Panel(string name, bool active) {
		var panel = Obj(name);
		panel.SetActive(active);
		panels.Add(panel);
		return panel;
	}

	/// <summary>
	/// Labels sit outside every panel, so only their enabled flag hides them from Show.
	/// </summary>
	static UILabel Label(string name, string text, bool enabled = true) {
		var label = Obj(name).AddComponent<UILabel>();
		label.text = text;
		label.enabled = enabled;
		return label;
	}

	static void Circle(GameObject g, float radius) => g.AddComponent<CircleCollider2D>().radius = radius;

	static void Menu() {
		// The checkboxes and popups sit under SettingsMenu, so Click and Pick reach them only
		// while that panel is active.
		var menu = Obj("UI Root").AddComponent<MenuScript>();
		menu.MainMenu = Panel("MainMenu", true);
		menu.SettingsMenu = Panel("SettingsMenu", false);
		menu.LevelMenu = Panel("LevelMenu", false);
		menu.LevelMenu.AddComponent<LevelSelection>();
		var settings = menu.SettingsMenu.transform;
		menu.FullScreenCheckbox = Obj("Fullscreen", settings).AddComponent<UIToggle>();
		menu.FullScreenCheckbox.onChange = menu.SetFullscreen;
		menu.VsyncCheckbox = Obj("VSync", settings).AddComponent<UIToggle>();
		menu.VsyncCheckbox.onChange = menu.SetVsync;
		menu.ResolutionPopup = Obj("Resolution", settings).AddComponent<UIPopupList>();
		menu.ResolutionPopup.onChange = menu.SetResolution;
		menu.QualityPopup = Obj("Quality", settings).AddComponent<UIPopupList>();
		for (int level = 0; level <= 5; level++) menu.QualityPopup.AddItem(level.ToString());
		menu.QualityPopup.onChange = menu.SetQuality;
	}

	/// Every stage is laid out alike: the ship in the middle, spawners off the left edge, one patrol
	/// enemy up to the right.
	static void Stage() {
		var camera = Obj("Main Camera");
		// The camera sees 5 units up and down and 5 × width / height to each side, about 8.9 at
		// 1280x720.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		var paused = Label("PausedLabel", "SURVIVAL MODE");
		var secondary = Panel("SecondaryMenu", false);
		var secondaryMenu = secondary.AddComponent<SecondaryMenu>();
		secondaryMenu.SecMenu = secondary;
		secondaryMenu.PausedLabel = paused;
		camera.AddComponent<CameraEnd>().SecondaryMenu = secondary;
		var ingameMenu = Obj("IngameMenu").AddComponent<IngameMenu>();
		ingameMenu.SecMenu = secondary;
		ingameMenu.PausedLabel = paused;

		var timer = Obj("Timer").AddComponent<IngameTimer>();
		timer.TimeInSeconds = 20;
		timer.TimerLabel = Label("TimerLabel", "");
		timer.StageLabel = Label("StageLabel", "STAGE CLEARED", false);
		timer.EndLabel = Label("EndLabel", "ALL STAGES CLEARED", false);
		Obj("Score").AddComponent<ScoreController>().ScoreLabel = Label("ScoreLabel", "");

		var ship = Obj("Player", tag: "Player");
		var player = ship.AddComponent<PlayerController>();
		ship.AddComponent<Rigidbody2D>();
		Circle(ship, 0.5f);
		player.AudioSource = ship.AddComponent<AudioSource>();
		player.EnergyBar = Obj("EnergyBar").AddComponent<UIProgressBar>();
		player.WeaponPosition = Obj("WeaponPosition", ship.transform, 1.2f).transform;
		// Prefab takes each template out of the scene, so it gets no frames and is not shown until
		// Instantiate clones it in.
		player.DestroyEffect = Engine.Prefab(Obj("ShipExplosion"));
		var explosion = Engine.Prefab(Obj("Explosion"));
		var sparks = Engine.Prefab(Obj("Sparks"));
		player.WeaponPrefab = new[] { ("Laser", 10f), ("Plasma", 15f), ("Rocket", 6f) }.Select(weapon => {
			var shot = Obj(weapon.Item1);
			Circle(shot, 0.2f);
			var projectile = shot.AddComponent<Projectile>();
			projectile.Speed = weapon.Item2;
			projectile.Explosion = explosion;
			projectile.AdditionalExplosion = sparks;
			return Engine.Prefab(shot);
		}).ToArray();

		// The Enemy tag goes on the Hull child, so tag counts find hulls, not enemy roots.
		var enemies = new[] { EnemyAI.TravelDiretion.Right, EnemyAI.TravelDiretion.Left }.Select(direction => {
			var enemy = Obj("Enemy");
			var ai = enemy.AddComponent<EnemyAI>();
			ai.Speed = 1.5f;
			ai.travelDirection = direction;
			var hull = Obj("Hull", enemy.transform, tag: "Enemy");
			Circle(hull, 0.5f);
			hull.AddComponent<OffscreenDestroy>();
			return Engine.Prefab(enemy);
		}).ToArray();
		// At x = -12 both spawners sit beyond the left edge of the view.
		foreach (var y in new[] { 3f, -3f }) Obj("Spawner", null, -12, y).AddComponent<SpawnEnemy>().Enemy = enemies;

		var patrol = Obj("Patrol", null, 12, 12);
		patrol.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		var guard = patrol.AddComponent<EnemyController>();
		guard.StopDistance = 5;
		guard.MovingSpeed = 3;
		guard.RotatingSpeed = 3;
		// As a trigger the patrol gets OnTriggerStay2D and OnTriggerExit2D rather than
		// OnCollisionEnter2D; its hull stays solid.
		patrol.GetComponent<CircleCollider2D>().isTrigger = true;
		Circle(Obj("Hull", patrol.transform, tag: "Enemy"), 0.5f);
	}
}
