// Stand-in for the Unity engine's devices and settings: Input, Camera, Screen, QualitySettings,
// PlayerPrefs (kept in a file beside the program), Cursor and AudioSource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Only two keys exist here; Unity's KeyCode has many more.
	/// </summary>
	public enum KeyCode { Escape, Q }

	public static class Input {
		public static Vector3 mousePosition;
		internal static HashSet<int> held = new HashSet<int>();
		internal static HashSet<KeyCode> typed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetMouseButton(int button) => held.Contains(button);
		/// True during the frame after the key was typed.
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// No keyboard axes are played here.
		public static float GetAxis(string axis) => 0;
	}

	/// An orthographic camera, five units from its centre to the top of the view.
	public class Camera : Behaviour {
		const float size = 5;
		/// <summary>
		/// The first live camera of any tag, where Unity's Camera.main needs the MainCamera tag.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();
		static float HalfWidth => size * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * size, c.z + p.z);
		}

		internal bool Sees(Vector3 p) {
			var c = transform.position;
			return Math.Abs(p.x - c.x) <= HalfWidth && Math.Abs(p.y - c.y) <= size;
		}
	}

	public struct Resolution {
		public int width, height;
		public Resolution(int width, int height) { this.width = width; this.height = height; }
	}

	public static class Screen {
		/// <summary>
		/// A fixed list, where Unity reports the display's own modes.
		/// </summary>
		public static readonly Resolution[] resolutions = { new Resolution(800, 600), new Resolution(1280, 720), new Resolution(1920, 1080) };
		public static int width, height;
		public static bool fullScreen;
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings {
		public static int vSyncCount;
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class PlayerPrefs {
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> prefs = new Dictionary<string, string>();

		internal static void Load() => prefs = File.Exists(file)
			? File.ReadLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		public static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key, int defaultValue) => int.TryParse(GetString(key), out var i) ? i : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value.ToString();
	}

	public static class Cursor {
		public static bool visible;
	}

	public class AudioSource : Behaviour {
		internal int plays;
		/// <summary>
		/// Only counts calls; Unity's Play plays the clip.
		/// </summary>
		public void Play() => plays++;
	}
}
