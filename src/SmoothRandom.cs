/*
 * Supplies slowly varying pseudo-random values from one FractalNoise, created lazily and shared by
 * all calls.
 */
using UnityEngine;

// Used to make smooth random movements in one-three dimensions
public class SmoothRandom 
{
    static FractalNoise s_Noise =  null;

    public static Vector3 GetVector3(float speed)
    {   
		float xTime = Time.time * 0.01f * speed;

		// All three axes use the same time, and a different second argument per axis keeps the
		// components apart.
		return new Vector3(SmoothRandom.Get().HybridMultifractal(xTime,	15.73f, 0.58f),
                           SmoothRandom.Get().HybridMultifractal(xTime, 63.94f, 0.58f),
                           SmoothRandom.Get().HybridMultifractal(xTime, 	0.2f, 0.58f));
    }

    public static float Get(float speed)
    {
		float xTime = Time.time * 0.01f * speed;
			 
		// Time is scaled by a further 0.01, so this value varies 100 times slower than a
		// GetVector3 component at the same speed.
		return SmoothRandom.Get().HybridMultifractal(xTime * 0.01f, 15.7f, 0.65f);
    }

    static FractalNoise Get()
    {
        if (s_Noise == null)
        {
            s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
        }

        return s_Noise;
    }
}
