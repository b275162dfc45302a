/*
 * Button component whose click handler does nothing.
 */
using UnityEngine;

public class PurchaseItemsRateUsNegative : MonoBehaviour
{	
	public PurchaseItemsRateUsNegative(){}
	
		void OnClick()
		{
		}
}
