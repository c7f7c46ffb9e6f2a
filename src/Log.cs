/*
 * Keeps a handle to the Android android.util.Log class; i takes a message and returns.
 */
using UnityEngine;

public static class Log
{
	static AndroidJavaClass jc = new AndroidJavaClass("android.util.Log");
	public static void i(string msg)
	{
	}
}
