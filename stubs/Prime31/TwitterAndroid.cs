// Plain stand-in for Prime31's Twitter plugin for Android: there is no Twitter behind it. init reports ready, the
// login dialog signs in the local user, a post is accepted; each answer comes as an event of TwitterAndroidManager.
using System;

public static class TwitterAndroid
{
	static bool loggedIn;

	public static void init(string consumerKey, string consumerSecret) { TwitterAndroidManager.Raise(TwitterAndroidManager.initializedEvent); }

	public static bool isLoggedIn() { return loggedIn; }

	public static void showLoginDialog() {
		loggedIn = true;
		TwitterAndroidManager.Raise(TwitterAndroidManager.loginSucceededEvent);
	}

	public static void postUpdate(string status) {
		Console.WriteLine("Twitter post: " + status);
		TwitterAndroidManager.Raise(loggedIn ? TwitterAndroidManager.postSucceededEvent : TwitterAndroidManager.postFailedEvent);
	}

	public static void logout() { loggedIn = false; }
}

public static class TwitterAndroidManager
{
	public static Action initializedEvent, loginSucceededEvent, postSucceededEvent, postFailedEvent;

	internal static void Raise(Action e) { if (e != null) e(); }
}
