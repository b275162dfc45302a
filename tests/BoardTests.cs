/*
 * Plays the Timed, Freeplay and Arcade modes from the menu's mode buttons and checks the board,
 * HUD and summary. Play resets the player, seeds the random numbers with 3, builds the scene and
 * lets a test change prefabs or prefs before the first frame. It then starts the game and runs 12
 * s. The helpers find pieces by row and column, project them to screen points for taps and drags,
 * and search the live board for a chain or a ring to play. PowerUpTests reuses these helpers
 * through a static import.
 */
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

// The board's jobs in the Timed, Freeplay and Arcade modes, played from the mode buttons with taps and draws on the screen.
public class BoardTests
{
	static GameObject Menu { get { return Player.Lookup("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)"); } }
	internal static GameObject Board { get { return Player.Lookup("Game Board"); } }
	static string Text(string path) { return Scene.Text(Player.Lookup(path)); }
	/// <summary>
	/// Returns null when no piece sits in that box, which lets Ring skip pieces on the board's
	/// edge.
	/// </summary>
	internal static GamePiece At(int row, int column) { return RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Row == row && g.SnappingBox.Column == column); }
	internal static Vector3 Screen(GamePiece g) { return Camera.main.WorldToScreenPoint(g.Piece.position); }
	/// <summary>
	/// Taps go in argument order, and Ring's closing tap on its first neighbour depends on that
	/// order.
	/// </summary>
	internal static void Tap(params GamePiece[] pieces) { foreach (GamePiece g in pieces) Scene.Tap(Screen(g)); }

	/// <summary>A returning player starts a game from the mode's button, the scene arranged first, and 12 s pass.</summary>
	internal static void Play(string mode, System.Action arrange = null) {
		Player.Reset(true);
		PlayerPrefs.SetInt("FirstTime", 1);
		// A fixed seed keeps the layout the same from run to run, so Chain and Ring find the
		// pieces the assertions count on.
		Random.Seed(3);
		Scene.Build();
		// This runs after Scene.Build and before the first Player.Frame, so prefab and pref edits
		// are in place before that frame.
		if (arrange != null) arrange();
		Player.Frame();
		Player.Send(Menu, "UpdateSelectionModeToggle"); // a new player's selection: tap
		Player.Send(Menu, mode + "Button");
		Player.Send(Menu, "StartGame");
		Player.Run(12);
	}

	/// <summary>Pieces come only in these looks.</summary>
	internal static void Looks(params string[] looks) {
		Block block = RunGameBoardObjects.gamePiecePrefab.GetComponent<Block>();
		// Filters the shared prefab's list by name, in place. Pieces made from it afterwards pick
		// only from the kept looks.
		block.BlockPrefabs = block.BlockPrefabs.Where(t => looks.Contains(t.name)).ToArray();
	}

	/// <summary>Seated pieces a chain can take, each linking to the one before: same colour or shape, next to it.</summary>
	internal static List<GamePiece> Chain(int n, List<GamePiece> chain = null) {
		chain = chain ?? new List<GamePiece>();
		// Reaching n ends the recursion, so Chain(0) returns an empty list.
		if (chain.Count == n) return chain;
		GamePiece last = chain.LastOrDefault();
		// Backtracking search. A candidate must have a LightningAnchor, sit exactly on its
		// snapping box's position and not be in the chain yet. After the first piece, each one
		// must lie within 6 of the last and share its colour or shape. A dead end removes the
		// piece and tries the next one, and null means no chain of length n grows from this
		// prefix. Within the step of 4 used by the wrong-link search below, 6 admits a straight
		// neighbour (4) and a diagonal one (about 5.66), but not a piece two cells away (8).
		foreach (GamePiece g in RunGameBoardObjects.GamePieces.Where(g => g.LightningAnchor != null && g.Piece.position == g.SnappingBox.Position && !chain.Contains(g)).ToList()) {
			if (last != null && (Vector3.Distance(g.Piece.position, last.Piece.position) > 6
				|| g.TheBlock.TheBlockColor != last.TheBlock.TheBlockColor && g.TheBlock.TheBlockShape != last.TheBlock.TheBlockShape)) continue;
			chain.Add(g);
			if (Chain(n, chain) != null) return chain;
			chain.Remove(g);
		}
		return null;
	}

	/// <summary>A piece and the four around it (above, right, below, left) that a chain can circle it with.</summary>
	internal static GamePiece[] Ring() {
		foreach (GamePiece g in RunGameBoardObjects.GamePieces) {
			int r = g.SnappingBox.Row, c = g.SnappingBox.Column;
			GamePiece[] ring = { g, At(r + 1, c), At(r, c + 1), At(r - 1, c), At(r, c - 1) };
			// Only the four neighbours need a LightningAnchor. The centre may be any piece, so a
			// test can replace it with a bomb or mystery block.
			if (ring.Skip(1).All(n => n != null && n.LightningAnchor != null)) return ring;
		}
		return null;
	}

	[Fact]
	public void TimedGameFillsCountsDownAndEndsInTheSummary() {
		Play("Timed", () => { PlayerPrefs.SetInt("highScore", 100); Looks("greenCircle", "greenMoon"); });
		// Play ran 12 s after the start, so this is Time.time at the game's start.
		float start = Time.time - 12;
		Assert.Equal(40, RunGameBoardObjects.GamePieces.Count(g => g.SnappingBoxName != "Wait"));
		Tap(Chain(10).ToArray());
		Player.Run(2);
		UIProgressBar bar = Player.Lookup("HUD/TimedModeBar").GetComponent<UIProgressBar>();
		// 240 s drain four times as fast once the 3 s intro is over; a 10-block chain adds 10 x 2 + 8 s.
		Assert.InRange(bar.Value * 240 / 0.86f + 4 * (Time.time - start - 3), 267.5f, 268.5f);
		int coins = PurchaseItems.Coins;
		Player.Run(60);
		// 60 s more is past the timer, so the end text shows; 12 s later the summary has replaced
		// the game.
		Assert.Equal("TIME'S UP", Text("GameCamPrefab/AccomplishmentText"));
		Player.Run(12);
		Assert.Equal(GameState.GameMode.MainMenu, GameState.CurrentGameMode);
		Assert.Equal("TIMED MODE", Text("Label (Mode)"));
		Assert.Equal("Score  10000", Text("Label (Score)"));
		Assert.Equal("10000", Text("Panel (Main Menu)/Label (Player Score)"));
		// The bonus label must match the coins actually gained over the game.
		Assert.Equal("COIN BONUS  " + (PurchaseItems.Coins - coins), Text("Button (Coin Block)/Label"));
		Assert.True(Player.Lookup("Panel (Game Summary)/Button (Next)").active);
		// After a Timed game the summary shows Next and hides Retry.
		Assert.False(Player.Lookup("Panel (Game Summary)/Button (Retry)").active);
		Player.Send(Menu, "TimedButton"); // a second game: its chains add time at the full multiplier again
		Player.Send(Menu, "StartGame");
		Player.Run(12);
		start = Time.time - 12;
		Tap(Chain(10).ToArray());
		Player.Run(2);
		Assert.InRange(bar.Value * 240 / 0.86f + 4 * (Time.time - start - 3), 267.5f, 268.5f);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FreeplayEndsWhenTheFullBoardHasNoMoveLeft() {
		// Every spawned piece is dead, so the full board has no move and Freeplay has to end on
		// its own.
		Play("Freeplay", () => RunGameBoardObjects.gamePiecePrefab = RunGameBoardObjects.deadGamePiecePrefab);
		Player.Run(5);
		Assert.Equal("NO MOVES", Text("GameCamPrefab/AccomplishmentText"));
		Scene.Click(Player.Lookup("HUD/PauseButton")); // the end has begun: no pause, so no quit ends it a second time
		Scene.Click(Player.Lookup("Panel (Pause)/Button (Quit)"));
		Player.Run(12);
		Assert.Equal("FREEPLAY MODE", Text("Label (Mode)"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ArcadeIsLockedUntilUnlockedLevelsUpOnItsGoalAndEndsWhenFull() {
		Play("Arcade", () => {
			Looks("greenCircle");
			NGUIButton arcade = Player.Lookup("Button (Arcade)").GetComponent<NGUIButton>();
			Player.Run(1);
			Assert.False(arcade.isEnabled);
			PurchaseItems.UnlockUnlockable("arcademode");
			Player.Send(Menu, "OnEnable");
			Player.Run(1);
			Assert.True(arcade.isEnabled);
		});
		Assert.Equal("0/15", Text("HUD/ArcadeProgress"));
		Player.Run(10);
		Player.Send(Player.Lookup("Game State Object"), "ChangeTapMode"); // to draw
		// Drawing all 15 pieces in one drag meets level 1's goal of 15.
		Scene.Drag(Chain(15).Select(Screen).ToArray());
		Player.Run(3);
		Assert.Equal(2, RunGameBoardObjects.LevelArcadeMode);
		Assert.Equal("LEVEL 2", Text("GameCamPrefab/AccomplishmentText"));
		Assert.Equal("0/30", Text("HUD/ArcadeProgress"));
		// Level 2 raises the goal to 30 and spawns a piece every 0.8 s, checked to three decimals.
		Assert.Equal(0.8f, RunGameBoardObjects.TimeBetweenGamePieceSpawns, 3);
		Player.Run(40); // left to fill, the board ends the game
		Assert.Equal("ARCADE MODE", Text("Label (Mode)"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ChainsClearByTapAndByDrawAndAWrongLinkLeavesADeadBlock() {
		Play("Timed", () => Looks("greenCircle", "greenMoon", "redMoon", "redSwirl"));
		List<GamePiece> chain = Chain(4);
		Tap(chain.ToArray());
		Player.Run(3);
		// A tapped chain of 4 pieces scores 1000 here, 250 a piece.
		Assert.Equal(1000, GameState.CurrentScore);
		Assert.DoesNotContain(chain[0], RunGameBoardObjects.GamePieces);
		Scene.Drag(Chain(4).Select(Screen).ToArray()); // a finger held down in tap mode links nothing more
		Player.Run(3);
		Assert.Equal(1000, GameState.CurrentScore);
		Player.Send(Player.Lookup("Game State Object"), "ChangeTapMode"); // to draw
		Scene.Drag(Chain(5).Select(Screen).ToArray());
		Player.Run(3);
		// Five drawn pieces add 5 x 250 x 2 = 2500 to the 1000, making 3500.
		Assert.Equal(1000 + 5 * 250 * 2, GameState.CurrentScore);
		List<GamePiece> seated = RunGameBoardObjects.GamePieces.Where(g => g.LightningAnchor != null && g.Piece.position == g.SnappingBox.Position).ToList();
		// This picks two seated pieces 4 apart that share neither colour nor shape, so a link
		// between them is a wrong link.
		GamePiece[] pair = seated.SelectMany(a => seated.Where(g => Vector3.Distance(g.Piece.position, a.Piece.position) == 4
			&& g.TheBlock.TheBlockColor != a.TheBlock.TheBlockColor && g.TheBlock.TheBlockShape != a.TheBlock.TheBlockShape).Select(g => new[] { a, g })).First();
		GamePiece a = pair[0], b = pair[1];
		Scene.Drag(new[] { Screen(a), Screen(b) });
		Player.Run(1);
		Assert.Equal(Block.BlockShape.Dead, b.TheBlock.TheBlockShape);
		// The score stays at 3500: the wrong link turns b dead and earns nothing.
		Assert.Equal(1000 + 2500, GameState.CurrentScore);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void EncirclingCapturesTheBombInside() {
		Play("Timed", () => Looks("greenCircle"));
		GamePiece[] ring = Ring();
		// The centre becomes a bomb before the ring closes around it.
		Board.GetComponent<BombBlock>().ReplaceWithBombBlock2(ring[0]);
		Player.Run(1);
		// Tapping the first neighbour again closes the loop.
		Tap(ring[1], ring[2], ring[3], ring[4], ring[1]);
		Player.Run(3);
		Stats stats = Player.Lookup("Achievements/LevelStats").GetComponent<Stats>();
		Assert.Equal(5, stats._blocksCircled);
		Assert.Equal(1, stats._bombsDestroyed);
		Assert.Equal(1, PurchaseItems.ConsumableItems.Find(p => p.Name == "bombblock").Count); // captured into a free HUD slot
		// 500 + 5000 + 1000 = 6500 in all.
		Assert.Equal(5 * 100 + 5000 + 4 * 250, GameState.CurrentScore);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ABombCountsDownInThreeStagesThenLeavesDeadBlocksAroundIt() {
		Play("Timed");
		GameObject normal = RunGameBoardObjects.gamePiecePrefab;
		// The prefab is swapped for one frame only, so the refill of the box at (8, 3) takes the
		// bomb prefab and later spawns are normal again.
		RunGameBoardObjects.gamePiecePrefab = RunGameBoardObjects.bombGamePiecePrefab1;
		Board.GetComponent<RunGameBoardUserFunctions>().DestroyGamePiece(At(8, 3));
		Player.Frame();
		RunGameBoardObjects.gamePiecePrefab = normal;
		Player.Run(1);
		// Each 15 s moves the bomb one stage: bomb1, then bombBlock2, then bombBlock3, then it
		// goes off.
		Assert.Equal("bomb1", At(8, 3).TheBlock.BlockPrefabs[0].name);
		Player.Run(15);
		Assert.StartsWith("bombBlock2", At(8, 3).Piece.name);
		Player.Run(15);
		Assert.StartsWith("bombBlock3", At(8, 3).Piece.name);
		Player.Run(15);
		// Six dead blocks without a LightningAnchor must lie in columns 2 to 4 from row 7 up,
		// around the bomb's box.
		Assert.Equal(6, RunGameBoardObjects.GamePieces.Count(g => g.SnappingBox.Row >= 7 && g.SnappingBox.Column >= 2 && g.SnappingBox.Column <= 4
			&& g.TheBlock.TheBlockShape == Block.BlockShape.Dead && g.LightningAnchor == null));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheHudShowsScoreMultiplierAndRewardText() {
		Play("Freeplay", () => Looks("greenCircle"));
		Assert.True(Player.Lookup("HUD/PauseButton").active);
		Assert.False(Player.Lookup("HUD/TimedModeBar").active);
		List<GamePiece> chain = Chain(10);
		// After six taps the multiplier label already shows x2, before the chain is finished.
		Tap(chain.Take(6).ToArray());
		Assert.Equal("x2", Text("Multiplier"));
		Tap(chain.Skip(6).ToArray());
		Player.Run(5);
		// Only the ending is matched, so any prefix of the accomplishment word passes.
		Assert.EndsWith("CELLENT", Text("GameCamPrefab/AccomplishmentText"));
		Assert.Equal("10000", Text("HUD/Score"));
		Assert.Empty(Player.Errors);
	}
}
