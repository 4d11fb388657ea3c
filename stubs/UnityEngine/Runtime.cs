// Stand-ins for the engine's clock, input, saved preferences, resources, log and scene requests.
// The host sets what they report through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub, unlike Unity, where scripts can set the fixed
		/// step.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get; set; } = 1;
	}

	public enum TouchPhase { Moved }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool mouseHeld, mouseWasHeld, mouseUp;

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>Only button 0 (the primary button or a touch) exists here.</summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	/// <summary>Kept in memory; a missing key reads as 0.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void SetInt(string key, int value) { values[key] = value; }

		public static int GetInt(string key) { return values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : 0; }

		public static void SetFloat(string key, float value) { values[key] = value; }

		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : 0; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		internal static Scene active;
		internal static string requested;

		public static Scene GetActiveScene() { return active; }

		/// <summary>Recorded for the host, which decides what to load.</summary>
		public static void LoadScene(string sceneName) { requested = sceneName; }
	}
}
