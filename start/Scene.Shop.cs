// The start's economy objects, as the code finds them: the wallet (PurchaseItems on "Game State Object"), the coin shop
// ("Panel (Purchase Consumables)" under the menu's "Panel (Parent)", which carries ButtonEvents), the power-up picker
// ("Game State Object/PowerUpListController", its list on the menu's "Panel (PowerUps)") and the coin-pack purchase
// manager ("PurchaseManager").
using System.Collections.Generic;
using DataContracts;
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		public const string MenuPath = "nGUIHome/nGUI/Camera/Anchor/Panel (Parent)";
		static readonly string[] powerUps = { "mysteryblock", "randomize", "clearonecolor", "scoremultiplier", "blackhole", "xblock", "timebonus", "fireblock", "bombblock", "nuke" };

		static void Shop() {
			Ensure<PurchaseItems>(Place("Game State Object"));
			Ensure<SoundController>(Place("GameCamPrefab"));
			// NGUI's root scales its pixel units down to the world (2 / screen height).
			if (Player.Lookup("nGUIHome/nGUI") == null) Place("nGUIHome/nGUI").transform.localScale = Vector3.one * (2f / 640f);
			GameObject menu = Place(MenuPath);
			Ensure<UILabel>(Place(MenuPath + "/Panel (Main Menu)/Label (Player Score)"));
			GameObject arcade = Place(MenuPath + "/Panel (Game Modes)/Button (Arcade)");
			Ensure<BoxCollider>(arcade);
			Ensure<NGUIButton>(arcade);
			Ensure<ButtonEvents>(menu);

			// The coin shop: a scroll list of rows, each with a buy button that sends the item's name to the shop.
			GameObject shop = Place(MenuPath + "/Panel (Purchase Consumables)");
			Ensure<UILabel>(Place(MenuPath + "/Panel (Purchase Consumables)/Panel (Content)/Label (Coins)"));
			Ensure<UIButtonScaleOnEnablePanel>(shop);
			ItemsShop items = Ensure<ItemsShop>(shop);
			items.shopList = List(shop);
			items.panelItemPurchased = Hidden(menu, "Panel (Item Purchased)");
			items.panelNotEnoughCoins = Hidden(menu, "Panel (Not Enough Coins)");
			Bumpers(shop, out items.bumperTop, out items.bumperBottom);
			items.shopListObject = Player.Asset(() => Row("PName", "PPrice", "Button (Purchase)", "PowerUpMenuBlock", "Button (Cube)"));
			items.nonConsumableItems.Add(Item("arcademode", "ARCADE MODE", 1000, false));
			int[] packPrices = { 700, 1500, 1700, 2200, 2500, 3000 };
			for (int i = 0; i < packPrices.Length; i++) items.nonConsumableItems.Add(Item("Pack" + (i + 2), "PUZZLE PACK 00" + (i + 1), packPrices[i], false));
			int[] costs = { 50, 50, 100, 100, 200, 50, 100, 100, 100, 200 };
			for (int i = 0; i < powerUps.Length; i++) items.consumableItems.Add(Item(powerUps[i], powerUps[i].ToUpper(), costs[i], true));

			// The power-up picker: rows of held power-ups with add and remove buttons, listed on its panel (in NGUI's pixels).
			GameObject picker = Place("Game State Object/PowerUpListController");
			Ensure<UIButtonScaleOnEnablePanel>(picker);
			PopulatePowerUpList list = Ensure<PopulatePowerUpList>(picker);
			GameObject panel = Place(MenuPath + "/Panel (PowerUps)");
			list.powerupList = List(panel);
			Bumpers(panel, out list.bumperTop, out list.bumperBottom);
			list.powerUpListObject = Player.Asset(() => {
				GameObject row = Row("PName", "PCount", "NumberAdded", "Button (Add)", "Button (Remove)", "PowerUpMenuBlock", "Button (Cube)");
				row.transform.Find("Button (Add)").GetComponent<UIButtonMessagePanelButton_PowerUp>().functionName = "AddPowerup";
				row.transform.Find("Button (Remove)").GetComponent<UIButtonMessagePanelButton_PowerUp>().functionName = "RemovePowerup";
				return row;
			});
			list.powerUpListObjectFacebook = Player.Asset(() => Row("PLine3"));
			list.powerUpListObjectFinalItem = Player.Asset(() => Row("PLine3"));
			foreach (string name in powerUps) list.powerUpPieces.Add(Player.Asset(() => new GameObject(name).AddComponent<PowerUpPiece>()));

			// Coin packs: the billing object carries the billing event listener, so activating it subscribes the listener.
			GameObject manager = Place("PurchaseManager");
			Place(MenuPath + "/Panel (Purchase Coins)");
			GameObject billing = Place("PurchaseManager/AndroidBilling");
			Ensure<AndroidEventListener>(billing);
			billing.SetActiveRecursively(false);
			Ensure<ApplePurchaseManager>(manager);
			AndroidPurchaseManager android = Ensure<AndroidPurchaseManager>(manager);
			android.androidBilling = android.androidEventListener = billing;
			android.purchaseProcessPanel = Place("PurchaseManager/Panel (Purchase Process)");
			android.purchaseProcessPanel.transform.localPosition = Parked; // off the screen until a purchase brings it over the coin panel
			Ensure<SplashPurchaseHide>(Place("PurchaseManager/Panel (Purchase Process)/Button")).splashPanel = android.purchaseProcessPanel.transform;
			Ensure<UILabel>(Place("PurchaseManager/Panel (Purchase Process)/Label"));
		}

		/// <summary>The object at that path, made (with its parents, each at unit local scale) when the scene has none.</summary>
		public static GameObject Place(string path) {
			GameObject go = null;
			string at = "";
			foreach (string name in path.Split('/')) {
				at += (at.Length > 0 ? "/" : "") + name;
				go = Player.Lookup(at) ?? Child(name, go);
			}
			return go;
		}

		// A new object at its parent's place and unit local scale, as in the editor.
		static GameObject Child(string name, GameObject parent) {
			GameObject go = Object(name, parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go;
		}

		public static T Ensure<T>(GameObject go) where T : Component, new() {
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		// A scroll list: a draggable panel holding the list.
		static GameObject List(GameObject panel) {
			GameObject drag = Child("Panel (List)", panel);
			drag.AddComponent<UIDraggablePanel>();
			return Child("List", drag);
		}

		static void Bumpers(GameObject panel, out GameObject top, out GameObject bottom) {
			top = Child("BumperTop", panel);
			top.transform.localPosition = new Vector3(0, 200, 0);
			bottom = Child("BumperBottom", panel);
			bottom.transform.localPosition = new Vector3(0, -200, 0);
		}

		// A message panel parked above the screen until the shop moves it in.
		static GameObject Hidden(GameObject menu, string name) {
			GameObject go = Child(name, menu);
			go.transform.localPosition = Parked;
			return go;
		}

		static ShopItem Item(string name, string displayName, int cost, bool consumable) {
			return Player.Asset(() => {
				ShopItem s = new GameObject(name).AddComponent<ShopItem>();
				s.displayName = displayName;
				s.cost = cost;
				s.consumable = consumable;
				return s;
			});
		}

		// A list row prefab: each named child gets what the list builders look for on it.
		static GameObject Row(params string[] children) {
			GameObject row = new GameObject("Item");
			foreach (string name in children) {
				GameObject c = Object(name, row);
				if (name == "PName" || name == "PPrice" || name == "PCount" || name == "NumberAdded") c.AddComponent<UILabel>();
				if (name == "PName" || name == "Button (Cube)") c.AddComponent<ToolTipShow>();
				if (name == "Button (Purchase)") c.AddComponent<UIButtonMessagePanelButton_ItemShop>();
				if (name == "Button (Add)" || name == "Button (Remove)") c.AddComponent<UIButtonMessagePanelButton_PowerUp>();
				if (name == "PowerUpMenuBlock") { c.AddComponent<ConstantForce>(); c.AddComponent<MenuBlockHandler>(); }
				if (name == "PLine3") { Goes(c, 1, null); Goes(c, 2, null); }
			}
			return row;
		}
	}
}
