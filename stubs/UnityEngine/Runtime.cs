// Stand-in for the Unity engine's runtime services: the application and its levels, stored settings, the
// screen, time, input, logging, resources and the immediate-mode GUI (which records what it would draw).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath = Path.Combine (Path.GetTempPath (), "PersistentData");
		/// <summary>Quit and OpenURL are recorded here for the host to read.</summary>
		public static bool quitRequested;
		public static readonly List<string> openedUrls = new List<string> ();

		/// <summary>There are no scene files: the new level starts empty but for the kept objects.</summary>
		public static void LoadLevel (string name)
		{
			Host.Unload ();
			loadedLevelName = name;
		}

		public static void Quit ()
		{
			quitRequested = true;
		}

		public static void OpenURL (string url)
		{
			openedUrls.Add (url);
		}

		/// <summary>Nothing is rendered, so the picture is a blank image.</summary>
		public static void CaptureScreenshot (string filename)
		{
			File.WriteAllBytes (filename, Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC"));
		}
	}

	/// <summary>Settings kept in a file in persistentDataPath, read on first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static string File {
			get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string> ();
					if (System.IO.File.Exists (File))
						foreach (string line in System.IO.File.ReadAllLines (File))
							values[line.Substring (0, line.IndexOf ('\t'))] = line.Substring (line.IndexOf ('\t') + 1);
				}
				return values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		public static void SetString (string key, string value) { Values[key] = value; }
		public static void SetInt (string key, int value) { Values[key] = value.ToString (CultureInfo.InvariantCulture); }

		public static string GetString (string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static int GetInt (string key, int defaultValue)
		{
			return int.Parse (GetString (key, defaultValue.ToString (CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}

		public static void Save ()
		{
			Directory.CreateDirectory (Application.persistentDataPath);
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> pair in Values)
				lines.Add (pair.Key + "\t" + pair.Value);
			System.IO.File.WriteAllLines (File, lines);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public enum KeyCode
	{
		Escape
	}

	/// <summary>What the host sets here lasts one frame.</summary>
	public static class Input
	{
		public static int touchCount;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int> ();

		public static bool GetKeyDown (KeyCode key)
		{
			return keysDown.Contains (key);
		}

		public static bool GetMouseButtonDown (int button)
		{
			return mouseButtonsDown.Contains (button);
		}
	}

	public static class Debug
	{
		public static readonly List<string> errors = new List<string> ();

		public static void LogError (object message)
		{
			errors.Add (message.ToString ());
			Console.Error.WriteLine (message);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Reads the files shipped in a Resources folder beside the program.</summary>
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			if (typeof (T) != typeof (TextAsset) || !System.IO.File.Exists (file))
				return null;
			return (T)(Object)new TextAsset { name = path, text = System.IO.File.ReadAllText (file) };
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum TextClipping
	{
		Overflow,
		Clip
	}

	public class GUIContent
	{
		public string text = "";
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextClipping clipping;
		public bool wordWrap;
		public bool richText;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState ();

		/// <summary>An estimate: a character is half the font size wide and a line 1.2 times as high. A size
		/// of 0 or less is the font's own, 16.</summary>
		public float CalcHeight (GUIContent content, float width)
		{
			int size = fontSize > 0 ? fontSize : 16;
			int perLine = Math.Max (1, (int)(width / (size * 0.5f)));
			int lines = Math.Max (1, (content.text.Length + perLine - 1) / perLine);
			return lines * size * 1.2f;
		}
	}

	/// <summary>Draws nothing: each frame's labels and textures are kept in drawn.</summary>
	public static class GUI
	{
		public class Drawing
		{
			public Rect position;
			public string text;
			public GUIStyle style;
			public Color color;
		}

		public static Color color = Color.white;
		public static readonly List<Drawing> drawn = new List<Drawing> ();

		public static void Label (Rect position, string text, GUIStyle style)
		{
			drawn.Add (new Drawing { position = position, text = text, style = style, color = color });
		}

		public static void DrawTexture (Rect position, Texture image)
		{
			drawn.Add (new Drawing { position = position, color = color });
		}
	}
}
