using UnityEngine;

[RequireComponent(typeof(RunGameBoard))]

// This sets up the pooling of explosion objects
public class PreSpawnObjects : MonoBehaviour 
{
    public GameObject powerUpScoreMultiplierHUDPopPrefab;

    void Start()
    {
        CreateExplosions();
    }

    /// <summary>
    /// Creates pooled effects at startup so they exist before any explosion needs them.
    /// </summary>
    private void CreateExplosions()
    {
        // move the explosion prefabs away from the black hole so they don't interfere
        Vector3 explosionPosition = RunGameBoardObjects.blackHolePrefab.transform.position;
        // Puts the pre-spawned effects 2000 units along z from the black hole so they stay out of
        // the play area.
        explosionPosition.z += 2000f;

        ObjectPoolManager.CreatePooled(RunGameBoardObjects.bombBlockExplosionPrefab, explosionPosition, Quaternion.identity);
        // Pre-spawns 20 twoX explosions and 9 regular explosions.
        for (int i = 0; i < 20; i++)
        {
            ObjectPoolManager.CreatePooled(RunGameBoardObjects.twoXExplosionPrefab, explosionPosition, Quaternion.identity);
        }
        for (int i = 0; i < 9; i++)
        {
            ObjectPoolManager.CreatePooled(RunGameBoardObjects.explosionPrefab, explosionPosition, Quaternion.identity);
        }
        ObjectPoolManager.CreatePooled(powerUpScoreMultiplierHUDPopPrefab, explosionPosition, Quaternion.identity);
    }
}
