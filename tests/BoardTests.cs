using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

// The board's jobs in the Timed, Freeplay and Arcade modes, played from the mode buttons with taps and draws on the screen.
public class BoardTests
{
	static GameObject Menu { get { return Player.Lookup("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)"); } }
	static GameObject Board { get { return Player.Lookup("Game Board"); } }
	static string Text(string path) { return Scene.Text(Player.Lookup(path)); }
	static GamePiece At(int row, int column) { return RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Row == row && g.SnappingBox.Column == column); }
	static Vector3 Screen(GamePiece g) { return Camera.main.WorldToScreenPoint(g.Piece.position); }
	static void Tap(params GamePiece[] pieces) { foreach (GamePiece g in pieces) Scene.Tap(Screen(g)); }

	/// <summary>A returning player starts a game from the mode's button (pieces in the given looks only) and the board fills.</summary>
	static void Play(string mode, params string[] looks) {
		Player.Reset(true);
		PlayerPrefs.SetInt("FirstTime", 1);
		Random.Seed(3);
		Scene.Build();
		Block block = RunGameBoardObjects.gamePiecePrefab.GetComponent<Block>();
		if (looks.Length > 0) block.BlockPrefabs = block.BlockPrefabs.Where(t => looks.Contains(t.name)).ToArray();
		Player.Frame();
		Player.Send(Menu, "UpdateSelectionModeToggle"); // a new player's selection: tap
		Player.Send(Menu, mode + "Button");
		Player.Send(Menu, "StartGame");
		Player.Run(12);
	}

	/// <summary>Seated pieces a chain can take, each linking to the one before: same colour or shape, next to it.</summary>
	static List<GamePiece> Chain(int n, List<GamePiece> chain = null) {
		chain = chain ?? new List<GamePiece>();
		GamePiece last = chain.LastOrDefault();
		foreach (GamePiece g in RunGameBoardObjects.GamePieces.Where(g => g.LightningAnchor != null && !chain.Contains(g)).ToList()) {
			if (chain.Count == n) return chain;
			if (last != null && (Vector3.Distance(g.Piece.position, last.Piece.position) > 6
				|| g.TheBlock.TheBlockColor != last.TheBlock.TheBlockColor && g.TheBlock.TheBlockShape != last.TheBlock.TheBlockShape)) continue;
			chain.Add(g);
			if (Chain(n, chain) != null) return chain;
			chain.Remove(g);
		}
		return chain.Count == n ? chain : null;
	}

	[Fact]
	public void TimedGameFillsCountsDownAndEndsInTheSummary() {
		PlayerPrefs.SetInt("highScore", 100);
		Play("Timed", "greenCircle", "greenMoon");
		float start = Time.time - 12;
		Assert.Equal(40, RunGameBoardObjects.GamePieces.Count(g => g.SnappingBoxName != "Wait"));
		Tap(Chain(10).ToArray());
		Player.Run(2);
		UIProgressBar bar = Player.Lookup("HUD/TimedModeBar").GetComponent<UIProgressBar>();
		// 240 s drain four times as fast once the 3 s intro is over; a 10-block chain adds 10 s.
		Assert.InRange(bar.Value * 240 / 0.86f + 4 * (Time.time - start - 3), 249.5f, 250.5f);
		int coins = PurchaseItems.Coins;
		Player.Run(60);
		Assert.Equal("TIME'S UP", Text("GameCamPrefab/AccomplishmentText"));
		Player.Run(12);
		Assert.Equal(GameState.GameMode.MainMenu, GameState.CurrentGameMode);
		Assert.Equal("TIMED MODE", Text("Label (Mode)"));
		Assert.Equal("Score  10000", Text("Label (Score)"));
		Assert.Equal(10000, PlayerPrefs.GetInt("highScore"));
		Assert.Equal("COIN BONUS  " + (PurchaseItems.Coins - coins), Text("Button (Coin Block)/Label"));
		Assert.True(Player.Lookup("Button (Next)").active);
		Assert.Empty(Player.Errors);
	}
}
