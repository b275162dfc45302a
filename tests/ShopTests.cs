/*
 * Exercises the coin shop, the older shop panel, coin packs, the power-up picker and the saved
 * wallet through the start's scene. Each test calls NewGame, which resets the device, builds the
 * scene and runs half a second before returning the menu root. Tests then drive panels with
 * Player.Send messages and Scene.Click, and step time with Player.Run so tweens and purchase flows
 * can finish. Row finds a list entry's button by the item string that button sends, so tests can
 * click items by name whatever their order. Results are read from PurchaseItems, GameState, panel
 * positions and the Errors list Player collects.
 */
using System.Linq;
using DataContracts;
using Start;
using UnityEngine;
using Xunit;

// The economy: coin shop, coin packs, power-up picking and the saved wallet, through the start's scene.
public class ShopTests
{
	/// <summary>
	/// The shop's rows sit under its "Panel (List)/List" child.
	/// </summary>
	const string Shop = Scene.MenuPath + "/Panel (Purchase Consumables)";

	/// <summary>
	/// Returns the menu root so a test can send it messages directly, as the coin pack test does.
	/// </summary>
	static GameObject NewGame() {
		Player.Reset(true);
		Scene.Build();
		Player.Run(0.5f);
		return Player.Lookup(Scene.MenuPath);
	}

	// The buy button of the listed row that sells this item, or null when no row does.
	static GameObject Row(string listPath, string button, string item) {
		// Only active rows that have the named button count. The item name comes from whichever of
		// the two button component types the button carries; ?. yields null for a missing
		// component, so ?? falls through to the other type.
		return Player.Lookup(listPath).transform.Cast<Transform>().Where(r => r.gameObject.active && r.Find(button) != null)
			.Select(r => r.Find(button).gameObject)
			.FirstOrDefault(b => (b.GetComponent<UIButtonMessagePanelButton_ItemShop>()?.sendString ?? b.GetComponent<UIButtonMessagePanelButton_PowerUp>()?.sendString) == item);
	}

