// Stand-in for Unity's static services: Time, Input, Screen, Application, QualitySettings, SystemInfo, Shader, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return Engine.inFixedStep ? Engine.fixedTime : Engine.gameTime; } }
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : Engine.FRAME_TIME * timeScale; } }
		public static float fixedTime { get { return Engine.fixedTime; } }
		public static float timeSinceLevelLoad { get { return Engine.gameTime - Engine.levelLoadTime; } }
	}

	public enum KeyCode
	{
		None,
		Backspace,
		Return,
		Escape,
		KeypadEnter,
		C,
		R
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return Engine.keysHeld.Contains(key);
		}

		public static bool GetButton(string buttonName)
		{
			return GetAxis(buttonName) != 0;
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return Engine.axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen = true;
		public static bool showCursor = true;

		public static Resolution[] resolutions
		{
			get
			{
				// A fixed list, where Unity reports the modes the display supports.
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1920, 1080 } };
				Resolution[] list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
					list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Takes effect at once, where Unity switches resolution when the current frame ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		LinuxPlayer
	}

	public static class Application
	{
		public static bool isEditor = false;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isLoadingLevel;
		public static int loadedLevel;

		public static void LoadLevel(string name)
		{
			Engine.requestLoad(Engine.sceneIndex(name));
		}

		public static void LoadLevel(int index)
		{
			Engine.requestLoad(index);
		}

		// No browser is run: the address is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public enum QualityLevel
	{
		Fastest,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;

		public static void IncreaseLevel()
		{
			if (currentLevel < QualityLevel.Fantastic)
				currentLevel++;
		}

		public static void DecreaseLevel()
		{
			if (currentLevel > QualityLevel.Fastest)
				currentLevel--;
		}
	}

	// The graphics card the game sees; settable so a slow card can be tried.
	public static class SystemInfo
	{
		public static string graphicsDeviceName = "Stand-in Graphics";
		public static string graphicsDeviceVendor = "Stand-in";
		public static string graphicsDeviceVersion = "OpenGL 2.0";
		public static int graphicsMemorySize = 256;
	}

	public class Shader : Object
	{
		public bool isSupported = true;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	// Kept in a text file, one "key<TAB>type<TAB>value" line each; the file is PLAYERPREFS_FILE, or playerprefs.txt in the working folder.
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		private static Dictionary<string, object> values;
		private static string loadedPath;

		private static Dictionary<string, object> prefs()
		{
			if (values != null && loadedPath == path)
				return values;
			values = new Dictionary<string, object>();
			loadedPath = path;
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string value = Uri.UnescapeDataString(parts[2]);
					if (parts[1] == "int")
						values[parts[0]] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[1] == "float")
						values[parts[0]] = float.Parse(value, CultureInfo.InvariantCulture);
					else
						values[parts[0]] = value;
				}
			return values;
		}

		private static void set(string key, object value)
		{
			prefs()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(pair.Key + "\t" + type + "\t" + Uri.EscapeDataString(text));
			}
			// Each set rewrites the whole file, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllLines(path, lines);
		}

		private static T get<T>(string key, T defaultValue)
		{
			object value;
			return prefs().TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key) { return get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
		public static float GetFloat(string key) { return get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
		public static string GetString(string key) { return get(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value); }
	}
}
