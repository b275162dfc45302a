/*
 * Keeps the Light off for delay seconds, then lerps its intensity from the starting value toward
 * finalIntensity over duration seconds, and can destroy the object afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class CFX_LightIntensityFade : MonoBehaviour {

    public float delay;
    public float finalIntensity;
    private float baseIntensity;
    public bool autodestruct;
    private float lifetime;
    public float duration = 1.0f;

    void Start()
    {

        baseIntensity = light.intensity;
        if (delay > 0) light.enabled = false;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay <= 0) light.enabled = true;
        }
        else
        {
            // Example: with duration 2 and lifetime 1, intensity is halfway. With duration 0 the
            // ratio is NaN, so no fade runs.
            if (lifetime / duration < 1)
            {
                light.intensity = Mathf.Lerp(baseIntensity, finalIntensity, lifetime / duration);
                lifetime += Time.deltaTime;
            }
            else if (autodestruct)
                Destroy(gameObject);
        }
    }
}
