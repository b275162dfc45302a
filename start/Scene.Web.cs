// The start's start-up objects, as the code finds them: ServerInteractions and ChallengeManager on "Game State Object",
// the main menu's MainMenuFunctions (coin label, Facebook button), WebInteractions and the Facebook listener on "Web
// Interactions", the splash panel (with its two labels) that MenuLoad keeps over the menu until the web load is done,
// and the push plugin on "PushWooshPlugin". With no WWW_REDIRECT set, the game-server stand-in is started on a free
// port and every WWW request goes to it. PlayerDataInitialization is on "Game State Object" too, with its server.
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		static GameServer server;

		static void Web() {
			if (string.IsNullOrEmpty(Player.WwwRedirect)) {
				server = new GameServer();
				Player.WwwRedirect = "http://127.0.0.1:" + server.Start();
			}
			// A new scene is a new run: nothing loaded, nobody known to be signed in.
			WebInteractions.webLoadComplete = false;
			WebInteractions.loginComplete = true;
			VexWebInteractionStates.userFacebookID = VexWebInteractionStates.userFacebookName = null;
			Ensure<ServerInteractions>(Place("Game State Object"));
			Ensure<ChallengeManager>(Place("Game State Object"));
			Ensure<PlayerDataInitialization>(Place("Game State Object"));
			MainMenuFunctions menu = Ensure<MainMenuFunctions>(Place(MenuPath + "/Panel (Main Menu)"));
			menu.facebookButton = Place(MenuPath + "/Button (FaceBookLogin)");
			menu.coinButton = Place(MenuPath + "/Panel (Main Menu)/Label (Coins)");
			Ensure<UILabel>(menu.coinButton);
			Ensure<PushNotificationsAndroid>(Place("PushWooshPlugin"));
			GameObject splash = Place(MenuPath + "/Panel (Splash)");
			splash.transform.localPosition = Parked;
			Ensure<UILabel>(Place(MenuPath + "/Panel (Splash)/Label Top")).text = "LOADING";
			Ensure<UILabel>(Place(MenuPath + "/Panel (Splash)/Label Bottom")).text = "PLEASE WAIT";
			Ensure<MenuLoad>(Place(MenuPath)).spashScreen = splash;
			GameObject web = Place("Web Interactions");
			Ensure<FacebookListener>(web);
			Ensure<WebInteractions>(web);
		}

		static void StopServer() {
			if (server != null) server.Stop();
		}
	}
}
