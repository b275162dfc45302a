/*
 * Drives Android in-app purchase and restore flows as coroutines and shows their progress in a
 * message panel. ActivateAndroidPurchaseTools enables the billing object, calls IABAndroid.init
 * and loads the names of purchased coin packs. MakePurchase waits briefly, then checks the
 * listener's billingSupported flag, clears the listener's transaction list and requests the
 * purchase. It then polls that list for a record with the same product ID. RestorePurchases clears
 * the same list, requests a restore, waits a fixed time and saves every purchase record found.
 * Successful purchases are stored through PurchaseItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataContracts;
using UnityEngine;

public class AndroidPurchaseManager : MonoBehaviour {
	public GameObject androidBilling;
	public GameObject androidEventListener;
	private List<IUIListObject> _menuItems = new List<IUIListObject>();
	public GameObject purchaseProcessPanel;
	private List<String> _purchasedItems= new List<String>();
	/// <summary>
	/// Set when a transaction record is seen, and reset to false at the start of PuchaseProduct.
	/// </summary>
	private bool _eventReceived;
	public void ActivateAndroidPurchaseTools() {
		ActivateTools();
	}

	private void ActivateTools() {
        Debug.Log("ActivateTools - Start");
		androidBilling.SetActiveRecursively(true);

		string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

		IABAndroid.init(base64EncodedPublicKey);
        Debug.Log("ActivateTools - Complete");

		GetPlayerPrefsPurchasedItems();

	}
	public void DeactivateAndroidPurchaseTools() {
        Debug.Log("DeactivateAndroidPurchaseTools");
		androidBilling.SetActiveRecursively(false);
	}
	
	public void GetPlayerPrefsPurchasedItems() {

		// The list is cleared first, so repeated calls rebuild it from PurchaseItems instead of
		// adding duplicates.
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
		// Moves the process panel to the coin panel's position, with z lowered by 0.1, so the two
		// panels differ only in depth.
		panelPosition.z -= .1f;
		purchaseProcessPanel.transform.position = panelPosition;


		// The close button shows only with final messages. Wait messages hide it, so the panel
		// stays up until the coroutine ends.
		if (enableOKButton){
			purchaseProcessPanel.transform.Find("Button").gameObject.SetActiveRecursively(true);
		}else{
			purchaseProcessPanel.transform.Find("Button").gameObject.SetActiveRecursively(false);
		}
			
		purchaseProcessPanel.transform.Find("Label").GetComponent<UILabel>().text = message;
	}

	public void MakePurchase(String product) {
		StartCoroutine(this.PuchaseProduct(product));
	}

	private IEnumerator PuchaseProduct(String product) {
		_eventReceived = false;
        Debug.Log("PuchaseProduct - Start");
		DisplayPurchaseMessage("Verifying your selection.  Please wait...", false);

		// There is a fixed 2 second pause before billingSupported is read.
		yield return new WaitForSeconds(2.0f);

		if (androidEventListener.GetComponent<AndroidEventListener>().billingSupported) {
			// Old records are cleared so that an earlier result for the same product is not read
			// as this purchase's outcome.
			androidEventListener.GetComponent<AndroidEventListener>().productTransactions.Clear();

			Debug.Log("purchaseProduct - " + product);

			IABAndroid.purchaseProduct(product);

			// Yielding the nested coroutine keeps PuchaseProduct waiting until polling ends,
			// before it logs completion.
			yield return StartCoroutine(this.GetPurchaseResponse(product));
		}else{
			DisplayPurchaseMessage("Goggle indicates that billing is not supported on this device. Please try again.\n\n\nTap Here \nto Close", true);
		}		
    
        Debug.Log("PuchaseProduct - Complete");



		yield return null;
    }

	private IEnumerator GetPurchaseResponse(string product) {

		int loopCount = 0;
		const int maxLoopCount = 30;
		bool productFound = false;
		String purchaseMessage = string.Empty;
		// Polls at most 30 times, each pass taking 0.5 seconds plus one frame, so a purchase with
		// no callback times out after at least 15 seconds. The loop stops early once a record for
		// the product appears.
		while (loopCount < maxLoopCount && productFound == false) {
				// maxLoopCount/2 is integer division and gives 15 on every pass.
				DisplayPurchaseMessage("Verifying your selection.  Please wait (" + maxLoopCount/2 + ")", false);

				yield return new WaitForSeconds(.5f);


				List<ProductTransaction> transactionList = androidEventListener.GetComponent<AndroidEventListener>().productTransactions;
				if (transactionList != null && transactionList.Find(t => t.ProductID == product) != null){
					productFound = true;
					_eventReceived = true;
					
					ProductTransaction trans = transactionList.Find(t => t.ProductID == product);
					// Only a purchase record is saved through PurchaseItems. Cancelled and failed
					// records only choose the message.
					switch (trans.TransactionType) {
						case ProductTransaction.TransactionTypes.purchase:
							SetPlayerPrefsPurchasedItems(product);
	                        purchaseMessage = "Purchase Successful!";
							break;
						
						case ProductTransaction.TransactionTypes.cancelled:
	                        purchaseMessage = "Purchase Cancelled.";
							break;
						
						case ProductTransaction.TransactionTypes.failed:
	                        purchaseMessage = "Purchase Failed. Please try your purchase again.";
							break;
	                }

	            }
			loopCount++;

			yield return null;
		}

		// If no matching record arrived in all 30 passes, the timeout message is shown.
		if (!_eventReceived){
			DisplayPurchaseMessage("Purchase did not complete in a timly manner. If you believe you made a purchase, re-launch the game.\n\n\nTap Here \nto Close", true);
		}else{
			DisplayPurchaseMessage(purchaseMessage + "\n\n\nTap Here \nto Close", true);
		}

		yield return null;
	}


	public void RestorePurchases() {
		StartCoroutine(this.RestorePurchaedItems());
	}


	private IEnumerator RestorePurchaedItems() {

		if (androidEventListener.GetComponent<AndroidEventListener>().billingSupported) {
			androidEventListener.GetComponent<AndroidEventListener>().productTransactions.Clear();
			// The list is cleared before this call, so only records arriving from now on are
			// counted.
			IABAndroid.restoreTransactions();

			yield return  StartCoroutine(this.GetRestoreResponses());
		}else{
			DisplayPurchaseMessage("Goggle indicates that billing is not supported on this device. Please try again.\n\n\nTap Here \nto Close", true);
		}

		yield return null;

	}
	private IEnumerator GetRestoreResponses() {


		DisplayPurchaseMessage("Verifying purchase list. This will take about 10 seconds. Please wait...", false);

		// Restores are not polled. Records arriving within this fixed 15 second window are
		// processed. Any that arrive later stay in the list until the next purchase or restore
		// clears it.
		yield return new WaitForSeconds(15.0f);
		
		List<ProductTransaction> transactionList = androidEventListener.GetComponent<AndroidEventListener>().productTransactions;
		foreach (ProductTransaction p in transactionList){
			// A record of any type sets _eventReceived, but only purchase records are saved.
			_eventReceived = true;
			
			if (p.TransactionType == ProductTransaction.TransactionTypes.purchase){
				SetPlayerPrefsPurchasedItems(p.ProductID);
			}
		}

		androidEventListener.GetComponent<AndroidEventListener>().productTransactions.Clear();
		transactionList.Clear();
		

		if (!_eventReceived){
			DisplayPurchaseMessage("No purchases found.\n\n\nTap Here \nto Close", true);
		}else{
			DisplayPurchaseMessage("Purchases Restored!\n\n\nTap Here \nto Close", true);
		}


		yield return null;
	}


}
