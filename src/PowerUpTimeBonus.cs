/*
 * Adds a fixed time bonus when called. It shows the text, plays the voice and add-time sounds,
 * adds _timeBonusInSeconds to the HUD timer and marks the power-up consumed, with no
 * movement-state check.
 */
using UnityEngine;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpTimeBonus : MonoBehaviour
{
    private SoundController _soundController;
    private HUDController _hudController;
    private DisplayAccomplishmentText _displayText;

    /// <summary>
    /// Seconds added on each activation.
    /// </summary>
    private int _timeBonusInSeconds = 60;

    public void Start()
    {
        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
        _hudController = GameObject.Find("HUD").GetComponent<HUDController>();
        _displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();
    }

    public void PowerUp_TimeBonus()
    {
        _displayText.ShowPUpTextTime();
        _soundController.SoundVoiceTime();
        _soundController.SoundAddTime();
        _hudController.AddToTimer(_timeBonusInSeconds);
        GameState.ConsumePowerUp = DataContracts.ConsumePowerUpState.Consume;
    }
}
