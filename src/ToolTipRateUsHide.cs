/*
 * On click, calls UIToolTipRateUs.ShowText with null, first opening the store page for "Positive"
 * or a feedback email for "Negative"; any rateType outside the three listed values makes the click
 * do nothing.
 */
using UnityEngine;

public class ToolTipRateUsHide : MonoBehaviour {
    // Set from Inspector, "None", "Positive", "Negative"
    public string rateType;


	void OnClick() {
        if (rateType == "None") {
            UIToolTipRateUs.ShowText(null);
        }
        else if (rateType == "Positive") {
            // GameVersion "Full" picks the full edition's page or feedback subject; every other
            // value gets the free edition's.
            if (PurchaseItems.GameVersion == "Full") {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.itzyinteractive.vexblocksfull");
            }
            else {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.itzyinteractive.vexblockslite");
            }
            
            UIToolTipRateUs.ShowText(null);
        }
        else if (rateType == "Negative") {
            if (PurchaseItems.GameVersion == "Full") {
                Application.OpenURL("mailto:contact@studio.example?subject=Vex Blocks Full Android Feedback&body");
            }
            else {
                Application.OpenURL("mailto:contact@studio.example?subject=Vex Blocks Free Android Feedback&body");
            }
            
            UIToolTipRateUs.ShowText(null);
        }
	}
}
