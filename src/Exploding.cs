/*
 * Enables this object's collider for half a second of physics steps after Explode, which also
 * raises the global GameState.ExplosionOccuring flag.
 */
using UnityEngine;

public class Exploding : MonoBehaviour
{
    private float _countdownTimer;
    private float _explosionDuration = 0.5f;

    public void Explode()
    {
        collider.enabled = true;
        _countdownTimer = _explosionDuration;
        GameState.ExplosionOccuring = true;
    }

    void FixedUpdate()
    {
        if (_countdownTimer > 0)
        {
            _countdownTimer -= Time.fixedDeltaTime;
        }
        else
        {
            collider.enabled = false;
        }
    }
}
