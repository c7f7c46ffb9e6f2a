// Stand-in for Perlin, the noise class of the Unity procedural examples: 2D gradient noise, about
// -1..1, smooth, and 0 at every integer point. FractalNoise builds on it.
using System;

public class Perlin
{
	readonly int[] perm = new int[512];

	/// <summary>A fixed shuffle, so the same input gives the same noise on every run.</summary>
	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		var random = new Random(1);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i]; p[i] = p[j]; p[j] = t;
		}
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	public float Noise(float x, float y)
	{
		int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
		float fx = x - xi, fy = y - yi;
		int a = xi & 255, b = yi & 255;
		float u = Fade(fx), v = Fade(fy);
		float bottom = Lerp(Grad(perm[perm[a] + b], fx, fy), Grad(perm[perm[a + 1] + b], fx - 1, fy), u);
		float top = Lerp(Grad(perm[perm[a] + b + 1], fx, fy - 1), Grad(perm[perm[a + 1] + b + 1], fx - 1, fy - 1), u);
		return Lerp(bottom, top, v);
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

	// The dot product of the offset with one of eight gradient directions picked by the hash.
	static float Grad(int hash, float x, float y)
	{
		switch (hash & 7)
		{
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}
