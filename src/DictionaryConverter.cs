/*
 * Wraps a parsed JSON dictionary and reads values from it by key. All numeric reads go through a
 * single double conversion and are then cast to the requested type. A missing key, a null value,
 * or an unconvertible value falls back to the caller's default.
 */
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// JSON から読んだ辞書 (MiniJSON の値: long, double, string, bool, null) の値を型に変換する。
/// キーが無い、値が null、変換できない場合は既定値を返す。
/// </summary>
public class DictionaryConverter
{
	IDictionary dictionary;

	public DictionaryConverter(IDictionary dictionary)
	{
		initialize(dictionary);
	}

	public void initialize(IDictionary dictionary = null)
	{
		this.dictionary = dictionary;
	}

	public static bool isExistKey(IDictionary dictionary, string key)
	{
		// A null dictionary counts as having no keys, so initialize() with no argument makes every
		// read return its default.
		return dictionary != null && dictionary.Contains(key);
	}

	object get(string key)
	{
		return isExistKey(dictionary, key) ? dictionary[key] : null;
	}

	double? number(string key)
	{
		object value = get(key);
		if (value == null) return null;
		if (value is bool) return ((bool)value) ? 1 : 0;
		try
		{
			// Strings are parsed with the invariant culture, so "1.5" gives 1.5 on every device
			// locale.
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
		catch (FormatException)
		{
			// A non-numeric string such as "abc" falls back to the default. So does a value that
			// cannot be converted, such as a nested list.
			return null;
		}
		catch (InvalidCastException)
		{
			return null;
		}
	}

	public int convertInt(string key, int defaultValue)
	{
		double? value = number(key);
		// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
		return value.HasValue ? (int)value.Value : defaultValue;
	}

	public uint convertUInt(string key, uint defaultValue)
	{
		double? value = number(key);
		return value.HasValue ? (uint)value.Value : defaultValue;
	}

	public byte convertByte(string key, byte defaultValue)
	{
		double? value = number(key);
		return value.HasValue ? (byte)value.Value : defaultValue;
	}

	public float convertFloat(string key, float defaultValue)
	{
		double? value = number(key);
		return value.HasValue ? (float)value.Value : defaultValue;
	}

	public string convertString(string key, string defaultValue)
	{
		object value = get(key);
		// Numbers are turned into text with the invariant culture, so 1.5 becomes "1.5".
		return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>dateFormat の書式で日時を読む。読めない場合は DateTime.MinValue。</summary>
	public DateTime convertDate(string key, string dateFormat)
	{
		string value = convertString(key, null);
		DateTime date;
		// The string must match dateFormat exactly. Any mismatch, or a missing key, gives
		// DateTime.MinValue.
		if (value != null && DateTime.TryParseExact(value, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
		return DateTime.MinValue;
	}
}
