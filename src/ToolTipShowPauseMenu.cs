/*
 * On click, shows the draw-mode and tap-mode help through UIToolTipPauseMenu at this object's
 * position.
 */
using UnityEngine;

public class ToolTipShowPauseMenu : MonoBehaviour {

	void OnClick() {
        UIToolTipPauseMenu.ShowText("[A1C9DF]Draw Mode[-]\nTap and hold block \nto select\nDraw out chains \nto adjacent blocks\n\n[A1C9DF]Tap Mode[-]\nTap block to \nselect.\nTap adjacent block \nto continue chain.\n\nTap to close.", transform.position, "QuestionBlock");
	}
}
