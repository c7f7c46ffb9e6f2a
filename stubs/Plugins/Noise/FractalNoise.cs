// Stand-in for FractalNoise, the fractal-noise class of the Unity procedural examples: octaves of
// Perlin noise, each at lacunarity times the frequency of the last and weighted by
// frequency^-H; octaves may be fractional, the last octave then counting in part.
using System;

public class FractalNoise
{
	readonly Perlin noise = new Perlin();
	readonly float lacunarity;
	readonly float octaves;
	readonly float[] weights;

	public FractalNoise(float h, float lacunarity, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		weights = new float[(int)octaves + 1];
		for (int i = 0; i < weights.Length; i++) weights[i] = (float)Math.Pow(lacunarity, -h * i);
	}

	/// <summary>
	/// Hybrid multifractal: each octave's signal (noise + offset) is added in proportion to the
	/// running product of the signals before it, so rough detail shows where the field is already
	/// high and smooth areas stay smooth.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (noise.Noise(x, y) + offset) * weights[0];
		float weight = result;
		int i = 1;
		for (; i < (int)octaves && weight > 0.001f; i++)
		{
			x *= lacunarity;
			y *= lacunarity;
			weight = Math.Min(weight, 1f);
			float signal = (noise.Noise(x, y) + offset) * weights[i];
			result += weight * signal;
			weight *= signal;
		}
		float part = octaves - (int)octaves;
		if (part > 0f && i < weights.Length) result += part * noise.Noise(x * lacunarity, y * lacunarity) * weights[i];
		return result;
	}
}
