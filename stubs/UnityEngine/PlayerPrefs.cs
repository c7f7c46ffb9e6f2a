// Stand-in for the Unity engine: PlayerPrefs, kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (file != loadedFrom)
				{
					loadedFrom = file;
					values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Writes the whole file on every change, where Unity keeps changes in memory until
			// Save or application quit.
			Save();
		}

		public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values)); }
		public static void Flush() { Save(); }

		public static void SetString(string key, string value) { Set(key, "s" + value); }
		public static void SetInt(string key, int value) { Set(key, "i" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }

		static string Raw(string key, char kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Raw(key, 's') ?? defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Raw(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Raw(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
