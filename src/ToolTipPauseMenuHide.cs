using UnityEngine;

public class ToolTipPauseMenuHide : MonoBehaviour {
	/// <summary>
	/// A tap on the pause menu's tooltip closes it, as the other hide scripts close theirs.
	/// </summary>
	void OnClick() {
        UIToolTipPauseMenu.ShowText(null); 
	}
}
