/*
 * When clicked, runs the same Facebook login check as the post button, then shows the rate-us
 * tooltip at the FacebookPopupPosition marker. ButtonClicked waits for the login tooltip to close
 * and for WebInteractions.loginComplete, then rechecks the ids before showing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchaseItemsRateUs : MonoBehaviour
{	
	public PurchaseItemsRateUs(){}
	
	private void Start()
	{
	}
	
	void OnClick()
	{
		StartCoroutine(ButtonClicked());
	}
	
	IEnumerator ButtonClicked()
	{
		// The player counts as logged out when PlayerGUID is null or "0", or FacebookID is "-1".
		if (ServerInteractions.LocalUserInfo.PlayerGUID == null || ServerInteractions.LocalUserInfo.PlayerGUID == "0" || ServerInteractions.LocalUserInfo.FacebookID == "-1")
		{
			
			Vector3 pos = GameObject.Find("Panel (Purchase Coins)").transform.FindChild("FacebookPopupPosition").transform.position;
			UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLogging into Facebook will enable you to collect the Bonus Coins.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\n\nOr Click Here to Close", pos, "FacebookBlock");
			
			yield return new WaitForSeconds(0.25f);
			while(UIToolTipFacebook.toolTipDisplayed)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(0.25f);
			while(!WebInteractions.loginComplete)
			{
				yield return null;
			}
		}
		
		// The rate-us tooltip appears only when this recheck finds valid ids, so a login that
		// fails shows nothing.
		if (ServerInteractions.LocalUserInfo.PlayerGUID != null && ServerInteractions.LocalUserInfo.PlayerGUID != "0" && ServerInteractions.LocalUserInfo.FacebookID != "-1")
		{
			Vector3 pos = GameObject.Find("Panel (Purchase Coins)").transform.FindChild("FacebookPopupPosition").transform.position;
			UIToolTipRateUs.ShowText("Hello", pos);
		}
	}
				
	/// <summary>
	/// Polls the Facebook listener state for up to 60 seconds. On success it unlocks
	/// facebookPostForCoins once, adding 500 coins the first time.
	/// </summary>
	private IEnumerator WaitForDialogComplete()
	{
		float time = 60f;
		
		Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Start");
		
		while(time > 0 && FacebookListener.fbDialogCompletedWithUrl == FacebookListener.FacebookResultState.waiting)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		
		Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Wait Over");
		
		if(FacebookListener.fbDialogCompletedWithUrl == FacebookListener.FacebookResultState.success)
		{
			DataContracts.Unlockable u = PurchaseItems.UnlockableItems.Find(i => i.Name == "facebookPostForCoins");
			if(u == null)
			{
				u = new DataContracts.Unlockable();
				// A missing unlockable is added as locked before the check below.
				u.Name = "facebookPostForCoins";
				u.Unlocked = false;
				PurchaseItems.UnlockableItems.Add(u);
			}
			
			if(u != null)
			{
				if(!u.Unlocked)
				{	
					Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Locked");
					u.Unlocked = true;
					
					WebInteractions.BackupToServerPurchasedUnlockables();
					
					PurchaseItems.Coins += 500;
					UITooltip.ShowText("[A1C9DF]FACEBOOK POST[-] \n\n500 COINS ADDED!\nThanks for posting!\n\n\nTap to close.", transform.position, "FacebookBlock");
					
					WebInteractions.BackupToServerPurchasedUnlockables();
					WebInteractions.BackupToServerCoinCount();
				}
				else
				{
					Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Unlocked");
					UITooltip.ShowText("[A1C9DF]FACEBOOK POST[-] \n\nThanks for posting!\n\n\nTap to close.", transform.position, "FacebookBlock");
				}
			}
		}
		
	}
}
