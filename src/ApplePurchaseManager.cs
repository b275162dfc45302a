/*
 * Has the same fields and method names as the Android purchase manager, for a StoreKit object.
 * Most methods have empty bodies or are coroutines that only yield once, so MakePurchase and
 * RestorePurchases do nothing. Stored purchases and the message panel work the same way as on
 * Android.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataContracts;
using UnityEngine;

public class ApplePurchaseManager : MonoBehaviour {
	public GameObject storeKit;
	public GameObject appleEventListener;
	private List<IUIListObject> _menuItems = new List<IUIListObject>();
	public GameObject purchaseProcessPanel;
	private List<String> _purchasedItems= new List<String>();
	private bool _eventReceived;
	private bool _canMakePayments;
	public void ActivateStoreKitTools() {
	}
	private void ActivateTools() {
		// Enables the StoreKit object and then calls GetAndSetPlayerPrefsPurchasedItems, whose
		// body is empty.
		storeKit.SetActiveRecursively(true);
		
		GetAndSetPlayerPrefsPurchasedItems();
	}
	public void DeactivateStoreKitTools() {
	}
	
	

	public void GetAndSetPlayerPrefsPurchasedItems() {

	}

	public void GetPlayerPrefsPurchasedItems() {

		// The list is cleared first, so each call rebuilds it from PurchaseItems' LongName values
		// without duplicates.
		_purchasedItems.Clear();

		foreach (CoinPack c in PurchaseItems.PurchasedCoinPacks){
			_purchasedItems.Add(c.LongName);
		}
	}

	public void SetPlayerPrefsPurchasedItems(String product) {
		PurchaseItems.AddPurchasedCoinPack(product);
	}
	private void DisplayPurchaseMessage(String message, bool enableOKButton) {
		
		Vector3 panelPosition = GameObject.Find("Panel (Purchase Coins)").transform.position; 
		// Puts the process panel at the coin panel's position, 0.1 lower on z. The button is shown
		// only when enableOKButton is true.
		panelPosition.z -= .1f;
		purchaseProcessPanel.transform.position = panelPosition;


		if (enableOKButton){
			purchaseProcessPanel.transform.Find("Button").gameObject.SetActiveRecursively(true);
		}else{
			purchaseProcessPanel.transform.Find("Button").gameObject.SetActiveRecursively(false);
		}
			
		purchaseProcessPanel.transform.Find("Label").GetComponent<UILabel>().text = message;
	}

	public void MakePurchase(String product) {
	}

	private IEnumerator PuchaseProduct(String product) {
		yield return null;
	}

	private IEnumerator GetPurchaseResponse(string product) {
		yield return null;
	}

	public void RestorePurchases() {
	}
	

	private IEnumerator RestorePurchaedItems() {
		yield return null;
	}
	private IEnumerator GetRestoreResponses() {
		yield return null;
	}

}
