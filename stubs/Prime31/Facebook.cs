// Plain stand-in for Prime31's Facebook plugin for Android. There is no Facebook behind it: login signs in
// one local user. The user and the friends come from the settings FACEBOOK_USER ("id:name", a plain local
// user when unset) and FACEBOOK_FRIENDS ("id:name,id:name", none when unset); tests may set them here.
// Results are delivered at once, through the events below, as the game's listener expects them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class FacebookAndroid {
	public static string user = Environment.GetEnvironmentVariable("FACEBOOK_USER") ?? "100:Local Player";
	public static string friends = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "";
	/// <summary>The session's access token; null while signed out. Tests may clear it.</summary>
	public static string accessToken;

	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;

	public static string userId { get { return Split(user)[0]; } }
	public static string userName { get { return Split(user)[1]; } }
	/// <summary>The friends as (id, name) pairs.</summary>
	public static List<string[]> friendList { get { return friends.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Split).ToList(); } }
	static string[] Split(string idName) { string[] p = idName.Trim().Split(':', 2); return new[] { p[0], p.Length > 1 ? p[1] : p[0] }; }

	public static void init() {
	}

	public static void login() {
		if (string.IsNullOrEmpty(user)) { loginFailedEvent?.Invoke("no Facebook user is set"); return; }
		accessToken = Guid.NewGuid().ToString("N");
		loginSucceededEvent?.Invoke();
	}

	public static bool isSessionValid() {
		return accessToken != null;
	}

	public static string getAccessToken() {
		return accessToken;
	}

	public static void showDialog(string method, Dictionary<string, string> parameters) {
		if (accessToken == null) dialogFailedEvent?.Invoke("not signed in");
		else dialogCompletedWithUrlEvent?.Invoke("fbconnect://success?post_id=" + userId + "_" + Guid.NewGuid().ToString("N"));
	}
}

namespace Prime31 {
	public enum HTTPVerb { GET }

	public class Facebook {
		public static readonly Facebook instance = new Facebook();

		/// <summary>Answers "me" with the signed-in user as a Hashtable {id, name}.</summary>
		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
			if (!FacebookAndroid.isSessionValid()) completionHandler("not signed in", null);
			else if (path != "me") completionHandler("unsupported graph path: " + path, null);
			else completionHandler(null, new Hashtable { { "id", FacebookAndroid.userId }, { "name", FacebookAndroid.userName } });
		}
	}
}
