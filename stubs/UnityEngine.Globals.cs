// Stand-in for Unity's Time, Input, Random, Debug and PlayerPrefs: the host advances time and holds keys
// (Engine.Frame), Debug writes to the console, and PlayerPrefs keeps its keys in a file in the working folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Space, Escape, Z, X, C, A, D, W, S, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>Goes on while timeScale is 0.</summary>
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = realtimeSinceStartup = 0f;
		}
	}

	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_last = s_held;

		/// <summary>The keys held this frame; the ones held the frame before are kept to tell which went down.</summary>
		internal static void Hold(params KeyCode[] keys)
		{
			s_last = s_held;
			s_held = new HashSet<KeyCode>(keys);
		}

		public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_last.Contains(key); }

		/// <summary>"Horizontal" from the left/right arrows and A/D, "Vertical" from up/down and W/S: -1, 0 or 1.</summary>
		public static float GetAxisRaw(string axisName)
		{
			if (axisName == "Horizontal")
				return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
		}

		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		static float Axis(KeyCode arrow, KeyCode letter) { return s_held.Contains(arrow) || s_held.Contains(letter) ? 1f : 0f; }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random(0);

		public static void InitState(int seed) { s_random = new System.Random(seed); }

		/// <summary>The max is excluded.</summary>
		public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogError(object message) { System.Console.Error.WriteLine(message); }
	}

	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> s_prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_prefs == null)
					s_prefs = File.Exists(FileName) ? File.ReadLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return s_prefs;
			}
		}

		public static int GetInt(string key, int defaultValue) { return Prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		static void Save() { File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "\t" + p.Value)); }
	}
}
