/*
 * Clicking calls UITooltip.ShowText with null text and nothing else.
 */
using UnityEngine;

public class ToolTipHide : MonoBehaviour {
	void OnClick() {
        UITooltip.ShowText(null); 
	}
}
