// Stand-in for the Unity engine's player loop and scene loading: frames of 0.02 s scaled by
// Time.timeScale, messages sent by name to active behaviours, coroutines, delayed destroys, camera
// visibility and build-indexed scenes made by the builder that the example registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		class Routine { public MonoBehaviour owner; public IEnumerator steps; public double until; public int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object target, double at)> delayed = new List<(Object, double)>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		/// Builds the scene of a build index; the example registers it.
		public static Action<int> build;
		internal static int scene, pending, frame;
		internal static double time, loaded;
		internal static bool quit;

		/// A new run: no scene yet, time running, the display in its first mode and the saved settings read again.
		public static void Reset() {
			Unload();
			scene = frame = 0; pending = -1; time = loaded = 0; quit = false; Time.timeScale = 1;
			Screen.SetResolution(1280, 720, false); QualitySettings.vSyncCount = 0; QualitySettings.SetQualityLevel(0);
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0); Input.held.Clear(); Input.typed.Clear();
			PlayerPrefs.Load();
		}

		static void Unload() {
			foreach (var g in objects) g.destroyed = true;
			objects.Clear(); delayed.Clear(); routines.Clear(); Physics2D.touching.Clear();
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

		/// Takes an object and its children out of the scene; a prefab stays outside it and is never destroyed.
		internal static void Drop(GameObject g, bool destroy) {
			objects.Remove(g);
			g.destroyed |= destroy;
			foreach (var t in g.transform.children) Drop(t.gameObject, destroy);
		}

		public static GameObject Prefab(GameObject g) { Drop(g, false); return g; }

		internal static GameObject Clone(GameObject original, Transform parent) {
			var g = new GameObject(original.name) { tag = original.tag, active = original.active };
			g.transform.parent = parent;
			g.transform.localPosition = original.transform.localPosition;
			g.transform.localRotation = original.transform.localRotation;
			foreach (var c in original.comps) g.comps.Add(c.CopyTo(g));
			foreach (var t in original.transform.children) Clone(t.gameObject, g.transform);
			return g;
		}

		public static void Frame() {
			if (pending >= 0) {
				Unload();
				scene = pending; pending = -1; loaded = time;
				build(scene);
			}
			frame++;
			Time.deltaTime = 0.02f * Time.timeScale;
			time += Time.deltaTime;
			Input.down = Input.typed;
			Input.typed = new HashSet<KeyCode>();
			// what exists now; whatever is made during this frame starts on the next
			var live = Live().ToList();
			foreach (var b in Behaviours(live).Where(b => !b.started && b.enabled)) {
				b.started = true;
				Call(b, "Start");
			}
			Send(live, "Update");
			if (Time.timeScale > 0) {
				Send(live, "FixedUpdate");
				Physics2D.Step(live);
			}
			foreach (var r in routines.ToList())
				if (r.owner.Gone || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.frame < frame && r.until <= time && !Next(r)) routines.Remove(r);
			foreach (var d in delayed.Where(d => d.at <= time).ToList()) {
				delayed.Remove(d);
				Object.Destroy(d.target);
			}
			var camera = Camera.main;
			if (camera) foreach (var g in live.Where(g => !g.Gone)) {
				bool seen = camera.Sees(g.transform.position);
				if (g.visible && !seen) SendTo(g, "OnBecameInvisible");
				g.visible = seen;
			}
			Send(live, "OnGUI");
		}

		static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

		static void Send(List<GameObject> live, string message) {
			foreach (var b in Behaviours(live)) Call(b, message);
		}

		internal static void SendTo(GameObject g, string message, params object[] args) {
			foreach (var b in Behaviours(new[] { g })) Call(b, message, args);
		}

		/// As the engine does, a message reaches private methods too, and an error in one is logged
		/// without stopping the game.
		static void Call(MonoBehaviour b, string message, params object[] args) {
			if (b.Gone || !b.gameObject.activeInHierarchy || !b.enabled || !b.started) return;
			var key = (b.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
				messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(b, args); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			var r = new Routine { owner = owner, steps = steps };
			if (Next(r)) routines.Add(r);
		}

		/// Runs a coroutine to its next yield: WaitForSeconds counts scaled time, anything else waits a frame.
		static bool Next(Routine r) {
			if (!r.steps.MoveNext()) return false;
			r.until = r.steps.Current is WaitForSeconds w ? time + w.seconds : 0;
			r.frame = frame;
			return true;
		}
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.loaded);
	}

	public static class Application {
		public static void Quit() => Engine.quit = true;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		/// Loads on the next frame.
		public static void LoadSceneAsync(int buildIndex) => Engine.pending = buildIndex;
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
	}
}

// PlayerController names this namespace; nothing of it is called.
namespace UnityEngine.UI { }
