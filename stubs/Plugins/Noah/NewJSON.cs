// Stand-in for NewJSON, the JSON reader shipped with the Noah ad SDK. Parsing is handed on to
// System.Text.Json: objects become Hashtable, arrays ArrayList, numbers double, strings, bools
// and null as they are. The handler reads numbers through ToString and int.Parse, and a whole
// double prints without a fraction ("1").
using System.Collections;
using System.Text.Json;

namespace NoahUnity
{
	public static class NewJSON
	{
		/// <summary>Null for null or text that is not JSON.</summary>
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return ToValue(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToValue(p.Value);
					return table;
				case JsonValueKind.Array:
					var list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToValue(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
