/*
 * Runs the post-to-Twitter reward flow when the attached object is clicked. ButtonClicked first
 * makes sure the player is logged in through Facebook. It then drives the TwitterAndroid plugin
 * through init, login dialog and posting, polling TwitterAndroidListener's status flags each
 * frame, each step with its own timeout. A successful post unlocks twitterPostForCoins and grants
 * 500 coins the first time; later posts only show a thanks tooltip.
 */
using UnityEngine;
using System.Collections;

using DataContracts;

public class PurchaseItemsTwitterPost : MonoBehaviour {
 	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// The flow runs as a coroutine because its steps wait on callbacks over many frames.
	/// </summary>
	void OnClick() {
        StartCoroutine(ButtonClicked());
	}
	
	private IEnumerator ButtonClicked() {
		// A null or "0" GUID means no logged-in player, so the Facebook tooltip is shown and the
		// coroutine waits for it to close and then for login to finish.
		if (ServerInteractions.LocalUserInfo.PlayerGUID == null || ServerInteractions.LocalUserInfo.PlayerGUID == "0") {
            Vector3 targetPosition = GameObject.Find("Panel (Purchase Coins)").transform.FindChild("FacebookPopupPosition").transform.position;

            UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLogging into Facebook will enable you to collect the Bonus Coins.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\n\nOr Click Here to Close", targetPosition, "FacebookBlock");

            yield return new WaitForSeconds(0.25f);
            while (UIToolTipFacebook.toolTipDisplayed) {
                yield return 0;
            }

            yield return new WaitForSeconds(0.25f);
            // This loop ends only when WebInteractions.loginComplete turns true; unlike the
            // Twitter waits below, it has no time limit.
            while (!WebInteractions.loginComplete) {
                yield return 0;
            }
			
		}
		// Checked again so a player still without a GUID after the login prompt gets no Twitter
		// flow at all.
		if (ServerInteractions.LocalUserInfo.PlayerGUID != null && ServerInteractions.LocalUserInfo.PlayerGUID != "0") {
            string twitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
            string twitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
			
			bool postComplete = false;
			
			
            GameObject.Find("TwitterListenerHolder").SetActiveRecursively(true);
          
            // Each wait below counts Time.deltaTime down from its budget and forces the flag to
            // failure once it drops below zero; at 60 fps the 5-second init budget lasts about 300
            // frames.
            float time = 5.0f;

            Debug.Log("Twitter Android - Init");
            // Set to waiting before init so a callback arriving during init can replace it.
            TwitterAndroidListener.twitterInitialized = TwitterAndroidListener.twitterAndroidEvent.waiting;
            TwitterAndroid.init(twitterConsumerKey, twitterConsumerSecret);
            while (TwitterAndroidListener.twitterInitialized == TwitterAndroidListener.twitterAndroidEvent.waiting) {
                time -= Time.deltaTime;
                if (time < 0.0f) {
                    TwitterAndroidListener.twitterInitialized = TwitterAndroidListener.twitterAndroidEvent.failure;
                }
                yield return 0;
            }
            
            // Only a successful init continues; a failure or timeout goes straight to
            // deactivation.
            if (TwitterAndroidListener.twitterInitialized == TwitterAndroidListener.twitterAndroidEvent.success) {
                time = 60.0f;
               
                Debug.Log("Twitter Android - Show Login Dialog");
                TwitterAndroidListener.logIn = TwitterAndroidListener.twitterAndroidEvent.waiting;
                TwitterAndroid.showLoginDialog();
                while (TwitterAndroidListener.logIn == TwitterAndroidListener.twitterAndroidEvent.waiting) {
                    time -= Time.deltaTime;
                    if (time < 0.0f) {
                        TwitterAndroidListener.logIn = TwitterAndroidListener.twitterAndroidEvent.failure;
                    }
                    yield return 0;
                }

                // Login is judged by the plugin's own state, not the logIn flag, so a timed-out
                // dialog still posts if the user did log in.
                if (TwitterAndroid.isLoggedIn()) {
                    Debug.Log("Twitter Android - Post Message");
                    WebInteractions.ShowSplashScreen("Posting Message...", "Please Wait.");
                    // The splash screen covers the post and is hidden after logout whatever the
                    // result.
                    time = 10.0f;
                    TwitterAndroidListener.postMessage = TwitterAndroidListener.twitterAndroidEvent.waiting;
                    TwitterAndroid.postUpdate("Playing #VexBlocks for Android.  Give it a try on iOS or Android!  www.studio.example/vexblocks #indiegames");
                    while (TwitterAndroidListener.postMessage == TwitterAndroidListener.twitterAndroidEvent.waiting) {
                        time -= Time.deltaTime;
                        if (time < 0.0f) {
                            TwitterAndroidListener.postMessage = TwitterAndroidListener.twitterAndroidEvent.failure;
                        }
                        yield return 0;
                    }

                    // Only a success flag counts; a timeout has already been turned into failure.
                    if (TwitterAndroidListener.postMessage == TwitterAndroidListener.twitterAndroidEvent.success) {
                        postComplete = true;
                    }

                    TwitterAndroid.logout();
                    WebInteractions.HideSplashScreen();
                }
            }
			
            Debug.Log("Twitter Android - Deactivate Twitter tools");
            // Runs on every path that reached the Twitter flow, including init failure.
            GameObject.Find("TwitterListener").SetActiveRecursively(false);


            if (postComplete) {
                Debug.Log("Twitter Android - Post was made");
                // The unlockable records whether the post reward was already given; a missing
                // record is created locked so the first post pays out.
                Unlockable u = PurchaseItems.UnlockableItems.Find(delegate(Unlockable i) { return i.Name == "twitterPostForCoins"; });

                if (u == null) {
                    u = new Unlockable();
                    u.Name = "twitterPostForCoins";
                    u.Unlocked = false;
                    PurchaseItems.UnlockableItems.Add(u);
                }

                if (u != null) {
                    // First successful post: unlock, add 500 coins and back up unlocks and coin
                    // count to the server.
                    if (!u.Unlocked) {
                        Debug.Log("PurchaseItemsTwitterPost - Locked");
                        PurchaseItems.UnlockUnlockable(u.Name);

                        StartCoroutine(WebInteractions.BackupToServerPurchasedUnlockables());

                        PurchaseItems.Coins += 500;
                        
                        UITooltip.ShowText("[A1C9DF]TWITTER POST[-] \n\n500 COINS ADDED!\nThanks for posting!\n\n\nTap to close.", transform.position, "TwitterBlock");

                        StartCoroutine(WebInteractions.BackupToServerPurchasedUnlockables());
                        StartCoroutine(WebInteractions.BackupToServerCoinCount());
                    }
                    else {
                        Debug.Log("PurchaseItemsFacebookPost - Unlocked");
                        UITooltip.ShowText("[A1C9DF]TWITTER POST[-] \n\nThanks for posting!\n\n\nTap to close.", transform.position, "TwitterBlock");
                    }
                }
            }
		}
		
		yield return 0;
    }
}