	[Fact]
	public void CoinShopSellsOnlyWhatTheCoinsCover() {
		NewGame();
		Player.Send(Player.Lookup(Shop), "PanelEnable");
		Player.Run(0.5f);
		string list = Shop + "/Panel (List)/List";
		// With the starting 100 coins the arcade mode purchase fails: the coins stay, nothing
		// unlocks, and the not-enough panel is expected at y 170.
		Scene.Click(Row(list, "Button (Purchase)", "arcademode"));
		Player.Run(0.3f);
		Assert.Equal(100, PurchaseItems.Coins);
		Assert.False(PurchaseItems.UnlockableItems.Find(u => u.Name == "arcademode").Unlocked);
		Assert.Equal(170, Player.Lookup(Scene.MenuPath + "/Panel (Not Enough Coins)").transform.localPosition.y);

		// 100 + 1100 = 1200 coins must pay for the nuke and then arcade mode exactly, since the
		// wallet ends at 0. The bought row then leaves the list and the Arcade button becomes
		// enabled.
		PurchaseItems.AddCoins(1100);
		Scene.Click(Row(list, "Button (Purchase)", "nuke"));
		Player.Run(0.3f);
		Scene.Click(Row(list, "Button (Purchase)", "arcademode"));
		// The longer run gives both message panels time to settle at y 2000 before they are
		// checked.
		Player.Run(1.5f);
		Assert.Equal(0, PurchaseItems.Coins);
		Assert.Equal(1, PurchaseItems.ConsumableItems.Find(c => c.Name == "nuke").Count);
		Assert.Null(Row(list, "Button (Purchase)", "arcademode"));
		Assert.True(Player.Lookup(Scene.MenuPath + "/Panel (Game Modes)/Button (Arcade)").GetComponent<NGUIButton>().isEnabled);
		Assert.Equal(2000, Player.Lookup(Scene.MenuPath + "/Panel (Item Purchased)").transform.localPosition.y);
		Assert.Equal(2000, Player.Lookup(Scene.MenuPath + "/Panel (Not Enough Coins)").transform.localPosition.y);
		Scene.Click(Player.Lookup(Shop + "/Button (Back)"));
		Assert.Equal("COINS 0", Scene.Text(Player.Lookup("Panel (Main Menu)/Label (Coins)")));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void OlderShopOffersAnItemOnlyWhenTheCoinsCoverIt() {
		NewGame();
		GameObject shop = Player.Lookup("PanelController/ShopPanel");
		// The older panel is driven only by messages. Without enough coins it shows the message
		// text, and its buy button must not open the transaction window.
		Player.Send(shop, "BuyArcadeMode");
		Assert.Equal("You do not have enough coins for this purchase", Scene.Text(Player.Lookup("ShopPanel/MessageWindow/MessageDescription")));
		Player.Send(shop, "MessageWindowBuyBtn");
		Assert.False(Player.Lookup("ShopPanel/ProcessTransactionWindow").active);

		// 100 + 900 = 1000 coins covers arcade mode here. The test expects the transaction window
		// to open, not an immediate unlock.
		PurchaseItems.AddCoins(900);
		Player.Send(shop, "BuyArcadeMode");
		Player.Send(shop, "MessageWindowBuyBtn");
		Assert.True(Player.Lookup("ShopPanel/ProcessTransactionWindow").active);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void CoinPackGrantsCoinsOnlyWhenPaid() {
		GameObject menu = NewGame();
		// With nextPurchasePays unset, the pack reports failure after the 4 seconds and the wallet
		// stays at 100. The panel's button then moves the panel to y 2000.
		Player.Send(menu, "PurchaseCoinPack2");
		Player.Run(4f);
		Assert.Equal(100, PurchaseItems.Coins);
		Assert.StartsWith("Purchase Failed", Scene.Text(Player.Lookup("PurchaseManager/Panel (Purchase Process)/Label")));
		Scene.Click(Player.Lookup("PurchaseManager/Panel (Purchase Process)/Button"));
		Assert.Equal(2000, Player.Lookup("PurchaseManager/Panel (Purchase Process)").transform.position.y);

		// With the flag set, the same pack adds 25000 coins: 100 + 25000 = 25100.
		IABAndroid.nextPurchasePays = true;
		Player.Send(menu, "PurchaseCoinPack2");
		Player.Run(4f);
		Assert.Equal(25100, PurchaseItems.Coins);
		Assert.StartsWith("Purchase Successful", Scene.Text(Player.Lookup("PurchaseManager/Panel (Purchase Process)/Label")));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void PowerUpPickerListsHeldPowerUpsAndCapsThePicks() {
		NewGame();
		PurchaseItems.AddConsumable("nuke", 2);
		PurchaseItems.AddConsumable("xblock", 1);
		PurchaseItems.AddConsumable("timebonus", 1);
		GameState.SelectedGameMode = GameState.GameMode.Freeplay;
		// The selection is static, so picks from an earlier test are cleared first.
		GameState.SelectedConsumableItems.Clear();
		string picker = "Game State Object/PowerUpListController";
		Player.Send(Player.Lookup(picker), "PanelEnable");
		Player.Run(0.5f);
		string list = "Panel (PowerUps)/Panel (List)/List";
		// Timebonus is held but not listed in Freeplay, and randomize, which is not held, has no
		// row either.
		Assert.Null(Row(list, "Button (Add)", "timebonus"));
		Assert.Null(Row(list, "Button (Add)", "randomize"));
		// Clicks add nuke, nuke, xblock, xblock. Only one xblock is held and the fourth click adds
		// nothing, so three picks remain.
		for (int i = 0; i < 4; i++) Scene.Click(Row(list, "Button (Add)", i < 2 ? "nuke" : "xblock"));
		Assert.Equal(new[] { "nuke", "nuke", "xblock" }, GameState.SelectedConsumableItems.Select(c => c.Name));
		// Remove takes off one nuke and keeps the rest in order.
		Scene.Click(Row(list, "Button (Remove)", "nuke"));
		Assert.Equal(new[] { "nuke", "xblock" }, GameState.SelectedConsumableItems.Select(c => c.Name));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void WalletSurvivesARestart() {
		NewGame();
		PurchaseItems.AddCoins(400);
		PurchaseItems.AddConsumable("blackhole", 2);
		PurchaseItems.UnlockUnlockable("Pack3");
		Consumable before = PurchaseItems.ConsumableItems.Find(c => c.Name == "blackhole");
		Scene.Build();
		Player.Frame();
		// 100 starting coins + 400 = 500 after the rebuild. NotSame shows the consumable list was
		// rebuilt from the saved state rather than kept in memory.
		Assert.Equal(500, PurchaseItems.Coins);
		Assert.NotSame(before, PurchaseItems.ConsumableItems.Find(c => c.Name == "blackhole"));
		Assert.Equal(2, PurchaseItems.ConsumableItems.Find(c => c.Name == "blackhole").Count);
		Assert.True(PurchaseItems.UnlockableItems.Find(u => u.Name == "Pack3").Unlocked);
		Assert.Empty(Player.Errors);
	}
}
