// Stand-in for the Unity engine: Application (LoadLevel through the frame loop, persistentDataPath
// from the setting SUGOROKU_DATA, platform Android), Time, Debug, Screen and SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Engine values are fixed here: an Android phone-sized player with Japanese language, LAN
	/// reachability and a 1/30 s frame step; logs go to the console and on to logMessageReceived.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every message that Debug writes, as the engine hands it on.</summary>
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null) cb(condition, stackTrace, type);
		}

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.LevelNames.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.RequestLevel(Engine.LevelNames[index]);
		}

		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }

		public static string persistentDataPath
		{
			get
			{
				// Unity chooses a per-app folder itself; here it comes from SUGOROKU_DATA, or
				// sugoroku-data under the temp folder, and is created on every read.
				string path = Environment.GetEnvironmentVariable("SUGOROKU_DATA");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "sugoroku-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return persistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(persistentDataPath, "StreamingAssets"); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		/// <summary>
		/// Only prints; unlike Unity, the process keeps running.
		/// </summary>
		public static void Quit() { Console.WriteLine("[Quit]"); }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 1/30 and not scaled by timeScale, unlike Unity, where deltaTime varies each
		/// frame and scales with timeScale.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float unscaledTime { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public sealed class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		static void Write(string text, LogType type)
		{
			Console.WriteLine(text);
			Application.RaiseLog(text, "", type);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		/// <summary>
		/// The Warning: and Error: prefixes also reach logMessageReceived, which Unity does not
		/// add.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + message, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int systemMemorySize { get { return 2048; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.GetHashCode().ToString("x8"); } }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
