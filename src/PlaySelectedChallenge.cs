/*
 * Starts the challenge on a challenge-list row when it is clicked, while press and drag still
 * scroll the enclosing UIDraggablePanel as in NudgePlayer. A click registers the challenge with
 * ChallengeManager, replaces the selected consumables with its power-ups, flags challenge play and
 * sets the game mode from the challenge's GameMode text.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DataContracts;

public class PlaySelectedChallenge : MonoBehaviour
{
	public RetrieveChallenge challenge;
	
	private UIDraggablePanel _draggablePanel;
	private static Dictionary<string,int> ls;

    void Start()
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
    }

    void OnPress(bool pressed)
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
		
		if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) 
		{
            _draggablePanel.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
			
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) 
		{
            _draggablePanel.Drag(delta);
        }
    }
	
	void OnClick()
	{
		if (challenge != null)
        {
			ChallengeManager.AddActiveChallenge(challenge);
			// Clearing first means a challenge without power-ups starts with none selected rather
			// than keeping an earlier pick.
			GameState.SelectedConsumableItems.Clear();
			if(challenge.PowerUps != null)
			{
				// A copy, so the game's use and clearing of its power-ups leaves challenge.PowerUps
				// whole for a replay.
				GameState.SelectedConsumableItems = new List<Consumable>(challenge.PowerUps);
			}
			ChallengeManager.PlayingChallenge = true;
			
			// Both the static SelectedGameMode and the mode setter on the "Game State Object"
			// scene object are set; "Free" maps to Freeplay, and any other text, null included,
			// falls to the default Freeplay branch.
			switch (challenge.GameMode)
			{
				case "Timed": GameState.SelectedGameMode = GameState.GameMode.Timed;
				GameObject.Find("Game State Object").GetComponent<GameState>().SetModeTimed();
				break;
				case "Free": GameState.SelectedGameMode = GameState.GameMode.Freeplay;
				GameObject.Find("Game State Object").GetComponent<GameState>().SetModeFreeplay();
				break;
				case "Arcade": GameState.SelectedGameMode = GameState.GameMode.Arcade;
				GameObject.Find("Game State Object").GetComponent<GameState>().SetModeArcade();
				break;
				default:
				GameState.SelectedGameMode = GameState.GameMode.Freeplay;
				GameObject.Find("Game State Object").GetComponent<GameState>().SetModeFreeplay();
				break;
			}
		}
	}
}
