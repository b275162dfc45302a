/*
 * Clicking calls UIToolTipFacebook.ShowText with null text and nothing else.
 */
using UnityEngine;

public class ToolTipFacebookHide : MonoBehaviour {
	void OnClick() {
        UIToolTipFacebook.ShowText(null); 
	}
}
