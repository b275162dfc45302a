/*
 * Shows a power-up's title and description in a shared message panel. Each public Tooltip method
 * activates the panel, stores a fixed name and text in _currentPowerup and _currentTooltip, and
 * calls ShowPowerupDescription. ShowPowerupDescription writes the stored pair into the panel's
 * MessageHeader and MessageDescription SpriteText children.
 */
using UnityEngine;

public class PowerupTooltips : MonoBehaviour {
	//Die Variablen fuer die Dialoge.
	public GameObject messagePanel;
	
	/// <summary>
	/// These hold the most recently chosen power-up. ShowPowerupDescription displays these fields.
	/// </summary>
	private string _currentTooltip = string.Empty;
	private string _currentPowerup = string.Empty;
	
	private void Start()
	{		
	}
	
	/// <summary>
	/// All Tooltip methods follow these same four steps and differ only in their two strings. A new
	/// power-up needs one more method of this shape.
	/// </summary>
	public void Tooltiprandomize(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "Shuffles all game pieces that are in play.";
		_currentPowerup = "Randomize";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);	
	}
		public void Tooltipnuke(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip =  "Detonate a nuke that completely wipes the game board.";
		_currentPowerup = "Nuke";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);	
		
	}
	public void Tooltipblackhole(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip =  "Creates a black hole that sucks in all blocks, creating a new game board";
		_currentPowerup = "Black Hole";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);	
		
	}
	public void Tooltipbombblock(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "Explodes all blocks surrounding the block you choose.";
		_currentPowerup = "Bomb Block";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);	
		
	}
		public void Tooltipclearonecolor(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip =  "Wipes the selected colored blocks from the game board";
		_currentPowerup = "Clear One Color";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);	
		
	}
		public void Tooltipfireblock(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "Ignite a block and start a chain reaction in desired direction, exploding all blocks in a line";
		_currentPowerup = "Fire Block";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);
	}
		public void Tooltipmysteryblock(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "It could be anything! A power up, or a dead block. Proceed with caution!";
		_currentPowerup = "Mystery Block";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);
	}
		public void Tooltipscoremultiplier(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip =  "Double the score you get for a limited time";
		_currentPowerup = "Score Multiplier";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);
	}
		public void Tooltiptimebonus(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "Allows for extra play time in timed mode. Longer play means higher score";
		_currentPowerup = "Time Bonus";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);
		
	}
		public void Tooltipxblock(){
		
		messagePanel.SetActiveRecursively(true);
		_currentTooltip = "Explodes all blocks in an X shape from selected block";
		_currentPowerup = "X Block";
		ShowPowerupDescription(_currentPowerup, _currentTooltip);
	}
	
	/// <summary>
	/// Also activates the panel itself, so a direct call shows it too. The panel needs children
	/// named MessageHeader and MessageDescription, each with a SpriteText component.
	/// </summary>
	public void ShowPowerupDescription(string name, string desc)
	{	
		
		name = _currentPowerup;
		desc = _currentTooltip;
		
		messagePanel.SetActiveRecursively(true);
	
		
		// FindChild searches only direct children of the panel, not deeper descendants.
		SpriteText header = messagePanel.transform.FindChild("MessageHeader").GetComponent<SpriteText>();
		SpriteText description = messagePanel.transform.FindChild("MessageDescription").GetComponent<SpriteText>();
		
		header.Text = name;
        description.Text = desc;
		
		
		
	}
	
}
