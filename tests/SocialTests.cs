/*
 * Drives the menu's social features against a GameServer started for each test: friend lists,
 * challenges and co-op invites, the challenge list with its nudges, playing a received challenge,
 * and the rewards for posting and rating. The constructor starts the server and points Player's
 * web requests at it. It then resets the device, sets the Facebook friend string and seeds the
 * server with Ann as a known player. Dispose stops the server and restores the friend string. Game
 * writes a challenge record straight into the server's game list, so tests can set up received,
 * sent and finished games before or between starts. Tests move through the UI with Tap and read
 * rows with Rows and Label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataContracts;
using Start;
using UnityEngine;
using Xunit;

// Friends, challenges and the social rewards, from the menu's buttons against the game-server stand-in on a free port.
// The local player (Facebook 100) has two Facebook friends: Ann (201), who has the game, and Bob (202), who hasn't.
public class SocialTests : IDisposable
{
	const string Menu = Scene.MenuPath;
	readonly GameServer server = new GameServer();
	/// <summary>
	/// Field initialisers run before the constructor body, so this keeps the friend string from
	/// before it is changed, and Dispose restores it for later tests.
	/// </summary>
	readonly string friends = FacebookAndroid.friends;
	/// <summary>
	/// Ann's FacebookID is set in the constructor; her server ID 50 is what Game stores as PlayerID
	/// for her challenges.
	/// </summary>
	readonly GameServer.Player ann = new GameServer.Player { ID = 50 };

	public SocialTests() {
		Player.WwwRedirect = "http://127.0.0.1:" + server.Start();
		Player.Reset(true);
		FacebookAndroid.accessToken = null;
		FacebookAndroid.friends = "201:Ann,202:Bob";
		ann.Info.FacebookID = "201";
		// Ann is added before any start, so the player the first Boot creates is the last in
		// Players, which tests take with Last().
		server.Players.Add(ann);
	}

	public void Dispose() {
		server.Stop();
		FacebookAndroid.friends = friends;
	}

	static GameObject At(string path) { return Player.Lookup(path); }
	static string Text(string path) { return Scene.Text(At(path)); }

	// A start of the game (signed in to Facebook or not) until the splash lifts.
	static void Boot(bool facebook) {
		if (facebook) FacebookAndroid.login();
		Scene.Build();
		// Unlike the server tests' Boot, this one leaves the Errors check to the end of each test.
		for (int i = 0; i < 600 && !WebInteractions.webLoadComplete; i++) Player.Frame();
		Assert.True(WebInteractions.webLoadComplete);
	}

	// The rows shown in a panel's list.
	static List<Transform> Rows(string panel) {
		// Inactive rows are skipped, so pooled rows that are hidden but still children of the list
		// are not counted.
		return At(Menu + "/" + panel + "/Panel (List)/List").transform.Cast<Transform>().Where(r => r.gameObject.active).ToList();
	}

	/// <summary>
	/// Searches the whole row, the row itself included, for the first transform with this name and
	/// reads its text.
	/// </summary>
	static string Label(Transform row, string name) { return Scene.Text(row.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject); }

	// A tap on a menu button: the panel it opens shows (its tween done) and its list fills.
	static void Tap(string button) {
		// The result of Click is asserted, so a button that cannot be clicked fails the test here
		// and not at a later lookup.
		Assert.True(Scene.Click(At(Menu + "/" + button)));
		Player.Run(2);
	}

	RetrieveChallenge Game(GameServer.Player sender, string to, string type, string status) {
		// GameID is one past the current count, so the first game made in a test gets 1.
		// RequiredToWin 501 is the sender's 500 plus one, and the display names follow from
		// whether the sender is Ann and whether the receiver is "201".
		var c = new RetrieveChallenge { GameID = server.Games.Count + 1, PlayerID = sender.ID, PlayerScore = 500, CoinsToWinner = 100, RequiredToWin = 501,
			GameType = type, GameMode = "Timed", GameStatus = status, SendingUser = sender == ann ? "Ann" : "Local Player", ReceivingUser = to == "201" ? "Ann" : "Local Player",
			PlayerFacebookID = sender.Info.FacebookID, FriendFacebookID = to, Winner = "Local Player",
			PowerUps = new List<Consumable> { new Consumable { Name = "nuke", DisplayName = "NUKE", Count = 1 } } };
		server.Games.Add(new GameServer.Game { Sender = sender, Challenge = c });
		return c;
	}

	[Fact]
	public void FriendListsSplitFacebookFriendsByTheGameAndKeepEmailFriendsOnTheServer() {
		Boot(true);
		Tap("Panel (ChallengeCoOp)/Button (Challenge)");
		Tap("Panel (CreateChallenge)/Button (Invite)");
		Tap("Panel (CreateChallengeNP)/Button (Back)");
		Tap("Panel (CreateChallenge)/Button (Invite)"); // opened again, it lists each friend once
		Transform withGame = Assert.Single(Rows("Panel (CreateChallenge)"));
		Transform invite = Assert.Single(Rows("Panel (CreateChallengeNP)"));
		Assert.Equal("Ann", Label(withGame, "Label (Player Name)"));
		Assert.Equal("Bob", Label(invite, "Label (Player Name)"));
		Assert.Equal("INVITE", Label(invite, "Label (Summary 1)"));
		foreach (Transform row in new[] { withGame, invite })
			Assert.Equal("www texture", row.Find("Button (Start)/PlayerPhoto/Plane").renderer.material.mainTexture.name);
		Player.Run(600); // loaded again after 10 minutes, from pooled rows: the invite row's label doesn't go with it
		Tap("Panel (ChallengeCoOp)/Button (Challenge)");
		Assert.Equal("", Label(Assert.Single(Rows("Panel (CreateChallenge)")), "Label (Summary 1)"));

		GameObject email = At("PanelController/ChallengePanel");
		// Email friends are kept on the server: adding Carl through the older challenge panel puts
		// him on the local player's server record, and the handler's remove takes him off it
		// again.
		Player.Send(email, "InviteFriendEmailBtn");
		At("EmailInviteElements/EmailTextBox").GetComponent<UITextField>().Text = "carl@mail.example";
		At("EmailInviteElements/NameTextBox").GetComponent<UITextField>().Text = "Carl";
		Player.Send(email, "AddEmailFriendToList");
		Player.Run(0.5f);
		GameServer.Player me = server.Players.Last();
		Assert.Equal("Carl", Assert.Single(me.EmailFriends).Name);
		email.GetComponent<ChallengeHandler>().RemoveEmailFriendFromList("carl@mail.example", "Carl");
		Player.Run(0.5f);
		Assert.Empty(me.EmailFriends);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ChallengeGoesToAFriendWithTheGameAndCoOpInvitesOneWithout() {
		Boot(true);
		GameState.CurrentScore = 1200; // the game just played
		Tap("Panel (ChallengeCoOp)/Button (Challenge)");
		Scene.Click(Rows("Panel (CreateChallenge)")[0].Find("Button (Start)").gameObject);
		Player.Run(1);
		Assert.StartsWith("[A1C9DF]Challenge Sent", Text("ToolTipChallenge/Label"));
		RetrieveChallenge sent = server.Games.Last().Challenge;
		// The sent challenge asks Ann (201) to beat the score just played: 1200 + 1 = 1201, for
		// the 100-coin stake.
		Assert.Equal(("201", 1200, 1201, 100), (sent.FriendFacebookID, sent.PlayerScore, sent.RequiredToWin, sent.CoinsToWinner));

		// Setting the dialog state to waiting first lets the test see it change to success once
		// the invite goes through.
		FacebookListener.fbDialogCompletedWithUrl = FacebookListener.FacebookResultState.waiting;
		Tap("Panel (ChallengeCoOp)/Button (CoOp)");
		Tap("Panel (CreateChallenge)/Button (Invite)");
		Scene.Click(Rows("Panel (CreateChallengeNP)")[0].Find("Button (Start)").gameObject);
		Player.Run(1);
		Assert.Contains("Your invitation\nhas been sent", Text("ToolTipChallenge/Label"));
		Assert.Equal(FacebookListener.FacebookResultState.success, FacebookListener.fbDialogCompletedWithUrl);
		sent = server.Games.Last().Challenge;
		// The invite goes to Bob (202), who doesn't have the game, as a co-op game that still
		// needs 1201.
		Assert.Equal(("202", "Co-Op", 1201), (sent.FriendFacebookID, sent.GameType, sent.RequiredToWin));
		GameState.CurrentScore = 0; // no score: nothing is sent, and the failure's tip closes to the invite panel
		Scene.Click(Rows("Panel (CreateChallengeNP)")[0].Find("Button (Start)").gameObject);
		Player.Run(1);
		Assert.StartsWith("[A1C9DF] Sorry", Text("ToolTipChallenge/Label"));
		Assert.Same(At(Menu + "/Panel (CreateChallengeNP)"), At("ToolTipChallenge").GetComponents<UIButtonTween>().First(t => t.tweenGroup == 1).tweenTarget);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ChallengeListShowsReceivedSentAndFinishedAndNudgesOnceIn12Hours() {
		Boot(true);
		GameServer.Player me = server.Players.Last();
		// Three games: GameID 1 from the local player to Ann, still active; GameID 2 from Ann, a
		// co-op game; GameID 3, a finished co-op game. The second Boot loads the list that
		// includes them.
		Game(me, "201", "Challenge", "Active");
		Game(ann, "100", "Co-Op", "Active");
		RetrieveChallenge coOp = Game(me, "201", "Co-Op", "Completed");
		coOp.FriendScore = 1; // 500 + 1 reached together; the server named the receiver as Winner
		coOp.Winner = "Ann";
		Boot(true);
		Tap("Panel (Main Menu)/Button (Challenge List)");
		List<Transform> rows = Rows("Panel (Challenges)");
		Assert.Equal(new[] { "[99FF32]From Ann[-]", "To Ann", "To Ann" }, rows.Select(r => Label(r, "Label (From)")));
		Assert.Equal(new[] { "[99FF32]Play[-]", "[FFFF00]Nudge[-]", "" }, rows.Select(r => Label(r, "Label (Play)")));
		Assert.Equal(new[] { "Get 501 for 100 coins!", "Beat 501 for 100 coins!", "YOU WON 100 Coins" }, rows.Select(r => Label(r, "Label (Summary 2)")));

		// Row 1 is the active challenge sent to Ann. Its nudge shows the panel at y 170, closes it
		// to 2000 a second later and stamps LastNudged on the first server game.
		Scene.Click(rows[1].Find("Button (Play)").gameObject);
		Player.Run(0.5f);
		Assert.Equal(170, At(Menu + "/Panel (Nudge)").transform.localPosition.y);
		Player.Run(1);
		Assert.Equal(2000, At(Menu + "/Panel (Nudge)").transform.localPosition.y);
		Assert.True(DateTime.Now - server.Games[0].Challenge.LastNudged < TimeSpan.FromMinutes(1));
		// Each pass reopens the list and expects the nudged row to stay without Play and with
		// NudgePlayer disabled. The new challenge from Ann is listed first after the 181-second
		// reload, so the nudged row moves down one place per pass: index 1, then 2.
		for (int reopen = 0; reopen < 2; reopen++) {
			Tap("Panel (Challenges)/Button (Back)");
			Assert.Empty(Rows("Panel (Challenges)"));
			Tap("Panel (Main Menu)/Button (Challenge List)");
			Transform sent = Rows("Panel (Challenges)")[1 + reopen];
			Assert.Equal("", Label(sent, "Label (Play)"));
			Assert.False(sent.Find("Button (Play)").GetComponent<NudgePlayer>().enabled);
			Game(ann, "100", "Challenge", "Active");
			Player.Run(181); // the list is loaded again after 3 minutes
		}
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ReceivedChallengeIsPlayedWithItsPowerUpsAndItsResultReachesTheServerLater() {
		// Two received challenges, GameIDs 1 and 2, exist before the start, so the first load
		// lists both.
		RetrieveChallenge challenge = Game(ann, "100", "Challenge", "Active");
		Game(ann, "100", "Challenge", "Active");
		PlayerPrefs.SetInt("FirstTime", 1); // the tutorial was seen
		Boot(true);
		Tap("Panel (Main Menu)/Button (Challenge List)");
		Scene.Click(Rows("Panel (Challenges)")[0].Find("Button (Play)").gameObject);
		Player.Run(1);
		Assert.Equal(GameState.GameMode.Timed, GameState.CurrentGameMode);
		// The challenge's single nuke becomes the selection, and the game runs in Timed mode as
		// the challenge asks.
		Assert.Equal("nuke", Assert.Single(GameState.SelectedConsumableItems).Name);
		Assert.False(At(Menu + "/Panel (Challenges)").GetComponent<UIButtonScaleOnEnablePanel>().visible);
		string redirect = Player.WwwRedirect;
		Player.WwwRedirect = "http://127.0.0.1:1"; // the server can't be reached when the game ends
		Player.Run(90);
		// With no points against Ann's 500 the result is a loss. Since the server can't be
		// reached, the result is kept in PendingChallenges as JSON with GameID 1.
		Assert.StartsWith("[FF0000]You Lost the Challenge.", Text("ToolTipChallengeComplete/Label"));
		Assert.Contains("Ann's Score: 500", Text("ToolTipChallengeComplete/Label"));
		Assert.Contains("\"GameID\":1", PlayerPrefs.GetString("PendingChallenges"));
		Assert.Equal("nuke", Assert.Single(ServerInteractions.ChallengeList.Find(c => c.GameID == 1).PowerUps).Name); // kept for a replay

		Player.WwwRedirect = redirect;
		// With the server reachable again, opening the list delivers the pending result. The
		// server's record becomes Completed with Ann as winner, the pending list empties to "[]",
		// and the challenge achievement counts 1.
		Tap("Panel (Main Menu)/Button (Challenge List)");
		Assert.Equal(("Completed", "Ann"), (challenge.GameStatus, challenge.Winner));
		Assert.Equal("YOU LOST ", Label(Rows("Panel (Challenges)")[1], "Label (Summary 2)"));
		Assert.Equal("[]", PlayerPrefs.GetString("PendingChallenges"));
		Assert.Equal(1, At("Achievements").GetComponentInChildren<AchievementTracker>()._ach20Chall.Value);

		Scene.Click(Rows("Panel (Challenges)")[0].Find("Button (Play)").gameObject); // the second, its result sent at once
		while (GameState.CurrentGameMode != GameState.GameMode.MainMenu) Player.Frame();
		ChallengeManager.AddActiveChallenge(Game(ann, "100", "Challenge", "Active")); // a third taken up before the reply
		Player.Run(90);
		// GameID 3 is still pending. UpdateCurrentChallenge(700) returns the result text with the
		// score, and after the next list load no row offers Play.
		Assert.Contains("\"GameID\":3", PlayerPrefs.GetString("PendingChallenges"));
		Assert.Contains("Your Score: 700", ChallengeManager.UpdateCurrentChallenge(700));
		Player.Run(1);
		Tap("Panel (Main Menu)/Button (Challenge List)");
		Assert.Equal(new[] { "", "", "" }, Rows("Panel (Challenges)").Select(r => Label(r, "Label (Play)")));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FacebookPostAsksASignedOutPlayerToLogInAndPays500CoinsOnce() {
		Boot(false);
		GameObject post = At(Menu + "/Panel (Purchase Coins)/Button (Facebook Post)");
		// Signed out, the post button opens the login tooltip. After LogIntoFacebook and a tap on
		// the tooltip, the post pays 100 + 500 = 600 coins, and the server records both the coins
		// and the facebookPostForCoins unlock.
		Scene.Click(post);
		Player.Run(0.5f);
		Assert.True(UIToolTipFacebook.toolTipDisplayed);
		Assert.StartsWith("[A1C9DF]Facebook Login", Text("ToolTipFacebook/Label"));
		Player.Send(At(Menu), "LogIntoFacebook");
		Scene.Click(At("ToolTipFacebook"));
		Player.Run(2);
		Assert.Equal(600, PurchaseItems.Coins);
		Assert.StartsWith("[A1C9DF]FACEBOOK POST[-] \n\n500 COINS ADDED!", Text("ToolTip/Label"));
		Assert.Equal(600, server.Players.Last().Coins);
		Assert.True(server.Players.Last().Unlockables.Find(u => u.Name == "facebookPostForCoins").Unlocked);

		// Signed in on a new start, a second post only thanks the player, and the coins stay at
		// 600.
		Boot(true);
		Scene.Click(At(Menu + "/Panel (Purchase Coins)/Button (Facebook Post)"));
		Player.Run(1);
		Assert.Equal(600, PurchaseItems.Coins);
		Assert.StartsWith("[A1C9DF]FACEBOOK POST[-] \n\nThanks for posting!", Text("ToolTip/Label"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TwitterPostPays500CoinsOnce() {
		Boot(true);
		// Both posts succeed and close the listener, but the coins read 600 after each, so only
		// the first pays.
		for (int i = 0; i < 2; i++) {
			Scene.Click(At(Menu + "/Panel (Purchase Coins)/Button (Twitter Post)"));
			Player.Run(1);
			Assert.Equal(TwitterAndroidListener.twitterAndroidEvent.success, TwitterAndroidListener.postMessage);
			Assert.False(At("TwitterListenerHolder/TwitterListener").active);
			Assert.Equal(600, PurchaseItems.Coins);
		}
		Assert.Equal(600, server.Players.Last().Coins);
		Assert.True(PurchaseItems.UnlockableItems.Find(u => u.Name == "twitterPostForCoins").Unlocked);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RateUsOpensTheStorePageOrTheMailAddressOrCloses() {
		Boot(true);
		TextWriter console = Console.Out;
		StringWriter opened = new StringWriter();
		// URLs the game opens are written to the console as "OpenURL " lines, so the console is
		// captured here; the finally restores it even when an assert fails.
		Console.SetOut(opened);
		try {
			foreach (string rate in new[] { "Positive", "Negative", "None" }) {
				Scene.Click(At(Menu + "/Panel (Purchase Coins)/Button (Rate Us)"));
				Player.Run(0.5f);
				Assert.True(UIToolTipRateUs.toolTipDisplayed);
				Scene.Click(At("ToolTipRateUs/Button (" + rate + ")"));
				Assert.False(UIToolTipRateUs.toolTipDisplayed);
			}
		}
		finally { Console.SetOut(console); }
		string[] urls = opened.ToString().Split('\n').Where(l => l.StartsWith("OpenURL ")).ToArray();
		// Positive opens the store page, Negative the mail address and None nothing, so exactly
		// two lines appear, in that order.
		Assert.Equal(2, urls.Length);
		Assert.StartsWith("OpenURL https://play.google.com/store/apps/details?id=", urls[0]);
		Assert.StartsWith("OpenURL mailto:", urls[1]);
		Assert.Empty(Player.Errors);
	}
}
