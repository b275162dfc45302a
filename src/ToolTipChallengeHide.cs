/*
 * Clicking calls UIToolTipChallenge.ShowText with null text and nothing else.
 */
using UnityEngine;

public class ToolTipChallengeHide : MonoBehaviour {
	void OnClick() {
        UIToolTipChallenge.ShowText(null); 
	}
}
