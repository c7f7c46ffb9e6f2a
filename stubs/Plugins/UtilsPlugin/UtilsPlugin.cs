// Stand-in for UtilsPlugin, the game's native plug-in. The app version and package name come from
// the settings SUGOROKU_APP_VERSION and SUGOROKU_PACKAGE (defaults "1.0.0" and the game's bundle
// id); the clipboard is kept in memory.
using System;

public static class UtilsPlugin
{
	public static string GetAppVersion() { return Environment.GetEnvironmentVariable("SUGOROKU_APP_VERSION") ?? "1.0.0"; }
	public static string GetPackageName() { return Environment.GetEnvironmentVariable("SUGOROKU_PACKAGE") ?? "jp.qualatia.googleplay.sa0005"; }

	/// <summary>The text last copied.</summary>
	public static string ClipBoard { get; private set; }

	public static void SetClipBoard(string text) { ClipBoard = text; }
}
