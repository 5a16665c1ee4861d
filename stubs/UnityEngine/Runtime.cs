// Stand-in for the engine's runtime services (Time, Application, PlayerPrefs, Input, Debug), not
// the engine: preferences live in memory and the host sets the input for the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float time { get { return (float)Engine.now; } }

		public static float deltaTime { get { return (float)Engine.Step * timeScale; } }
	}

	public enum RuntimePlatform
	{
		WindowsPlayer,
		OSXPlayer,
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate = -1;

		/// <summary>The stand-in's own: set when a script asks to quit.</summary>
		public static bool quitRequested;

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		public static void Quit() { quitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }

		public static void DeleteAll() { ints.Clear(); }
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;

		public Touch(TouchPhase phase, Vector2 position) { this.phase = phase; this.position = position; }
	}

	public static class Input
	{
		static readonly HashSet<string> keys = new HashSet<string>();
		static bool click;
		static Touch[] touches_ = new Touch[0];

		public static bool GetKeyDown(string name) { return keys.Contains(name); }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key.ToString().ToLowerInvariant()); }

		public static bool GetMouseButtonDown(int button) { return button == 0 && click; }

		public static int touchCount { get { return touches_.Length; } }

		public static Touch[] touches { get { return touches_.ToArray(); } }

		/// <summary>The host presses a key, by the name the scripts read, for the next frame.</summary>
		public static void Press(string name) { keys.Add(name); }

		/// <summary>The host clicks the left button for the next frame.</summary>
		public static void Click() { click = true; }

		/// <summary>The host sets the touches of the next frame.</summary>
		public static void SetTouches(params Touch[] touches) { touches_ = touches; }

		internal static void Clear()
		{
			keys.Clear();
			click = false;
			touches_ = new Touch[0];
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
