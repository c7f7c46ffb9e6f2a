// Stand-in for MiniJSON (Json.Serialize / Json.Deserialize). Parsing and writing are handed on to
// System.Text.Json; values keep MiniJSON's types: objects Dictionary<string, object>, arrays
// List<object>, integers long, other numbers double, string, bool, null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Null for null or text that is not JSON, as the callers expect.</summary>
		public static object Deserialize(string json)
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
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToValue(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToValue(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					// A number written without fraction or exponent is an integer.
					string raw = e.GetRawText();
					long l;
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) w.WriteNullValue();
			else if (value is string) w.WriteStringValue((string)value);
			else if (value is bool) w.WriteBooleanValue((bool)value);
			else if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (value is IList)
			{
				w.WriteStartArray();
				foreach (object item in (IList)value) Write(w, item);
				w.WriteEndArray();
			}
			else if (value is float) w.WriteNumberValue((float)value);
			else if (value is double) w.WriteNumberValue((double)value);
			else if (value is decimal) w.WriteNumberValue((decimal)value);
			else if (value is ulong) w.WriteNumberValue((ulong)value);
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			// Anything else (a char, an enum, another object) is written as its text.
			else w.WriteStringValue(value.ToString());
		}
	}
}
