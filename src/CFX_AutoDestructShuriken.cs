/*
 * Destroys its GameObject once its particle system and all child systems have died.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    private void Update()
    {
        if (!particleSystem.IsAlive(true))
            Destroy(gameObject);
    }
}
