// Stand-in for Unity's runtime services: Time, Input, Application, PlayerPrefs (kept in PlayerPrefs.txt
// of the working directory), Resources (Resources/ beside the program), Camera, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static double now;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time => (float)now;
		internal static double timeAsDouble => now;
		/// <summary>
		/// Fixed and read-only here; in Unity it defaults to 0.02 but can be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Each call is one frame of exactly 1/60 s times timeScale, for example 10/60 ≈ 0.1667 s
		/// at timeScale 10; Unity measures the real frame time instead.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			deltaTime = timeScale / 60f;
			now += deltaTime;
		}
	}

	public static class Input
	{
		internal static HashSet<string> pressed = new HashSet<string>();
		public static bool multiTouchEnabled;
		public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
		/// <summary>For the host: the button is down during the next frame.</summary>
		public static void Press(string buttonName) { pressed.Add(buttonName); }
	}

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Gives only Japanese or English; Unity reports many more languages.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (System.IO.File.Exists(File))
						foreach (var line in System.IO.File.ReadAllLines(File))
						{
							var p = line.Split('\t');
							if (p.Length == 3)
								values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
									: p[1] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
						}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string")
				+ "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object o))
				return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			// A prefab file gives an empty GameObject named after the path, and its content is not
			// read, unlike Unity.
			o = file.EndsWith(".prefab") ? Engine.MakePrefab(new GameObject(path, true)) : new TextAsset(System.IO.File.ReadAllText(file)) { name = path };
			return loaded[path] = o;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 640, pixelHeight = 960;
		/// <summary>
		/// Takes the first active Camera; Unity picks the enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * pixelWidth / pixelHeight;
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x * 2 - 1) * halfWidth, p.y + (v.y * 2 - 1) * halfHeight, p.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pending;
		/// <summary>For the host: the code that builds the scene of that name.</summary>
		public static void Register(string name, Action builder) { builders[name] = builder; }
		public static void LoadScene(string name) { pending = name; }
	}
}
