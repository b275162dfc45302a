using UnityEngine;

// Shop row button: on click sends functionName with the row's item name to the shop.
public class UIButtonMessagePanelButton_ItemShop : MonoBehaviour {
	public GameObject target;
	public string functionName = "PurchaseThisItem";
	public string sendString;

	void OnClick() {
		if (target != null) { target.SendMessage(functionName, sendString); }
	}
}
