/*
 * Each plugin event sets one static flag: initialization and login are set to success, and a post
 * to success or failure. The flags start at waiting, and nothing here sets them back to waiting.
 */
using UnityEngine;

/// <summary>
/// Turns the Twitter plugin's events into the flags PurchaseItemsTwitterPost polls. It listens
/// only while its object is active.
/// </summary>
public class TwitterAndroidListener : MonoBehaviour {
	public enum twitterAndroidEvent { waiting, success, failure }

	/// <summary>
	/// logIn has no failure handler here, so it only ever holds waiting or success.
	/// </summary>
	public static twitterAndroidEvent twitterInitialized = twitterAndroidEvent.waiting;
	public static twitterAndroidEvent logIn = twitterAndroidEvent.waiting;
	public static twitterAndroidEvent postMessage = twitterAndroidEvent.waiting;

	void OnEnable() {
		TwitterAndroidManager.initializedEvent += Initialized;
		TwitterAndroidManager.loginSucceededEvent += LoggedIn;
		TwitterAndroidManager.postSucceededEvent += Posted;
		TwitterAndroidManager.postFailedEvent += PostFailed;
	}

	void OnDisable() {
		TwitterAndroidManager.initializedEvent -= Initialized;
		TwitterAndroidManager.loginSucceededEvent -= LoggedIn;
		TwitterAndroidManager.postSucceededEvent -= Posted;
		TwitterAndroidManager.postFailedEvent -= PostFailed;
	}

	void Initialized() { twitterInitialized = twitterAndroidEvent.success; }

	void LoggedIn() { logIn = twitterAndroidEvent.success; }

	void Posted() { postMessage = twitterAndroidEvent.success; }

	/// <summary>
	/// This writes the same flag as Posted, so a later success overwrites an earlier failure, and
	/// the reverse.
	/// </summary>
	void PostFailed() { postMessage = twitterAndroidEvent.failure; }
}
