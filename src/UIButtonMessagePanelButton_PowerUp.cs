using UnityEngine;

// Power-up row button ("Button (Add)" / "Button (Remove)"): on click sends functionName
// (AddPowerup or RemovePowerup) with the power-up's name to the list.
public class UIButtonMessagePanelButton_PowerUp : MonoBehaviour {
	public GameObject target;
	public string functionName;
	public string sendString;

	void OnClick() {
		if (target != null) { target.SendMessage(functionName, sendString); }
	}
}
