// Stand-in for the Unity engine: the older and smaller members the game's files call (the
// component shortcuts of GameObject, layers, 2D physics, legacy particles, GUI, text assets).
// Nothing is drawn, simulated or emitted; each keeps the values set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		/// <summary>The built-in layers keep their numbers; the project's own layers (its settings are
		/// not here) take the next free number from 8 up, the first time each is named.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get; set; }
		public Vector2 offset { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector2 point { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public sealed class Physics2D
	{
		/// <summary>No physics scene is simulated here: a ray hits nothing.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
	}

	/// <summary>A particle of the legacy particle system.</summary>
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float size { get; set; }
		public Color color { get; set; }
	}

	/// <summary>The legacy particle emitter: keeps the particles emitted and set on it; nothing is drawn or moved.</summary>
	public sealed class ParticleEmitter : Component
	{
		Particle[] list = new Particle[0];

		public bool emit { get; set; } = true;
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public int particleCount { get { return list.Length; } }
		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = (Particle[])value.Clone(); } }
		public void ClearParticles() { list = new Particle[0]; }

		public void Emit(int count)
		{
			var more = new Particle[list.Length + count];
			list.CopyTo(more, 0);
			for (int i = list.Length; i < more.Length; i++)
				more[i] = new Particle { position = transform.position, energy = 1f, size = (minSize + maxSize) / 2f, color = Color.white };
			list = more;
		}
	}

	public sealed class ParticleAnimator : Component
	{
		public float sizeGrow { get; set; }
		public bool autodestruct { get; set; }
	}

	public partial class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	/// <summary>An asset bundle: none is shipped, so it holds no assets.</summary>
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}

namespace UnityEngine
{
	/// <summary>The engine's bridge to a Java class: there is no Java VM here, so the class is only named.</summary>
	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass(string className) { this.className = className; }
		public string className { get; private set; }
		public void Dispose() { }
	}
}
