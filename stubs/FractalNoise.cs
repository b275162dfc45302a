// Small working replacement for the FractalNoise class of Unity's sample code, written from the game's calls.
using System;

// Musgrave's hybrid multifractal over a smooth 2D value noise.
public class FractalNoise {
	float[] mExponents;
	float mLacunarity;
	float mOctaves;

	// h: roughness, lacunarity: frequency step between octaves, octaves: count (fraction allowed).
	public FractalNoise(float inH, float inLacunarity, float inOctaves) {
		mLacunarity = inLacunarity;
		mOctaves = inOctaves;
		mExponents = new float[(int)inOctaves + 1];
		float frequency = 1f;
		for (int i = 0; i < mExponents.Length; i++) {
			mExponents[i] = (float)Math.Pow(frequency, -inH);
			frequency *= inLacunarity;
		}
	}

	public float HybridMultifractal(float x, float y, float offset) {
		float result = (Noise(x, y) + offset) * mExponents[0];
		float weight = result;
		x *= mLacunarity;
		y *= mLacunarity;
		int i;
		for (i = 1; i < (int)mOctaves; i++) {
			if (weight > 1f) weight = 1f;
			float signal = (Noise(x, y) + offset) * mExponents[i];
			result += weight * signal;
			weight *= signal;
			x *= mLacunarity;
			y *= mLacunarity;
		}
		float remainder = mOctaves - (int)mOctaves;
		if (remainder > 0f) result += remainder * Noise(x, y) * mExponents[i];
		return result;
	}

	// Values in -1..1 at whole-number points, blended smoothly between them.
	static float Noise(float x, float y) {
		int ix = (int)Math.Floor(x), iy = (int)Math.Floor(y);
		float fx = Fade(x - ix), fy = Fade(y - iy);
		float a = Lerp(Hash(ix, iy), Hash(ix + 1, iy), fx);
		float b = Lerp(Hash(ix, iy + 1), Hash(ix + 1, iy + 1), fx);
		return Lerp(a, b, fy);
	}

	static float Fade(float t) { return t * t * (3f - 2f * t); }
	static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

	static float Hash(int x, int y) {
		uint h = (uint)x * 374761393u + (uint)y * 668265263u;
		h = (h ^ (h >> 13)) * 1274126177u;
		h ^= h >> 16;
		return h / (float)uint.MaxValue * 2f - 1f;
	}
}
