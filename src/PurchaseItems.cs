using UnityEngine;
using System.Collections.Generic;
using DataContracts;

/// <summary>
/// The player's coins, power-up stock, unlockables and coin packs. Sits on "Game State Object",
/// loads from PlayerPrefs in Awake and saves on every change.
/// </summary>
public class PurchaseItems : MonoBehaviour {
	// Anything but "Full" is the free edition: its unlockables start locked and its coin packs are the "L" ones.
	public static string GameVersion = "Lite";
	public static List<Consumable> ConsumableItems;
	public static List<Unlockable> UnlockableItems;
	public static List<CoinPack> PurchasedCoinPacks;
	public static List<CoinPackConsumableItem> CoinPackConsumableItems;
	private static List<ShopBackup> _shopItemsBackup;
	private static int _coins;

	// [i,0] consumable name, [i,1] name of the power-up prefab a puzzle lists; the prefabs carry the consumable names.
	public string[,] AllConsumablesWithPrefabNames;

	private static string[] _consumables = { "mysteryblock", "randomize", "clearonecolor", "scoremultiplier", "blackhole", "xblock", "timebonus", "fireblock", "bombblock", "nuke" };
	private static string[] _displayNames = { "MYSTERY BLOCK", "RANDOMIZE", "CLEAR 1 COLOR", "SCORE MULTIPLIER", "BLACK HOLE", "X BLOCK", "TIME BONUS", "FIRE BLOCK", "BLAST", "NUKE" };
	private static string[] _unlockables = { "adfree", "arcademode", "facebookPostForCoins", "twitterPostForCoins", "Pack2", "Pack3", "Pack4", "Pack5", "Pack6", "Pack7" };
	private static int[] _coinPackCoins = { 2500, 25000, 75000 };

	public static int Coins {
		get { return _coins; }
		set { _coins = value; PlayerPrefs.SetInt("Coins", value); }
	}

	void Awake() {
		AllConsumablesWithPrefabNames = new string[_consumables.Length, 2];
		for (int i = 0; i < _consumables.Length; i++) {
			AllConsumablesWithPrefabNames[i, 0] = AllConsumablesWithPrefabNames[i, 1] = _consumables[i];
		}
		_coins = PlayerPrefs.GetInt("Coins", 100);
		ConsumableItems = Load<Consumable>("ConsumableItems");
		if (ConsumableItems == null) { RefillConsumableItems(); }
		UnlockableItems = Load<Unlockable>("UnlockableItems");
		if (UnlockableItems == null) { ResetUnlockables(); }
		PurchasedCoinPacks = Load<CoinPack>("PurchasedCoinPacks") ?? new List<CoinPack>();
		_shopItemsBackup = Load<ShopBackup>("ShopItemsBackup") ?? new List<ShopBackup>();
	}

	private static List<T> Load<T>(string key) {
		string json = PlayerPrefs.GetString(key, "none");
		return json.StartsWith("[") ? JsonSerializer.DeserializeFromString<List<T>>(json) : null;
	}

	private static void Save<T>(string key, List<T> list) {
		PlayerPrefs.SetString(key, JsonSerializer.SerializeToString(list));
	}

	public static void AddCoins(int coins) {
		Coins += coins;
	}

	public static void RemoveCoins(int coins) {
		Coins -= coins;
	}

	public static void ResetCoins() {
		Coins = 100;
	}

	public static void AddConsumable(string name, int count) {
		ConsumableItems.Find(c => c.Name == name).Count += count;
		Save("ConsumableItems", ConsumableItems);
	}

	public static void RemoveConsumable(string name, int count) {
		Consumable c = ConsumableItems.Find(i => i.Name == name);
		c.Count = System.Math.Max(0, c.Count - count);
		Save("ConsumableItems", ConsumableItems);
	}

	// A new player's stock: every power-up listed, none held.
	public static void RefillConsumableItems() {
		ConsumableItems = new List<Consumable>();
		for (int i = 0; i < _consumables.Length; i++) {
			ConsumableItems.Add(new Consumable { Name = _consumables[i], DisplayName = _displayNames[i], Count = 0 });
		}
		Save("ConsumableItems", ConsumableItems);
	}

	// The Facebook login bonus: "30 FREE POWER UPS", three of each.
	public static void AddFacebookLoginConsumables() {
		foreach (Consumable c in ConsumableItems) {
			c.Count += 3;
		}
		Save("ConsumableItems", ConsumableItems);
	}

	// The full edition comes with its content unlocked; the post-for-coins rewards stay unclaimed.
	public static void ResetUnlockables() {
		UnlockableItems = new List<Unlockable>();
		foreach (string name in _unlockables) {
			UnlockableItems.Add(new Unlockable { Name = name, Unlocked = GameVersion == "Full" && !name.EndsWith("ForCoins") });
		}
		Save("UnlockableItems", UnlockableItems);
	}

	public static void UnlockUnlockable(string name) {
		UnlockableItems.Find(u => u.Name == name).Unlocked = true;
		Save("UnlockableItems", UnlockableItems);
	}

	public static void AddItemToShopItemsBackup(ShopBackup item) {
		_shopItemsBackup.Add(item);
		Save("ShopItemsBackup", _shopItemsBackup);
	}

	public static void FillCoinPackConsumableItems() {
		CoinPackConsumableItems = new List<CoinPackConsumableItem>();
		foreach (string edition in new string[] { "F", "L" }) {
			for (int i = 0; i < _coinPackCoins.Length; i++) {
				CoinPackConsumableItems.Add(new CoinPackConsumableItem { PackID = edition + (i + 1), PackName = (edition == "F" ? "full" : "lite") + ".coins" + _coinPackCoins[i] });
			}
		}
	}

	// Called only when the store reports a purchase: grants the pack's coins and keeps the record.
	public static void AddPurchasedCoinPack(string productId) {
		if (CoinPackConsumableItems == null || CoinPackConsumableItems.Count == 0) { FillCoinPackConsumableItems(); }
		CoinPackConsumableItem pack = CoinPackConsumableItems.Find(p => p.PackName == productId);
		if (pack == null) { return; }
		PurchasedCoinPacks.Add(new CoinPack { LongName = productId });
		Save("PurchasedCoinPacks", PurchasedCoinPacks);
		AddCoins(_coinPackCoins[pack.PackID[1] - '1']);
	}
}

public class CoinPack {
	public string LongName { get; set; }
}

public class CoinPackConsumableItem {
	public string PackID { get; set; }
	public string PackName { get; set; }
}
