// Stand-in for the Unity engine's runtime services (UnityEngine.Time, Screen, Input, Debug, Application,
// PlayerPrefs, Resources and their enums): a fixed frame time, input that the host sets, the log on the
// console, prefs kept in a file under persistentDataPath, and Resources.Load from the Resources folder
// beside the program or from objects the host registered under a path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum KeyCode { Escape = 27, Home = 278, Menu = 319 }
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum SpriteAlignment { TopRight = 3 }
	public enum FontStyle { Normal }

	public static class Time
	{
		public const float FRAME = 1f / 60f;
		public static float timeScale = 1f;
		public static float deltaTime { get { return FRAME * timeScale; } }
		public static float time { get; private set; }
		internal static void Reset() { timeScale = 1f; time = 0f; }
		internal static void Advance() { time += deltaTime; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain fields here, 480 by 800 unless set, while Unity's Screen.width and
		/// height are read-only and give the real display size.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool held, down, up;
		static Vector3 mouse;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool multiTouchEnabled;
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever held here, while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		// The host's side: button 0 pressed or released at a screen point, a key pressed for one frame.
		public static void SetMouse(bool press, Vector2 position)
		{
			mouse = position;
			if (press && !held) down = true;
			if (!press && held) up = true;
			held = press;
		}
		public static void PressKey(KeyCode key) { keys.Add(key); }
		internal static void EndFrame() { down = up = false; keys.Clear(); }
		internal static void Reset() { held = down = up = false; keys.Clear(); mouse = Vector3.zero; multiTouchEnabled = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace); }
	}

	public static class Application
	{
		/// <summary>
		/// The platform here is fixed at Android unless set, while Unity reports the platform the
		/// player runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "stones");
		public static string identifier = "com.example.stones";
		public static readonly List<string> openedURLs = new List<string>();
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Portuguese and Italian fall back to English here, though Unity reports them.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ja": return SystemLanguage.Japanese;
					case "es": return SystemLanguage.Spanish;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "id": return SystemLanguage.Indonesian;
					case "ko": return SystemLanguage.Korean;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.English;
				}
			}
		}
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}
		public static void Quit()
		{
			PlayerPrefs.Save();
			Loop.quit = true;
			Console.WriteLine("Application.Quit");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// Each line is a key and a value, both escaped; an int is kept as "i:<n>" and a string as "s:<text>".
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == FilePath) return prefs;
				prefs = new Dictionary<string, string>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) prefs[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				}
				return prefs;
			}
		}

		public static void Reload() { prefs = null; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetString(string key, string value) { Prefs[key] = "s:" + value; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Prefs) sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Font : Object
	{
		public readonly HashSet<char> characters = new HashSet<char>();
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
			foreach (char c in characters) this.characters.Add(c);
		}
	}

	public class GUISkin : Object { }

	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Reset() { registered.Clear(); loaded.Clear(); }

		// The host's side: an object (a prefab, a material) that Unity would load from the project's assets.
		public static void Register(string path, Object obj)
		{
			registered[path] = obj;
			if (obj is GameObject) Loop.MakeAsset((GameObject)obj);
		}

		public static Object Load(string path)
		{
			Object obj;
			if (loaded.TryGetValue(path, out obj) && obj) return obj;
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			string file = null;
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) file = f;
			}
			if (file == null) return registered.TryGetValue(path, out obj) ? obj : null;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					Texture2D tex = new Texture2D(1, 1);
					tex.LoadImage(File.ReadAllBytes(file));
					obj = tex;
					break;
				case ".wav":
					obj = AudioClip.FromWav(File.ReadAllBytes(file));
					break;
				case ".y4m":
					obj = Video.VideoClip.FromY4M(File.ReadAllBytes(file));
					break;
				default:
					obj = new TextAsset(File.ReadAllText(file));
					break;
			}
			obj.name = Path.GetFileName(path);
			loaded[path] = obj;
			return obj;
		}

		public static void UnloadUnusedAssets() { }
	}
}
