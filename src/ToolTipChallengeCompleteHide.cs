/*
 * Clicking calls UIToolTipChallengeComplete.ShowText with null text and nothing else.
 */
using UnityEngine;

public class ToolTipChallengeCompleteHide : MonoBehaviour {
	void OnClick() {
        UIToolTipChallengeComplete.ShowText(null); 
	}
}
