/*
 * Checks the power-ups held in a game's HUD slots, using BoardTests' Play, Looks, Ring, At and Tap
 * through a static import. PlayWith gives the player one of each named item and sends AddPowerup
 * for each, in order, before the first frame, so the k-th pick lands in slot k. A click on a slot
 * fires its power-up, and those that need a target then take the next tapped block. Spent then
 * checks that the stock is 0, slot 1 no longer has a method and the consume state is Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataContracts;
using UnityEngine;
using Xunit;
using static BoardTests;

// The power-ups from the HUD's slot buttons, and blocks captured into the slots, in a running game.
public class PowerUpTests
{
	static int Stock(string name) { return PurchaseItems.ConsumableItems.Find(c => c.Name == name).Count; }
	static UIActionBtn Slot(int i) { return Player.Lookup("PowerUpHUDController/Powerup" + i).GetComponent<UIActionBtn>(); }
	static void Click(int slot) { Start.Scene.Click(Slot(slot).gameObject); }

	/// <summary>A game with these power-ups held once each and picked, in that order, for the HUD's slots.</summary>
	static void PlayWith(string mode, string looks, params string[] picks) {
		Play(mode, () => {
			Looks(looks.Split(' '));
			foreach (string p in picks) {
				PurchaseItems.AddConsumable(p, 1);
				Player.Send(Player.Lookup("Panel (PowerUps)"), "AddPowerup", p);
			}
		});
	}

	/// <summary>The slot's item was spent: gone from the stock, and its slot no longer answers.</summary>
	static void Spent(string name) {
		Assert.Equal(0, Stock(name));
		Assert.Equal("", Slot(1).methodToInvoke);
		Assert.Equal(ConsumePowerUpState.Complete, GameState.ConsumePowerUp);
		Assert.Empty(Player.Errors);
	}

	[Theory]
	[InlineData("randomize", "Freeplay")]
	[InlineData("scoremultiplier", "Arcade")]
	[InlineData("blackhole", "Timed")]
	[InlineData("timebonus", "Timed")]
	[InlineData("nuke", "Freeplay")]
	public void PowerUpsWithoutATargetWorkAndAreSpent(string name, string mode) {
		PlayWith(mode, "greenCircle redMoon", name);
		Player.Run(10);
		List<GamePiece> before = RunGameBoardObjects.GamePieces.ToList();
		Dictionary<GamePiece, SnappingBoxCollider> slots = before.ToDictionary(g => g, g => g.SnappingBox);
		// Pieces within a Manhattan distance of 2.5 from (4.5, 3): rows 4 and 5 give 5 pieces
		// each, rows 3 and 6 give 3, and rows 2 and 7 give 1. That makes 18, the count the black
		// hole must remove.
		List<GamePiece> centre = before.Where(g => Math.Abs(g.SnappingBox.Row - 4.5f) + Math.Abs(g.SnappingBox.Column - 3) <= 2.5f).ToList();
		UIProgressBar bar = Player.Lookup("HUD/TimedModeBar").GetComponent<UIProgressBar>();
		// The bar's seconds just before the click, for the time bonus's jump of 59 to 60 s.
		float time = bar.Value * 240 / 0.86f;
		Click(1);
		if (name == "timebonus") Assert.InRange(bar.Value * 240 / 0.86f - time, 59, 60);
		Player.Run(1);
		if (name == "scoremultiplier") Assert.Equal(2, GameState.ScoreMultiplierPowerUp);
		Player.Run(5);
		// More than 20 of the earlier pieces must be in a different box than before.
		if (name == "randomize") Assert.True(before.Count(g => g.SnappingBox != slots[g]) > 20);
		if (name == "blackhole") Assert.Equal(18, centre.Count(g => !RunGameBoardObjects.GamePieces.Contains(g)));
		// No piece from before the nuke survives it.
		if (name == "nuke") Assert.Empty(RunGameBoardObjects.GamePieces.Intersect(before));
		Spent(name);
	}

	[Theory]
	[InlineData("clearonecolor", "Timed")]
	[InlineData("xblock", "Freeplay")]
	[InlineData("fireblock", "Freeplay")]
	[InlineData("bombblock", "Timed")]
	[InlineData("mysteryblock", "Timed")]
	public void PowerUpsOnATappedBlockClearTheirShapeAndAreSpent(string name, string mode) {
		PlayWith(mode, "greenCircle redMoon", name);
		GamePiece t = At(4, 3);
		// r and c are offsets from the target at (4, 3). xblock takes both diagonals, so (6, 5),
		// with r = c = 2, is hit. fireblock takes column 3 from row 4 up in row number. bombblock
		// and mysteryblock take the 3 x 3 square around the target.
		Func<GamePiece, bool> hit = g => {
			int r = g.SnappingBox.Row - 4, c = g.SnappingBox.Column - 3;
			return name == "clearonecolor" ? g.TheBlock.TheBlockColor == t.TheBlock.TheBlockColor
				: name == "xblock" ? Math.Abs(r) == Math.Abs(c)
				: name == "fireblock" ? c == 0 && r >= 0
				: Math.Abs(r) <= 1 && Math.Abs(c) <= 1;
		};
		List<GamePiece> cleared = RunGameBoardObjects.GamePieces.Where(hit).ToList();
		List<GamePiece> kept = RunGameBoardObjects.GamePieces.Where(g => !hit(g) && g.LightningAnchor != null).ToList(); // a clear takes dead blocks next to it too
		if (name == "mysteryblock") UnityEngine.Random.Seed(4); // its pick with this seed: a bomb block
		Click(1);
		Tap(t);
		Player.Run(8);
		Assert.Empty(RunGameBoardObjects.GamePieces.Intersect(cleared));
		Assert.Equal(kept.Count, RunGameBoardObjects.GamePieces.Intersect(kept).Count());
		Spent(name);
	}

	[Fact]
	public void AnEmptySlotOrASecondTapWhileOneRunsDoesNothingAndATimedOutOneStays() {
		PlayWith("Timed", "greenCircle", "xblock", "scoremultiplier", "scoremultiplier");
		List<GamePiece> pieces = RunGameBoardObjects.GamePieces.ToList();
		Click(1);
		// Slot 1's x-block is waiting for a block, and the click on slot 2 meanwhile is ignored.
		Click(2);
		Player.Run(11);
		Assert.Equal(pieces.Count, RunGameBoardObjects.GamePieces.Intersect(pieces).Count());
		// The timed-out x-block was not spent, and neither multiplier was.
		Assert.Equal(new[] { 1, 2 }, new[] { Stock("xblock"), Stock("scoremultiplier") });
		Assert.Equal("Powerup1_Click", Slot(1).methodToInvoke);
		Assert.Equal(ConsumePowerUpState.Complete, GameState.ConsumePowerUp);
		Tap(At(4, 3)); // a block tapped after the time-out is not the x-block's pick
		Player.Run(2);
		Assert.Equal(pieces.Count, RunGameBoardObjects.GamePieces.Intersect(pieces).Count());
		Click(2); // the slots answer: the first multiplier runs and is spent, the second moves up
		Player.Run(1);
		// Slot 3 is empty by now, so clicking it changes nothing.
		Click(3);
		Assert.Equal(ConsumePowerUpState.Complete, GameState.ConsumePowerUp);
		Click(2); // waits for the first's 30 s, times out and doubles nothing
		Player.Run(31);
		Assert.Equal(1, GameState.ScoreMultiplierPowerUp);
		Assert.Equal(1, Stock("scoremultiplier"));
		Assert.Equal(ConsumePowerUpState.Complete, GameState.ConsumePowerUp);
		Assert.Empty(Player.Errors);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	public void AnEncircledMysteryBlockLandsInAFreeSlotOrElseScores(int held) {
		PlayWith("Timed", "greenCircle", Enumerable.Repeat("randomize", held).ToArray());
		GamePiece[] ring = Ring();
		// With the burnt prefab swapped, ReplaceWithBurntBlock puts a mystery block in the centre
		// of the ring.
		RunGameBoardObjects.burntGamePiecePrefab = RunGameBoardObjects.mysteryGamePiecePrefab;
		Board.GetComponent<RunGameBoardUserFunctions>().ReplaceWithBurntBlock(ring[0]);
		Player.Run(1);
		Tap(ring[1], ring[2], ring[3], ring[4], ring[1]);
		Player.Run(5);
		// When three randomize items fill every slot, the captured mystery block is not stocked.
		Assert.Equal(held < 3 ? 1 : 0, Stock("mysteryblock"));
		if (held == 0) Assert.Equal("Powerup1_Click", Slot(1).methodToInvoke);
		// The score is 1500 either way, plus 5000 when no slot was free, so 6500 for held = 3.
		Assert.Equal(5 * 100 + 4 * 250 + (held < 3 ? 0 : 5000), GameState.CurrentScore);
		Assert.Empty(Player.Errors);
	}
}
