// The start's social objects, as the code finds them: the tooltip windows (each closed by a click on it), the friend
// panels "Panel (CreateChallenge)" (friends with the game) and "Panel (CreateChallengeNP)" (friends to invite), the
// challenge list "Panel (Challenges)" with its nudge panel, the busy cover "Panel (Splash2)", the coin panel's post and
// rate-us buttons, the Twitter listener (its holder active, the listener off until a post), and the older menu's
// e-mail invite ("PanelController/InvitePanel").
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		const string TipsPath = "nGUIHome/nGUI/Camera/Anchor/";

		static void Social() {
			// A new scene is a new run: no friend or challenge list loaded yet.
			ServerInteractions.AllFriendsFacebook = ServerInteractions.FriendsWithGame = null;
			ServerInteractions.ChallengeList = null;
			GameObject menu = Place(MenuPath);
			GameObject splash2 = Place(MenuPath + "/Panel (Splash2)");
			splash2.transform.localPosition = Parked;

			Ensure<ToolTipHide>(TipWindow<UITooltip>("ToolTip"));
			GameObject challengeTip = TipWindow<UIToolTipChallenge>("ToolTipChallenge");
			Ensure<ToolTipChallengeHide>(challengeTip);
			Ensure<UIButtonTween>(challengeTip).tweenGroup = 1;
			Ensure<ToolTipChallengeCompleteHide>(TipWindow<UIToolTipChallengeComplete>("ToolTipChallengeComplete"));
			Ensure<ToolTipFacebookHide>(TipWindow<UIToolTipFacebook>("ToolTipFacebook"));
			foreach (string rate in new[] { "Positive", "Negative", "None" })
				Ensure<ToolTipRateUsHide>(Place(TipsPath + "ToolTipRateUs/Button (" + rate + ")")).rateType = rate;
			TipWindow<UIToolTipRateUs>("ToolTipRateUs");

			// Friends with the game get a challenge or co-op row, the others an invite row; both show photos.
			GameObject create = Place(MenuPath + "/Panel (CreateChallenge)");
			GameObject other = Place(MenuPath + "/Panel (CreateChallengeNP)");
			Ensure<UILabel>(Place(MenuPath + "/Panel (CreateChallenge)/Panel (Content)/Label (Title)"));
			Ensure<UIButtonScaleOnEnablePanel>(create);
			Ensure<UIButtonScaleOnEnablePanel>(other);
			PopulateFriendList friends = Ensure<PopulateFriendList>(create);
			friends.splash2 = splash2;
			friends.panelFriendsOther = other;
			friends.friendsWithGameList = List(create);
			friends.friendsOtherList = List(other);
			Bumpers(create, out friends.bumperTop, out friends.bumperBottom);
			Bumpers(other, out friends.bumperTopOtherFriends, out friends.bumperBottomOtherFriends);
			friends.facebookButtonChallenge = FriendLoginButton("/Panel (CreateChallenge)", create);
			friends.facebookButtonChallengeNP = FriendLoginButton("/Panel (CreateChallengeNP)", create);
			friends.friendListObject = Player.Asset(() => {
				GameObject row = LabelRow("Label (Player Name)", "Label (Summary 1)");
				GameObject start = Object("Button (Start)", row);
				start.AddComponent<BoxCollider>();
				start.AddComponent<CreateNewChallenge>();
				FacebookPhoto(start);
				return row;
			});
			// Challenge and Co-Op open the friends with the game, Invite those without it.
			foreach (string kind in new[] { "Challenge", "CoOp" }) Message(Place(MenuPath + "/Panel (ChallengeCoOp)/Button (" + kind + ")"), create, "RefillFriendList");
			Message(Button(MenuPath + "/Panel (CreateChallenge)/Button (Invite)", create, other), create, "RefillFriendsWithoutGameList");
			Button(MenuPath + "/Panel (CreateChallengeNP)/Button (Back)", other, create);

			// Challenges received, sent and finished, each row with its play or nudge button.
			GameObject listPanel = MenuPanel(MenuPath + "/Panel (Challenges)");
			Place(MenuPath + "/Panel (Challenges)/FacebookPopupPosition");
			PopulateChallengeList challenges = Ensure<PopulateChallengeList>(listPanel);
			challenges.splash2 = splash2;
			challenges.challengeList = List(listPanel);
			Bumpers(listPanel, out challenges.bumperTop, out challenges.bumperBottom);
			challenges.panelNudge = Hidden(menu, "Panel (Nudge)");
			challenges.challengeListObject = Player.Asset(() => {
				GameObject row = LabelRow("Label (From)", "Label (Summary 1)", "Label (Summary 2)");
				FacebookPhoto(row);
				GameObject play = Object("Button (Play)", row);
				Object("Label (Play)", play).AddComponent<UILabel>();
				play.AddComponent<BoxCollider>();
				Goes(play, 1, null); // a match played takes the list away
				play.AddComponent<PlaySelectedChallenge>();
				play.AddComponent<NudgePlayer>();
				return row;
			});
			// A main-menu button opens the list (loaded again when due), its Back empties it.
			GameObject main = Place(MenuPath + "/Panel (Main Menu)");
			Message(Button(MenuPath + "/Panel (Main Menu)/Button (Challenge List)", main, listPanel), listPanel, "RefillChallengeList");
			Message(Button(MenuPath + "/Panel (Challenges)/Button (Back)", listPanel, main), listPanel, "ClearListItemsOnHide");

			// The coin panel's rewards: Facebook post, Twitter post, rate us.
			string coins = MenuPath + "/Panel (Purchase Coins)/";
			Place(coins + "FacebookPopupPosition");
			Ensure<PurchaseItemsFacebookPost>(Place(coins + "Button (Facebook Post)"));
			Ensure<PurchaseItemsTwitterPost>(Place(coins + "Button (Twitter Post)"));
			Ensure<PurchaseItemsRateUs>(Place(coins + "Button (Rate Us)"));
			GameObject twitter = Place("TwitterListenerHolder/TwitterListener");
			Ensure<TwitterAndroidListener>(twitter);
			twitter.SetActiveRecursively(false);

			// The older menu's e-mail friends: name and address typed in, added or removed on the server.
			string invite = "PanelController/InvitePanel/";
			Ensure<UIScrollList>(Place("PanelController/ChallengePanel/ChallengeScrollList"));
			Ensure<UITextField>(Place(invite + "EmailInviteElements/EmailTextBox"));
			Ensure<UITextField>(Place(invite + "EmailInviteElements/NameTextBox"));
			Ensure<SpriteText>(Place("PanelController/ChallengePanel/MessageWindow/MessageHeader"));
			Ensure<SpriteText>(Place("PanelController/ChallengePanel/MessageWindow/MessageDescription"));
			ChallengeHandler handler = Ensure<ChallengeHandler>(Place("PanelController/ChallengePanel"));
			handler.emailInviteElements = Place(invite + "EmailInviteElements");
			handler.initialInviteButtons = Place(invite + "InitialInviteButtons");
			handler.messageWindow = Place("PanelController/ChallengePanel/MessageWindow");
			handler.messageWindow.SetActiveRecursively(false);
		}

		// A tooltip window under the menu's anchor: its label (and any buttons) made before the window hides them.
		static GameObject TipWindow<T>(string name) where T : Component, new() {
			GameObject go = Place(TipsPath + name);
			Ensure<UILabel>(Place(TipsPath + name + "/Label"));
			Ensure<BoxCollider>(go);
			Ensure<T>(go);
			return go;
		}

		// The friend panel's Facebook login button, with the spot its tooltip shows at.
		static GameObject FriendLoginButton(string panel, GameObject create) {
			CreateChallengeFacebookButton b = Ensure<CreateChallengeFacebookButton>(Place(MenuPath + panel + "/Button (FaceBookLogin)"));
			b.panelCreateChallenge = create.transform;
			b.facebookPopupPosition = Place(MenuPath + panel + "/FacebookPopupPosition").transform;
			return b.gameObject;
		}

		// A list row prefab with these labels.
		static GameObject LabelRow(params string[] labels) {
			GameObject row = new GameObject("Item");
			foreach (string name in labels) Object(name, row).AddComponent<UILabel>();
			return row;
		}

		// A friend's photo: a plane showing the picture fetched once the row is in view.
		static void FacebookPhoto(GameObject parent) {
			GameObject photo = Object("PlayerPhoto", parent);
			photo.AddComponent<MenuBlockHandler>();
			photo.AddComponent<PlayerFacebookPhoto>();
			Object("Plane", photo).AddComponent<MeshRenderer>();
		}
	}
}
