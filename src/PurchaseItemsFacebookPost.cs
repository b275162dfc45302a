/*
 * When clicked, makes sure the player is logged in to Facebook, opens a feed dialog, and pays a
 * one-time coin reward when the post succeeds. ButtonClicked shows a login tooltip when the ids
 * are missing, waits for it to close and for WebInteractions.loginComplete, then rechecks the ids
 * before opening the dialog. WaitForDialogComplete polls the state FacebookListener sets, for up
 * to 60 seconds. It grants 500 coins only while the facebookPostForCoins unlockable is still
 * locked, and backs the unlockable and the coin count up to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchaseItemsFacebookPost : MonoBehaviour
{	
	public PurchaseItemsFacebookPost(){}
	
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
			
			// A 0.25-second pause comes before each polling loop. The second loop waits for
			// WebInteractions.loginComplete to become true.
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
		
		if (ServerInteractions.LocalUserInfo.PlayerGUID != null && ServerInteractions.LocalUserInfo.PlayerGUID != "0" && ServerInteractions.LocalUserInfo.FacebookID != "-1")
		{
			// Setting the state to waiting before the dialog opens stops a result left from an
			// earlier dialog from ending the wait at once.
			FacebookListener.fbDialogCompletedWithUrl = FacebookListener.FacebookResultState.waiting;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			
			parameters.Add("to", ServerInteractions.LocalUserInfo.FacebookID);
			parameters.Add("link", "http://www.game-studio.example/vexblocks");
			parameters.Add("name", "Vex Blocks");
			parameters.Add("picture", "http://game-studio.example/wp-content/uploads/2012/11/vex_icon_application_128.png");
			parameters.Add("caption", "I'm playing Vex Blocks! Join me! Available for Android or Apple devices");
			parameters.Add("redirect_uri", "http://www.game-studio.example/vexblocks");
			
			FacebookAndroid.showDialog("feed", parameters);
			
			// ButtonClicked ends only once the dialog wait has finished.
			yield return StartCoroutine(WaitForDialogComplete());
		}
		
	}
				
	private IEnumerator WaitForDialogComplete()
	{
		float time = 60f;
		
		Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Start");
		
		// Subtracts Time.deltaTime each frame from a 60-second budget. The loop ends early once
		// the listener leaves the waiting state, and a timeout leaves no reward.
		while(time > 0 && FacebookListener.fbDialogCompletedWithUrl == FacebookListener.FacebookResultState.waiting)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		
		Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Wait Over");
		
		if(FacebookListener.fbDialogCompletedWithUrl == FacebookListener.FacebookResultState.success)
		{
			// A missing unlockable is added as locked, so the first successful post still earns
			// the reward.
			DataContracts.Unlockable u = PurchaseItems.UnlockableItems.Find(i => i.Name == "facebookPostForCoins");
			if(u == null)
			{
				u = new DataContracts.Unlockable();
				u.Name = "facebookPostForCoins";
				u.Unlocked = false;
				PurchaseItems.UnlockableItems.Add(u);
			}
			
			if(u != null)
			{
				if(!u.Unlocked)
				{	
					Debug.Log("PurchaseItemsFacebookPost - WaitForDialogComplete - Locked");
					PurchaseItems.UnlockUnlockable(u.Name);
					
					StartCoroutine(WebInteractions.BackupToServerPurchasedUnlockables());
					
					// The 500 coins are added once, because the unlockable was marked unlocked
					// just above.
					PurchaseItems.Coins += 500;
					UITooltip.ShowText("[A1C9DF]FACEBOOK POST[-] \n\n500 COINS ADDED!\nThanks for posting!\n\n\nTap to close.", transform.position, "FacebookBlock");
					
					StartCoroutine(WebInteractions.BackupToServerPurchasedUnlockables());
					StartCoroutine(WebInteractions.BackupToServerCoinCount());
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
