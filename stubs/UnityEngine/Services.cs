// Stand-in for the Unity engine: the static services (Time, PlayerPrefs, Application, Screen,
// Input, quality and render settings, Resources). Screen and Application stand for the device
// and are settable, so a host or a test can be a phone or a tablet.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Kept for the whole process.
	/// </summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) { Engine.pendingScene = index; }
		public static void LoadLevel(string name) { Engine.pendingScene = Engine.SceneIndex(name); }
	}

	public static class QualitySettings {
		internal static int level;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class RenderSettings {
		public static bool fog;
		public static float fogStartDistance, fogEndDistance, fogDensity;
	}

	public static class Screen {
		public static int width = 1280, height = 720;
		public static float dpi = 160;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class Input {
		internal static List<Touch> touches = new List<Touch>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Resources {
		/// <summary>
		/// There is no art here: a blank texture named after the path.
		/// </summary>
		public static Object Load(string path) { return new Texture2D { name = path }; }
	}
}
