/*
 * Plays Puzzle mode from the menu: the pack list, a bought pack, two puzzles won and lost on move
 * counts, and retries. OpenPacks resets a returning player, builds the scene, unlocks Pack2 when
 * asked, switches selection to tap, opens the Puzzle panel and runs one second. Play then picks
 * the first pack's row and a puzzle row. Rows lists only active rows, so the indices count visible
 * entries. The HUD's move label shows one mark per move: ~ for a move left and X for a used one.
 */
using System.Linq;
using Achievement;
using Start;
using UnityEngine;
using Xunit;

// Puzzle mode from its menu panels: the packs, a puzzle played to a win or a loss, and a retry.
public class PuzzleTests
{
	static GameObject Menu { get { return Player.Lookup(Scene.MenuPath); } }
	static string Text(string path) { return Scene.Text(Player.Lookup(path)); }
	static bool Visible(string panel) { return Player.Lookup(panel).GetComponent<UIButtonScaleOnEnablePanel>().visible; }
	static GamePiece At(int row, int column) { return RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Row == row && g.SnappingBox.Column == column); }
	static void Tap(params GamePiece[] pieces) { foreach (GamePiece g in pieces) Scene.Tap(Camera.main.WorldToScreenPoint(g.Piece.position)); }
	static string Label(Transform row, string child) { return row.Find(child).GetComponentInChildren<UILabel>().text; }

	/// <summary>The showing rows of a list panel.</summary>
	static Transform[] Rows(string panel) {
		return Player.Lookup(panel + "/Panel (List)/List").transform.Cast<Transform>().Where(r => r.gameObject.active).ToArray();
	}

	/// <summary>A returning player (tap selection) opens the packs from the Puzzle mode button, the first pack unlocked or not.</summary>
	static void OpenPacks(bool unlocked) {
		Player.Reset(true);
		PlayerPrefs.SetInt("FirstTime", 1);
		Scene.Build();
		Player.Frame();
		// The unlock happens after the first frame and before the pack list opens, so the first
		// pack shows as playable.
		if (unlocked) PurchaseItems.UnlockUnlockable("Pack2");
		Player.Send(Menu, "UpdateSelectionModeToggle");
		Scene.Click(Player.Lookup("Panel (Game Modes)/Button (Puzzle)"));
		Player.Run(1);
	}

	/// <summary>From the packs, the first pack's row, then that puzzle's row.</summary>
	static void Play(int puzzle) {
		Scene.Click(Rows("Panel (Puzzle1)")[0].Find("Button (Play)").gameObject);
		Player.Run(1);
		Scene.Click(Rows("Panel (Puzzle2)")[puzzle].Find("Button (Play)").gameObject);
		Player.Run(1);
	}

	[Fact]
	public void PacksShowTheirProgressAndALockedOneItsPriceAndTheShop() {
		OpenPacks(false);
		Transform pack = Rows("Panel (Puzzle1)")[0];
		Assert.Equal(6, Rows("Panel (Puzzle1)").Length);
		Assert.Equal("[C11B17]Puzzle Pack 001[-]", Label(pack, "Button (Play)"));
		// The locked pack's title carries colour markup and its purchase button shows a price of
		// 700 coins.
		Assert.Equal("Unlock w/ 700 Coins", Label(pack, "Button (Purchase)"));
		Scene.Click(pack.Find("Button (Play)").gameObject);
		Player.Run(1);
		// Play on a locked pack opens the shop instead of the puzzle list.
		Assert.False(Visible("Panel (Puzzle2)"));
		Assert.True(Visible("Panel (Purchase Consumables)"));

		// A fresh player's 100 coins plus 600 make the 700 price, so the purchase leaves 0.
		PurchaseItems.AddCoins(600);
		Scene.Click(Rows("Panel (Purchase Consumables)").Select(r => r.Find("Button (Purchase)"))
			.First(b => b.GetComponent<UIButtonMessagePanelButton_ItemShop>().sendString == "Pack2").gameObject);
		Player.Run(1);
		Scene.Click(Player.Lookup("Panel (Game Modes)/Button (Puzzle)"));
		Player.Run(1);
		pack = Rows("Panel (Puzzle1)")[0];
		Assert.Equal("Puzzle Pack 001", Label(pack, "Button (Play)"));
		Assert.Equal("0 of 2 Complete", Label(pack, "Label (Summary)"));
		Assert.False(pack.Find("Button (Purchase)").gameObject.active);
		Assert.Equal(0, PurchaseItems.Coins);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void APuzzleIsWonByClearingItWithinItsMovesAndLostWhenTheyRunOut() {
		OpenPacks(true);
		PurchaseItems.AddFacebookLoginConsumables(); // three of each in stock
		Play(0);
		// The first puzzle allows one move and holds four pieces.
		Assert.Equal("1 MOVE", Text("GameCamPrefab/AccomplishmentText"));
		Assert.Equal("Moves ~", Text("HUD/PuzzleMoves"));
		Assert.Equal(4, RunGameBoardObjects.GamePieces.Count);
		// One tapped chain of all four pieces clears the board within the single move.
		Tap(At(1, 1), At(1, 2), At(2, 2), At(2, 1)); // four circles
		Player.Run(3);
		Assert.Equal("COMPLETE", Text("Label (PuzzleWin)"));
		Assert.Equal(1, AchievementManager.Instance.GetAchievementState("Ach10Puzz").progressValue);
		Scene.Click(Player.Lookup("Panel (Game Modes)/Button (Puzzle)"));
		Player.Run(1);
		Assert.Equal("1 of 2 Complete", Label(Rows("Panel (Puzzle1)")[0], "Label (Summary)"));

		Play(1);
		Assert.Equal("Moves ~ ~", Text("HUD/PuzzleMoves"));
		Tap(At(1, 1), At(2, 1)); // a swirl then a moon: a dead block for a move
		Player.Run(1);
		Tap(At(1, 2), At(2, 2));
		Player.Run(3);
		Assert.Equal("INCOMPLETE", Text("Label (PuzzleWin)"));
		// A lost puzzle leaves the puzzle achievement at 1.
		Assert.Equal(1, AchievementManager.Instance.GetAchievementState("Ach10Puzz").progressValue);
		Scene.Click(Player.Lookup("Panel (Game Summary)/Button (PuzzleNext)"));
		Player.Run(1);
		// Puzzle 1 is marked complete, and the unplayed puzzle 2 is flagged NEW.
		Assert.Equal(new[] { "Puzzle 1 Complete", "Puzzle 2  [7FFF00]NEW[-]" }, Rows("Panel (Puzzle2)").Select(r => Label(r, "Button (Play)")));
		// None of the three of each item was spent by playing puzzles.
		Assert.True(PurchaseItems.ConsumableItems.All(c => c.Count == 3));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RetryRebuildsTheSameLayoutWithFullMoves() {
		OpenPacks(true);
		Play(1);
		// The layout string joins each piece's first look name with its box name, in list order.
		string layout = string.Join(" ", RunGameBoardObjects.GamePieces.Select(g => g.TheBlock.BlockPrefabs[0].name + g.SnappingBoxName));
		Tap(At(1, 1), At(1, 2), At(1, 3), At(1, 4)); // the swirls
		Player.Run(2);
		Assert.Equal("Moves X ~", Text("HUD/PuzzleMoves"));
		GameObject hud = Player.Lookup("HUD");
		// The game is paused first, then retried, and the time scale must be 1 again after the
		// retry.
		Player.Send(hud, "PauseGame");
		Player.Send(hud, "RetryPuzzle");
		Player.Run(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(layout, string.Join(" ", RunGameBoardObjects.GamePieces.Select(g => g.TheBlock.BlockPrefabs[0].name + g.SnappingBoxName)));
		Assert.Equal("Moves ~ ~", Text("HUD/PuzzleMoves"));

		Tap(At(1, 1), At(2, 1));
		Player.Run(1);
		Tap(At(1, 2), At(2, 2));
		Player.Run(3);
		Scene.Click(Player.Lookup("Panel (Game Summary)/Button (Retry)"));
		Player.Run(1);
		Assert.Equal(layout, string.Join(" ", RunGameBoardObjects.GamePieces.Select(g => g.TheBlock.BlockPrefabs[0].name + g.SnappingBoxName)));
		Assert.Equal("Moves ~ ~", Text("HUD/PuzzleMoves"));
		Tap(At(1, 1), At(1, 2), At(1, 3), At(1, 4), At(2, 4)); // the swirls, then a moon: the bad link costs one move, not two
		Player.Run(1);
		Assert.Equal("Moves X ~", Text("HUD/PuzzleMoves"));
		Assert.Empty(Player.Errors);
	}
}
