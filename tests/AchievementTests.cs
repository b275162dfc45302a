/*
 * Drives the achievement tracker in the scene built by Scene.Build, and checks
 * AchievementManager's state and the popup block. Start resets the player only when asked, builds
 * the scene, runs one frame and returns the tracker found on the Achievements object. A second
 * Start(false) in the same test skips the reset, so it reads whatever the first run saved. The
 * tests raise the tracker's counters directly instead of playing, except where a game has to end
 * to reach the summary.
 */
using System.Collections.Generic;
using Achievement;
using Start;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	static AchievementTracker Start(bool clearPrefs) {
		if (clearPrefs) Player.Reset(true);
		Scene.Build();
		Player.Frame();
		return Player.Lookup("Achievements").GetComponent<AchievementTracker>();
	}

	static GameObject Block { get { return Player.Lookup("Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock"); } }

	[Fact]
	public void CapturingTenBombsEarnsItOnceWithAPopup() {
		AchievementTracker tracker = Start(true);
		// Eleven increments against a goal of ten: progressValue records all 11, so counting goes
		// on past completion, while the label check below sees one popup.
		for (int i = 0; i < 11; i++) tracker._ach10Bomb.Value++;
		AchievementManager.AchievementState s = AchievementManager.Instance.GetAchievementState("Ach10Bomb");
		Assert.True(s.completed);
		Assert.Equal(11, s.progressValue);
		Assert.Equal("10 Bombs\nCollect 10 bombs", Scene.Text(Block.transform.Find("Label").gameObject));
		// Once 6.1 s have run, the popup block must be hidden again.
		Player.Run(6.1f);
		Assert.False(Block.active);
	}

	[Fact]
	public void TheSummarySavesThemAndTheNextStartLoadsThem() {
		AchievementTracker tracker = Start(true);
		PlayerPrefs.SetInt("FirstTime", 1);
		GameObject menu = Player.Lookup("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)");
		Player.Send(menu, "TimedButton");
		Player.Send(menu, "StartGame");
		Player.Run(5);
		// This is set after 5 s of play, so the summary's reward is based on 2 bombs; the
		// Ach200Coins progress of 20 below checks that reward.
		Player.Lookup("Achievements/LevelStats").GetComponent<Stats>()._bombsDestroyed = 2; // a reward of 20 coins
		for (int i = 0; i < 10; i++) tracker._ach10Bomb.Value++;
		Player.Run(100); // time runs out: the summary
		Assert.Equal(GameState.GameMode.MainMenu, GameState.CurrentGameMode);
		// Start(false) rebuilds without Player.Reset, so the completed bomb achievement and the 20
		// coins can only come back from what the summary saved.
		tracker = Start(false);
		Assert.True(AchievementManager.Instance.GetAchievementState("Ach10Bomb").completed);
		Assert.Equal(20, AchievementManager.Instance.GetAchievementState("Ach200Coins").progressValue);
		Assert.Equal(20, tracker._ach200Coins.Value);
		Assert.False(Block.active);
	}

	[Fact]
	public void ThePanelListsEachWithProgressAndCompletion() {
		AchievementTracker tracker = Start(true);
		for (int i = 0; i < 10; i++) tracker._ach10Bomb.Value++;
		tracker._ach50Bomb.Value += 10;
		GameObject panel = Player.Lookup(Scene.MenuPath + "/Panel (Achievements)");
		panel.GetComponent<UIButtonScaleOnEnablePanel>().PanelEnable();
		Player.Run(0.1f);
		Transform list = panel.transform.Find("Panel (List)/List");
		// 46 rows are expected, and the AchMenuBlock children summed over them must come to
		// exactly one icon, for the single completed achievement.
		Assert.Equal(46, list.childCount);
		List<string> texts = new List<string>();
		int icons = 0;
		foreach (Transform row in list) {
			texts.Add(row.Find("Label").GetComponent<UILabel>().text);
			icons += row.Find("AchMenuBlock").childCount;
		}
		Assert.Equal(1, icons);
		// A completed row ends in a newline with no progress; an unfinished one with progress
		// shows "Progress 10/50"; an untouched one ends like a completed one.
		Assert.Contains("[7FFF00]10 Bombs[-]\nCollect 10 bombs\n", texts);
		Assert.Contains("[7FFF00]50 Bombs[-]\nCollect 50 bombs Progress 10/50", texts);
		Assert.Contains("[7FFF00]Freeplay 150,000[-]\nScore 150,000 in Freeplay\n", texts);
	}
}
