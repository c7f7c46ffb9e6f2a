/*
 * Byte-backed enum with three members, numbered 0 to 2 in order.
 */
using System;

using UnityEngine;


namespace MyGraphics.Anime
{
	public enum ValueType : byte
	{
		Absolute,
		Relative,
		ScreenOut
	}
}
