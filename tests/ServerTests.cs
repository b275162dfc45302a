/*
 * Runs the game's start-up against a GameServer started for each test, and checks the server's
 * player records against what the device saved. The constructor points Player's web requests at
 * the server's port. Each test then resets the device with NewDevice and calls Boot, which builds
 * the scene and steps frames until WebInteractions reports the web load done. Player,
 * PurchaseItems, PlayerPrefs and FacebookAndroid are static and shared, so each test starts with a
 * reset rather than relying on a fresh instance.
 */
using System;
using DataContracts;
using ServiceStack.Text;
using Start;
using UnityEngine;
using Xunit;

// Start-up against the game-server stand-in: each test runs its own server on a free port.
public class ServerTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of this class for each test and calls Dispose after it, so every
	/// test gets its own server and an empty player list.
	/// </summary>
	readonly GameServer server = new GameServer();

	public ServerTests() {
		// Start returns the port it listens on; prefixing the loopback address gives Player the
		// base address to send its web requests to.
		Player.WwwRedirect = "http://127.0.0.1:" + server.Start();
	}

	public void Dispose() { server.Stop(); }

	// A new install; signed in to Facebook on the device or not.
	static void NewDevice(bool facebook) {
		Player.Reset(true);
		// The token is cleared after the reset, so the device starts signed out unless facebook
		// asks for a login.
		FacebookAndroid.accessToken = null;
		if (facebook) FacebookAndroid.login();
	}

	// One start of the game: until the splash lifts.
	static void Boot() {
		Scene.Build();
		// Steps at most 600 frames and stops early once the load flag is set; the assert below
		// fails the test if it never was.
		for (int i = 0; i < 600 && !WebInteractions.webLoadComplete; i++) Player.Frame();
		Assert.True(WebInteractions.webLoadComplete);
		// Any errors Player collected during start-up are joined, one per line, into the failure
		// message.
		Assert.True(Player.Errors.Count == 0, string.Join("\n", Player.Errors));
	}

	/// <summary>
	/// Reads back the UserInfo the game saved as JSON under the "UserInfo" key, using the same
	/// serializer the tests use to write it.
	/// </summary>
	static UserInfo Saved() { return JsonSerializer.DeserializeFromString<UserInfo>(PlayerPrefs.GetString("UserInfo")); }

	[Fact]
	public void FirstStartCreatesThePlayer() {
		NewDevice(true);
		Boot();
		// Assert.Single checks that the first start created exactly one server player and returns
		// it, so its GUID can be compared with the saved one.
		Assert.Equal(Assert.Single(server.Players).Info.PlayerGUID, Saved().PlayerGUID);
		// One more frame lets the splash settle before its y is compared to 2000, to one decimal
		// place.
		Player.Frame();
		Assert.Equal(2000, Player.Lookup(Scene.MenuPath + "/Panel (Splash)").transform.localPosition.y, 1);
	}

	[Fact]
	public void NextStartBacksUpItsCoins() {
		NewDevice(true);
		Boot();
		PurchaseItems.Coins = 555;
		Boot();
		Assert.Equal(555, server.Players[0].Coins);
	}

	[Fact]
	public void FacebookLoginLinksTheAccountAndGrantsThePowerUpsOnce() {
		NewDevice(false);
		Boot();
		// Logging in twice checks that a repeat login neither adds a second server player nor
		// grants the power-ups again: after both, the first consumable holds 3 on the device and
		// on the server.
		for (int login = 0; login < 2; login++) Login();
		Assert.Equal(2000, Player.Lookup(Scene.MenuPath + "/Panel (Splash)").transform.localPosition.y, 1);
		Assert.Equal(FacebookAndroid.userId, Assert.Single(server.Players).Info.FacebookID);
		Assert.Equal(3, PurchaseItems.ConsumableItems[0].Count);
		Assert.Equal(3, server.Players[0].Consumables[0].Count);

		// Another user, whom the server does not know, on this linked device: the player starts again, and the menu shows it.
		PurchaseItems.Coins = 350;
		// The label now shows 350, so the final "COINS 100" can only come from the other user's
		// login resetting the player and refreshing the menu.
		MainMenuFunctions.UpdateCoins();
		string user = FacebookAndroid.user;
		// FacebookAndroid.user is static and shared by later tests, so the finally puts the first
		// user back even when Login throws.
		FacebookAndroid.accessToken = null;
		FacebookAndroid.user = "200:Other Player";
		try { Login(); } finally { FacebookAndroid.user = user; }
		Assert.Equal("COINS 100", Scene.Text(Player.Lookup(Scene.MenuPath + "/Panel (Main Menu)/Label (Coins)")));
	}

	static void Login() {
		Player.Send(Player.Lookup(Scene.MenuPath), "LogIntoFacebook");
		// && binds tighter than ||, so the loop runs while (i < 600 and not logged in) or i < 2:
		// at least 2 frames even if loginComplete is already true from an earlier login, and at
		// most 600.
		for (int i = 0; i < 600 && !WebInteractions.loginComplete || i < 2; i++) Player.Frame();
	}

	[Fact]
	public void BackupIsRestoredOnAnotherDevice() {
		NewDevice(true);
		Boot();
		PurchaseItems.AddConsumable("nuke", 5);
		PurchaseItems.UnlockUnlockable("arcademode");
		PurchaseItems.Coins = 700;
		// The three backups run as coroutines on the WebInteractions component; Run(1) gives them
		// a second of game time to reach the server.
		WebInteractions web = GameObject.Find("Web Interactions").GetComponent<WebInteractions>();
		web.StartCoroutine(WebInteractions.BackupToServerPurchasedConsumables());
		web.StartCoroutine(WebInteractions.BackupToServerPurchasedUnlockables());
		web.StartCoroutine(WebInteractions.BackupToServerCoinCount());
		Player.Run(1);
		UserInfo info = Saved();
		// A new LocalGUID with the same PlayerGUID makes the saved info look like another
		// device's. The reset clears the local wallet before the info is written back, so the
		// coins, the unlock and a nuke count above the 5 added here must come from the server.
		info.LocalGUID = Guid.NewGuid().ToString();
		Player.Reset(true);
		PlayerPrefs.SetString("UserInfo", JsonSerializer.SerializeToString(info));
		Boot();
		Assert.Equal(8, PurchaseItems.ConsumableItems.Find(c => c.Name == "nuke").Count);
		Assert.True(PurchaseItems.UnlockableItems.Find(u => u.Name == "arcademode").Unlocked);
		Assert.Equal(700, PurchaseItems.Coins);
	}

	[Fact]
	public void PlayerDataInitializationLoadsThePlayersDataAtStart() {
		NewDevice(true);
		Boot();
		// A fresh SendData replaces what the first start left, so the GUID checked below must come
		// from this start's requests.
		ServerInteractions.LocalUserInfoTemp = new SendData();
		server.Players[0].Coins = 321;
		server.Players[0].EmailFriends.Add(new FriendList { Email = "friend@mail.example", Name = "Friend" });
		UserInfo info = Saved();
		info.PlayerGUID = "0"; // this device knows the signed-in player by the Facebook id only
		PlayerPrefs.SetString("UserInfo", JsonSerializer.SerializeToString(info));
		Scene.Build();
		Player.Run(0.1f); // its requests are answered before the start's own sync
		Assert.Equal(server.Players[0].Info.PlayerGUID, ServerInteractions.LocalUserInfoTemp.PlayerGUID);
		Assert.Equal(ErrorType.Success, ServerInteractions.RetrieveChallengeListReturn);
		Assert.Equal("Friend", Assert.Single(ServerInteractions.AllFriendsEmailAndFacebook).Name);
		Assert.Equal(PurchaseItems.ConsumableItems.Count, ServerInteractions.PurchasedConsumables.Count);
		Assert.Equal(PurchaseItems.UnlockableItems.Count, ServerInteractions.PurchasedUnlocables.Count);
		Assert.Equal(321, ServerInteractions.ServerCoinCount);
		for (int i = 0; i < 600 && !WebInteractions.webLoadComplete; i++) Player.Frame();
		Assert.Equal((100, 100, 100), (PurchaseItems.Coins, PlayerPrefs.GetInt("Coins"), server.Players[0].Coins)); // the start still backs up this device's coins
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void PushTokenGoesOutWithThePlayer() {
		NewDevice(true);
		Boot();
		// The token the push plugin reports on the device must be the one stored with the server's
		// player, along with "Android" as its platform.
		Assert.Equal(GameObject.Find("PushWooshPlugin").GetComponent<PushNotificationsAndroid>().getPushToken(), server.Players[0].Info.PushID);
		Assert.Equal("Android", server.Players[0].Info.PushOS);
	}
}
