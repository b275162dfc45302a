/*
 * Clicking moves the splash panel back to its Start position and resets its Label text.
 */
using UnityEngine;


using DataContracts;

public class SplashPurchaseHide : MonoBehaviour {
    public Transform splashPanel;
    private Vector3 _homePosition;

	void Start () {
        _homePosition = splashPanel.position;
	}

    void OnClick() {
        splashPanel.position = _homePosition;
        splashPanel.Find("Label").GetComponent<UILabel>().text = "Please Wait";
    }
}
