// Stand-in for PreviewLabs.PlayerPrefs, a preference store that keeps its values in memory and
// writes them to its own file only on Flush. The file is under Application.persistentDataPath,
// apart from the engine's PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PreviewLabsPlayerPrefs.json"); } }

		// Values are kept as text with a type mark ("s" string, "i" int), so a key reads back only
		// as the type it was set with.
		static Dictionary<string, string> Values
		{
			get
			{
				if (File != loadedFrom)
				{
					loadedFrom = File;
					values = System.IO.File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(loadedFrom))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Raw(string key, char kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
		}

		public static string GetString(string key) { return Raw(key, 's') ?? ""; }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static int GetInt(string key) { string v = Raw(key, 'i'); return v == null ? 0 : int.Parse(v); }

		public static void Flush() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values)); }
	}
}
