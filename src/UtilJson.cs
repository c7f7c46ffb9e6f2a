/*
 * Wraps MiniJSON for reading a top-level JSON array of objects. Read stores the parsed list, and
 * each getter picks an element by index and a field by name. Missing data, an empty name or an
 * index past the end give "error!" or 0 instead of a value.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;


public class UtilJson  {
	
	public enum JsonType
	{
		Read,
		Write,
	}
	
	private IList datas;
	
	private JsonType type = JsonType.Read;

	public UtilJson(JsonType type = JsonType.Read)
	{
		this.type = type;
	}

	public void Read(string json)
	{
		switch(type)
		{
		case JsonType.Read:
		// Only Read mode parses. In Write mode datas stays null, and every getter returns its
		// error value.
		datas = (IList)Json.Deserialize(json);
			break;
		}
	}

	public string GetString(string ArrayName,  int ArrayIndex = 0)
	{
		if(datas == null)
		{
			return "error!";
		}
		
		if(ArrayName == null || ArrayName == string.Empty)
		{
			return "error!";
		}
		
		if(ArrayIndex >= datas.Count)
		{
			return "error!";
		}
		
		switch(type)
		{
		case JsonType.Read:
			break;
		default:
			return "error";
		}
		
		IDictionary tbl = (IDictionary)datas[ArrayIndex];
		return (string)tbl[ArrayName];
	}
	public long GetLong(string ArrayName,  int ArrayIndex = 0)
	{
		if(datas == null)
		{
			return 0;
		}
		
		if(ArrayName == null || ArrayName == string.Empty)
		{
			return 0;
		}
		
		if(ArrayIndex >= datas.Count)
		{
			return 0;
		}
		
		switch(type)
		{
		case JsonType.Read:
			break;
			
		default:
			return 0;
		}
		
		IDictionary tbl = (IDictionary)datas[ArrayIndex];
		
	
		// MiniJSON yields whole numbers as long, so this cast suits integer fields. Example: for
		// [{"hp":5}], GetLong("hp") returns 5.
		return (long)tbl[ArrayName];
		
	}
	public int GetInt(string ArrayName,  int ArrayIndex = 0)
	{
		// Narrowed by an unchecked cast, so a value beyond int range wraps.
		return (int)GetLong(ArrayName,ArrayIndex);
	}
}
