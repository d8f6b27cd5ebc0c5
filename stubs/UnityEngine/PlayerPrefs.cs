// Stand-in for Unity's PlayerPrefs: kept in memory and, when env var UNITY_PREFS_DIR names a folder, in a file there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					Reload();
				}
				return s_Values;
			}
		}

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "PlayerPrefs.txt");
			}
		}

		public static void Reload()
		{
			s_Values = new Dictionary<string, object>();
			string path = FilePath;
			if (path == null || !File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] f = line.Split(' ');
				if (f.Length != 3)
				{
					continue;
				}
				string key = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
				s_Values[key] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		public static void Save()
		{
			string path = FilePath;
			if (path == null)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in Values)
			{
				string t = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append(' ').Append(Uri.EscapeDataString(e.Key)).Append(' ').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each Set writes the file at once here; Unity keeps changes in memory until Save or
			// quitting.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			// A removed key is written to the file at once here, unlike Unity, which waits for
			// Save.
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
