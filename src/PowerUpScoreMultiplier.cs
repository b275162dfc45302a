/*
 * Doubles the score multiplier for 30 seconds and shows a marker for it. When the movement
 * situation is not None, the coroutine waits while another multiplier is active and this power-up
 * is still pending. It then consumes the power-up and sets ScoreMultiplierPowerUp to 2, and flies
 * a pooled marker from the power-up spot toward the score. After 30 seconds it resets the
 * multiplier to 1 and swaps the marker for a pooled explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpScoreMultiplier : MonoBehaviour
{
    public Transform powerUpBlockScoreMultiplierHolder;
    public GameObject scoreMultiplierPrefab;
    public GameObject explosionPrefab;
    public Transform score;

    private SoundController _soundController;
    private DisplayAccomplishmentText _displayText;

    public void Start()
    {
        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
        _displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();
        // Overwrites any Inspector value with the transform at HUD/Score. That transform supplies
        // the marker's target height.
        score = GameObject.Find("HUD/Score").transform;
    }

    public void PowerUp_ScoreMultiplier(DataContracts.HUDPowerUp hudPowerUp)
    {
        if (GameState.CurrentMovementSituation != GameState.MovementSituation.None)
        {
            _soundController.SoundVoiceScoreMultiply();
            _displayText.ShowPUpTextScore();
            StartCoroutine(Run_PowerUp_ScoreMultiplier(hudPowerUp));
        }
    }
    private IEnumerator Run_PowerUp_ScoreMultiplier(DataContracts.HUDPowerUp hudPowerUp)
    {
        // Waits for any running multiplier to end, so a second activation runs after the first
        // instead of stacking, or does not run at all once the power-up's wait has timed out.
        while (GameState.ScoreMultiplierPowerUp != 1 && GameState.ConsumePowerUp == DataContracts.ConsumePowerUpState.Waiting)
        {
            yield return null;
        }
        if (GameState.ConsumePowerUp != DataContracts.ConsumePowerUpState.Waiting) yield break;
        _soundController.SoundScoreMultiply();
        GameState.ConsumePowerUp = DataContracts.ConsumePowerUpState.Consume;
        GameState.ScoreMultiplierPowerUp = 2; 

        powerUpBlockScoreMultiplierHolder.gameObject.active = true;
        // The target keeps the power-up block's x and z and sits 15 units above the score's y.
        Vector3 scoreMultiplierPosition = new Vector3(hudPowerUp.PowerUpBlock.position.x, score.position.y + 15f, hudPowerUp.PowerUpBlock.position.z); 
        powerUpBlockScoreMultiplierHolder.position = hudPowerUp.PowerUpSpot.position;
        // The marker is parented to the holder so it follows the holder's flight, and its scale is
        // reset after parenting.
        GameObject sm = ObjectPoolManager.CreatePooled(scoreMultiplierPrefab, powerUpBlockScoreMultiplierHolder.position, powerUpBlockScoreMultiplierHolder.rotation);
        sm.transform.parent = powerUpBlockScoreMultiplierHolder;
        Transform[] childrenTransforms = sm.GetComponentsInChildren<Transform>();
        foreach (Transform childTransform in childrenTransforms)
        {
            // Every transform in the marker, its root included, gets this layer.
            childTransform.gameObject.layer = 14;
        }
        sm.transform.localScale= new Vector3(1f, 1f, 1f);

        float time = 0.5f;
        float originalTime = time;
        Vector3 startPos = new Vector3(powerUpBlockScoreMultiplierHolder.position.x, powerUpBlockScoreMultiplierHolder.position.y, powerUpBlockScoreMultiplierHolder.position.z);
        Vector3 nextPos = new Vector3(scoreMultiplierPosition.x, scoreMultiplierPosition.y, scoreMultiplierPosition.z);
        // The loop ends only on exact equality. The snap within 0.075, and Lerp clamping t at 0
        // after 0.5 s, make sure the holder lands on nextPos.
        while (powerUpBlockScoreMultiplierHolder.position != nextPos)
        {
            time -= Time.deltaTime;
            if (Vector3.Distance(powerUpBlockScoreMultiplierHolder.position, nextPos) > 0.075f)
            {
                powerUpBlockScoreMultiplierHolder.position = Vector3.Lerp(nextPos, startPos, time / originalTime);
            }
            else
            {
                powerUpBlockScoreMultiplierHolder.position = nextPos;
            }

            yield return null;
        }
        // The multiplier stays at 2 for this wait, and then the setup above is undone.
        yield return new WaitForSeconds(30f);

        GameState.ScoreMultiplierPowerUp = 1;
        ObjectPoolManager.DestroyPooled(sm);
        powerUpBlockScoreMultiplierHolder.gameObject.active = false;
        GameObject pop = ObjectPoolManager.CreatePooled(explosionPrefab, powerUpBlockScoreMultiplierHolder.position, Quaternion.identity);
        childrenTransforms = pop.GetComponentsInChildren<Transform>();
        foreach (Transform childTransform in childrenTransforms)
        {
            childTransform.gameObject.layer = 14;
        }
    }
}
