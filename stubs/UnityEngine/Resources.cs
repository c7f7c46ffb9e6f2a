// Stand-in for the Unity engine: Resources (no asset is shipped: a prefab or other asset loads as
// null, as the engine answers for a missing one; art loads as a blank placeholder) and Input
// (no device: no touches, keys or buttons).
using System;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 0, 1, 44100, false, false);
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			return null;
		}

		/// <summary>
		/// LoadAll always returns an empty array in this stub, whereas Unity returns every asset of
		/// the requested type found under the folder.
		/// </summary>
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] LoadAll(string path, Type type) { return new Object[0]; }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		/// <summary>
		/// This stub does nothing here, whereas Unity frees the memory the asset holds.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, Menu = 319, Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public sealed class Input
	{
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool multiTouchEnabled { get; set; }
	}
}
