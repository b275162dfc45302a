/*
 * Subscribes to the FacebookAndroid plugin's login and dialog events while enabled and writes each
 * outcome into static state. Login results go into VexWebInteractionStates.facebookLoginStatus,
 * and dialog results go into fbDialogCompletedWithUrl. Nothing here sets them back to a waiting
 * value.
 */
using UnityEngine;

/// <summary>
/// Turns the Facebook plugin's login and dialog events into the states the game waits on.
/// </summary>
public class FacebookListener : MonoBehaviour {
	public enum FacebookResultState { waiting, success, failure }

	public static FacebookResultState fbDialogCompletedWithUrl;

	void OnEnable() {
		FacebookAndroid.loginSucceededEvent += loginSucceeded;
		FacebookAndroid.loginFailedEvent += loginFailed;
		FacebookAndroid.dialogCompletedWithUrlEvent += dialogCompletedWithUrl;
		FacebookAndroid.dialogFailedEvent += dialogFailed;
	}

	/// <summary>
	/// Removes the same handlers, so a disabled listener stops receiving plugin events.
	/// </summary>
	void OnDisable() {
		FacebookAndroid.loginSucceededEvent -= loginSucceeded;
		FacebookAndroid.loginFailedEvent -= loginFailed;
		FacebookAndroid.dialogCompletedWithUrlEvent -= dialogCompletedWithUrl;
		FacebookAndroid.dialogFailedEvent -= dialogFailed;
	}

	void loginSucceeded() {
		VexWebInteractionStates.facebookLoginStatus = VexWebInteractionStates.ReturnStatus.SUCCESS;
	}

	void loginFailed(string error) {
		Debug.Log("Facebook login failed: " + error);
		VexWebInteractionStates.facebookLoginStatus = VexWebInteractionStates.ReturnStatus.FAIL;
	}

	/// <summary>
	/// Any completed dialog counts as success, and the url is not read.
	/// </summary>
	void dialogCompletedWithUrl(string url) {
		fbDialogCompletedWithUrl = FacebookResultState.success;
	}

	void dialogFailed(string error) {
		Debug.Log("Facebook dialog failed: " + error);
		fbDialogCompletedWithUrl = FacebookResultState.failure;
	}
}
