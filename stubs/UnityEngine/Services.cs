// Stand-in for the Unity engine's services (UnityEngine): time, input that the host sets for one
// frame, PlayerPrefs kept in a file, Resources read from Assets/Resources, application, screen,
// social user and the debug log.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime { get { return Loop.DeltaTime; } }
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static string keyUp;
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetMouseButtonDown(int button) { return touchCount > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return touchCount > 0 && touches[0].phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return touchCount > 0 && touches[0].phase == TouchPhase.Ended; }
		public static bool GetKeyUp(string key) { return keyUp == key; }

		/// <summary>Host side: one touch for the next frame; the mouse follows it.</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			touches = new[] { new Touch { phase = phase, position = position } };
			mousePosition = position;
		}

		public static void SetKeyUp(string key) { keyUp = key; }

		public static void Clear()
		{
			touches = new Touch[0];
			keyUp = null;
		}
	}

	/// <summary>Values are written through to a JSON file, so they last from one start to the next.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.json";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) ? Convert.ToInt32(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(Values)); }
	}

	public static class Resources
	{
		const string root = "Assets/Resources";
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>Host side: a prefab kept out of the scene until it is instantiated.</summary>
		public static void Register(string path, GameObject prefab)
		{
			prefab.isAsset = true;
			prefabs[path] = prefab;
		}

		/// <summary>A registered prefab, else the text file at the path, else a silent placeholder clip.</summary>
		public static Object Load(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab)) return prefab;
			string file = Path.Combine(root, path + ".txt");
			if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
			return new AudioClip { name = path };
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static bool fullScreen;
	}

	public enum SystemLanguage { English, Korean }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Host side: the scenes by name, each building its objects.</summary>
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;

		public static void LoadLevelAsync(string name) { Loop.pendingLevel = name; }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
	}

	public class LocalUser
	{
		public bool authenticated;
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}
}
