// Stand-in for the Unity engine's rendering, audio, physics and particles: nothing is drawn,
// played or simulated; each keeps the values set on it so that the game's code runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material((Shader)null);
		/// <summary>
		/// material and sharedMaterial are one object here, whereas Unity's material getter gives
		/// the renderer its own copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// One material slot only: the getter gives a one-element array, and the setter keeps the
		/// first entry, or null for an empty array.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public void SetVertexCount(int count)
		{
			while (points.Count < count) points.Add(Vector3.zero);
			if (points.Count > count) points.RemoveRange(count, points.Count - count);
		}
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
		public bool useWorldSpace { get; set; } = true;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// Arrays are kept and handed out by reference, so editing one in place changes the mesh,
		/// while Unity's getters return copies.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		/// <summary>
		/// normals survive Clear here, unlike Unity, which clears all vertex data.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
		/// <summary>
		/// Both leave normals and bounds untouched, while Unity computes them from the vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader, where Unity returns null for an unknown name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only the shader and the property table, not texture offset, scale or render queue
		/// as Unity does.
		/// </summary>
		public Material(Material source) { shader = source.shader; properties = new Dictionary<string, object>(source.properties); }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; }

		public void SetColor(string prop, Color c) { properties[prop] = c; }
		public Color GetColor(string prop) { object v; return properties.TryGetValue(prop, out v) ? (Color)v : Color.white; }
		public void SetFloat(string prop, float f) { properties[prop] = f; }
		public float GetFloat(string prop) { object v; return properties.TryGetValue(prop, out v) ? (float)v : 0f; }
		public void SetTexture(string prop, Texture t) { properties[prop] = t; }
		public Texture GetTexture(string prop) { object v; return properties.TryGetValue(prop, out v) ? (Texture)v : null; }
		/// <summary>
		/// Always true, whatever the shader, while Unity answers from the shader's properties.
		/// </summary>
		public bool HasProperty(string prop) { return true; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		/// <summary>
		/// Clamps out-of-range coordinates whatever wrapMode is, where Unity repeats them under
		/// Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		/// <summary>Reads the size of a PNG or JPEG; the pixels stay blank, since nothing is drawn.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50)
			{
				Resize(BigEndian(data, 16), BigEndian(data, 20));
				return true;
			}
			for (int i = 2; i + 9 < data.Length; )
			{
				if (data[i] != 0xFF) return false;
				int marker = data[i + 1];
				int len = (data[i + 2] << 8) | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xC2)
				{
					Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
					return true;
				}
				i += 2 + len;
			}
			return false;
		}

		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		/// <summary>
		/// Gives an empty array, unlike Unity, which encodes the pixels; LoadRawTextureData below
		/// also ignores its data.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }

		public void LoadRawTextureData(byte[] data) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		/// <summary>
		/// Measured in pixels, since pixelsToUnits is dropped; Unity divides by pixels per unit,
		/// 100 by default.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits) { return Create(texture, rect, pivot); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits, uint extrude) { return Create(texture, rect, pivot); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot); }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public void Encapsulate(Vector3 p) { Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p); center = (a + b) * 0.5f; size = b - a; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>
		/// A new Unity camera is instead perspective with orthographic size 5.
		/// </summary>
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; } = true;
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Always projects orthographically and ignores fieldOfView and rect, whatever orthographic
		/// says.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			float scale = Screen.height / (2f * orthographicSize);
			return new Vector3(local.x * scale + Screen.width / 2f, local.y * scale + Screen.height / 2f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float scale = (2f * orthographicSize) / Screen.height;
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * scale, (p.y - Screen.height / 2f) * scale, p.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public sealed class Physics
	{
		/// <summary>No physics scene is simulated here: a ray hits nothing.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = new RaycastHit(); return false; }
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; } = 1;
		public int frequency { get; internal set; } = 44100;
		float[] data = new float[0];

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip
			{
				name = name, samples = lengthSamples, channels = channels, frequency = frequency,
				length = frequency > 0 ? (float)lengthSamples / frequency : 0f,
				data = new float[lengthSamples * channels]
			};
		}

		public bool SetData(float[] samples, int offsetSamples)
		{
			Array.Copy(samples, 0, data, offsetSamples * channels, Math.Min(samples.Length, data.Length - offsetSamples * channels));
			return true;
		}

		public bool GetData(float[] samples, int offsetSamples)
		{
			Array.Copy(data, offsetSamples * channels, samples, 0, Math.Min(samples.Length, data.Length - offsetSamples * channels));
			return true;
		}
	}

	/// <summary>Plays nothing: keeps the clip, volume and play state, and is playing until stopped.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
