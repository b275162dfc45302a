/*
 * Keeps the pause menu's Tap/Draw checkboxes, GameState.ModeForSelection and the saved
 * "SelectionModeToggle" preference in step, with 1 meaning Draw and 0 or no saved value meaning
 * Tap.
 */
using UnityEngine;

public class PauseMenuSelectionModeToggle : MonoBehaviour {
	
	/// <summary>
	/// -1 marks the first call, which loads the preference into the checkboxes; later calls go the
	/// other way and save the checkbox state.
	/// </summary>
	private int _selectionMode = -1;
	
    /*
     * Set Menu block selection preference Tap vs Draw
     */
	public void UpdateSelectionModeToggle()
	{
		if(_selectionMode == -1)
		{
			_selectionMode = PlayerPrefs.GetInt("SelectionModeToggle",0);
			if(_selectionMode == 1)
			{
				transform.Find("Checkbox (Draw Pause Menu)").GetComponent<UICheckbox>().isChecked = true;
				GameState.ModeForSelection = GameState.SelectionAbility.Draw;
			}
			else
			{
				transform.Find("Checkbox (Tap Pause Menu)").GetComponent<UICheckbox>().isChecked = true;
				GameState.ModeForSelection = GameState.SelectionAbility.Tap;
			}
		}
		else
		{
			_selectionMode = PlayerPrefs.GetInt("SelectionModeToggle",0);
			// Only the Draw checkbox is read, so any other state is saved as Tap.
			if(transform.Find("Checkbox (Draw Pause Menu)").GetComponent<UICheckbox>().isChecked)
			{
				GameState.ModeForSelection = GameState.SelectionAbility.Draw;
				PlayerPrefs.SetInt("SelectionModeToggle", 1);
			}
			else
			{
				GameState.ModeForSelection = GameState.SelectionAbility.Tap;
				PlayerPrefs.SetInt("SelectionModeToggle", 0);
			}
		}
	}
}
