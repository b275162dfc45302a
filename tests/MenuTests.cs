/*
 * Exercises the start scene's menus by clicking buttons along their object paths and checking
 * positions, active flags, labels and static state. Boot resets the player, marks them as
 * returning by setting FirstTime when asked, builds the scene and runs 3 s. PlayTimed then taps
 * Play, Timed and Start and runs 4 s. A panel counts as shown only when its local position is
 * zero, so the tests read menu moves as changes of position. Several tests call Scene.Build again
 * without Player.Reset, so what was saved to PlayerPrefs carries into the rebuilt scene.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

// The menus, pause, tutorial, tooltips, sound and the tap or draw selection, through the start's scene and its buttons.
public class MenuTests
{
	/// <summary>
	/// M and Pause end in a slash so a child name can be appended. Tactics does not, and Pause is
	/// trimmed wherever the panel itself is meant.
	/// </summary>
	const string M = Scene.MenuPath + "/", Pause = "nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/";
	const string Tactics = "nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Tactics In Game)", Tip = "Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock";
	static GameObject Go(string path) { return Player.Lookup(path); }
	static string Text(string path) { return Scene.Text(Go(path)); }
	static void Tap(string path) { Scene.Click(Go(path)); }
	static bool Shown(string panel) { return Go(panel).transform.localPosition == Vector3.zero; }

	/// <summary>A start of the game (a new player's, or a returning one's who has seen the tactics), until the menu shows.</summary>
	static void Boot(bool returning = false) {
		Player.Reset(true);
		// Without FirstTime set to 1, the first game opens the tactics panel, as
		// FirstGameOpensTheTacticsAndEachTipShowsOnce checks.
		if (returning) PlayerPrefs.SetInt("FirstTime", 1);
		Scene.Build();
		Player.Run(3);
	}

	static void PlayTimed() {
		Tap(M + "Panel (Main Menu)/Button (Play)");
		Tap(M + "Panel (Game Modes)/Button (Timed)");
		Tap(M + "Panel (PowerUps)/Button (Start)");
		Player.Run(4);
	}

	[Fact]
	public void BootKeepsTheSplashUntilTheWebLoadThenShowsTheMenu() {
		Player.Reset(true);
		PlayerPrefs.SetInt("highScore", 1234);
		PlayerPrefs.SetInt("Coins", 250);
		Scene.Build();
		Player.Frame();
		// After one frame the splash sits exactly on the menu root.
		Assert.True(Go(M + "Panel (Splash)").transform.position == Go(Scene.MenuPath).transform.position);
		Player.Run(3);
		Assert.True(WebInteractions.webLoadComplete);
		// Once the web load is done, the splash has moved to a local y of 2000 and the main menu
		// is shown.
		Assert.Equal(2000, Go(M + "Panel (Splash)").transform.localPosition.y, 1);
		Assert.True(Shown(M + "Panel (Main Menu)") && Go(M + "Panel (Main Menu)").GetComponent<UIButtonScaleOnEnablePanel>().visible);
		Assert.Equal("1234", Text(M + "Panel (Main Menu)/Label (Player Score)"));
		Assert.Equal("COINS 250", Text(M + "Panel (Main Menu)/Label (Coins)"));
		Input.SetMouse(new Vector3(1, 1, 0), false); // the effect spawner's ray hits no collider there: nothing spawns
		Player.Send(Go("SpawnGameObjectAtClickOrTouchPoint"), "SpawnParticles", false);
		Assert.Null(Go("MenuSwirl(Clone)"));
		// The Play button's world position is projected through GUICam, so the pressed mouse lands
		// on it.
		Input.SetMouse(Go("GUICam").GetComponent<Camera>().WorldToScreenPoint(Go(M + "Panel (Main Menu)/Button (Play)").transform.position), true);
		Player.Frame();
		Assert.NotNull(Go("MenuSwirl(Clone)")); // the swirl where a menu button is pressed
		Input.SetMouse(Vector3.zero, false);
		// A fresh player has not unlocked Arcade, so its button is disabled and a tap leaves the
		// selected mode alone.
		Assert.False(Go(M + "Panel (Game Modes)/Button (Arcade)").GetComponent<NGUIButton>().isEnabled);
		Tap(M + "Panel (Game Modes)/Button (Arcade)");
		Assert.NotEqual(GameState.GameMode.Arcade, GameState.SelectedGameMode);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void OlderMenuPopsItsButtonsAndSignsUpOnlyWithAnEmail() {
		Boot(true);
		// pc is the root of the older PanelController menu, which these tests drive alongside the
		// newer one.
		const string pc = "PanelController/", form = pc + "NewAccountPanel/EmailPanel/";
		Assert.Equal("Coins 100", Text(pc + "CoinsText"));
		Transform timed = Go(pc + "GameModesPanel/TimedBtn").transform;
		Tap(pc + "MainMenuPanel/MainMenuChoices/NewGameBtn");
		Player.Run(0.9f);
		// 0.9 s into the pop, the Timed button is still left of its place; by 2.4 s it has settled
		// at x = 0.
		Assert.True(timed.localPosition.x < 0);
		Player.Run(1.5f);
		Assert.Equal(0, timed.localPosition.x, 3);
		Tap(pc + "NewAccountPanel/EmailButton");
		// Both password fields match, so the missing email is the only gap the message can name.
		Go(form + "PasswordTextField").GetComponent<UITextField>().Text = Go(form + "ConfirmPasswordTextField").GetComponent<UITextField>().Text = "secret";
		Tap(form + "SubmitButton");
		Assert.Equal("You must provide an email.", Text(pc + "MessagePanel/MessageDescription"));
		// No account is recorded until a sign-up with an email goes through.
		Assert.Equal(0, PlayerPrefs.GetInt("AccountCreated"));
		Tap(pc + "NewAccountPanel/EmailButton");
		Go(form + "EmailTextField").GetComponent<UITextField>().Text = "me@mail.example";
		Tap(form + "SubmitButton");
		Assert.Equal("Submit Successful", Text(pc + "MessagePanel/MessageHeader"));
		Assert.Equal(1, PlayerPrefs.GetInt("AccountCreated"));
		Tap(pc + "GameModesPanel/TimedBtn");
		Tap(pc + "GameModesPanel/ArcadeBtn"); // locked: the choice stays Timed
		Tap(pc + "ChoosePowerupsPanel/OkButton");
		Player.Run(1);
		Assert.Equal(GameState.GameMode.Timed, GameState.CurrentGameMode);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void PauseStopsTheGameResumeGoesOnAndQuitEndsItIntoTheMenu() {
		Boot(true);
		PlayTimed();
		Tap("HUD/PauseButton");
		float time = Time.time;
		Player.Run(1);
		// Time.time does not move across a second of run time, which shows the pause set the time
		// scale to 0.
		Assert.Equal(time, Time.time);
		Assert.Equal("COINS 100", Text(Pause + "Label (Coins)"));
		// For a Timed game Retry is hidden, and the help tooltip starts hidden.
		Assert.False(Go(Pause + "Button (Retry)").active || Go(Pause + "ToolTipPauseMenu/Label").active);
		Tap(Pause + "Button (Help)");
		Assert.StartsWith("[A1C9DF]Draw Mode", Text(Pause + "ToolTipPauseMenu/Label"));
		Tap(Pause + "ToolTipPauseMenu");
		// A tap on the tooltip clears its static displayed flag and hides the label.
		Assert.False(UIToolTipPauseMenu.toolTipDisplayed || Go(Pause + "ToolTipPauseMenu/Label").active);
		Tap(Pause + "Button (Resume)");
		Assert.Equal(1, Time.timeScale);
		// Resume restores the time scale and deactivates the in-game UI root.
		Assert.False(Go("nGUIInGame").active);
		Tap("HUD/PauseButton");
		Tap(Pause + "Button (Quit)");
		Player.Run(10);
		Assert.Equal(GameState.GameMode.MainMenu, GameState.CurrentGameMode);
		Assert.True(Go("nGUIHome").active && Shown(M + "Panel (Main Menu)"));
		// Quitting goes straight to the main menu without the game summary.
		Assert.False(Shown(M + "Panel (Game Summary)"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FirstGameOpensTheTacticsAndEachTipShowsOnce() {
		Boot();
		PlayTimed();
		// A new player's first game starts paused behind the tactics panel.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shown(Tactics) && !Shown(Pause.TrimEnd('/')));
		Tap(Tactics + "/Panel (Content)/Button (Resume from Tactics)");
		Assert.Equal(1, Time.timeScale);
		// Resuming from the tactics leaves the pause panel shown, at full speed.
		Assert.True(Shown(Pause.TrimEnd('/')) && !Shown(Tactics));
		Player.Run(8);
		// The first tip appears in the achievement popup 8 s into play.
		Assert.StartsWith("TIP: Chains", Text(Tip + "/Label"));
		// The rebuild keeps the saved flags, so the second game neither opens the tactics nor
		// repeats the tip.
		Scene.Build();
		Player.Run(3);
		PlayTimed();
		Assert.Equal(1, Time.timeScale);
		Player.Run(8);
		Assert.False(Go(Tip).active);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void HelpButtonsShowTheirTooltipAndATapClosesIt() {
		Boot();
		Assert.False(Go("ToolTip/Blocks").active || Go("ToolTipFacebook/Blocks").active); // hidden with their windows
		Tap(M + "Panel (Game Modes)/Button (Arcade Help)");
		Assert.StartsWith("[A1C9DF]ARCADE MODE", Text("ToolTip/Label"));
		Assert.True(Go("ToolTip/Blocks/GameModeArcade").active && !Go("ToolTip/Blocks/GameModeTimed").active);
		// The tooltip opens at the help button's world position.
		Assert.True(Go("ToolTip").transform.position == Go(M + "Panel (Game Modes)/Button (Arcade Help)").transform.position);
		Tap("ToolTip");
		Assert.False(UITooltip.toolTipDisplayed || Go("ToolTip/Label").active);
		Tap(M + "Panel (ChallengeCoOp)/Button (CoOp Help)");
		Assert.StartsWith("A co-op match is won when both scores", Text("ToolTip/Label"));
		Tap("ToolTip");
		Tap(M + "Panel (Main Menu)/Button (Facebook Help)");
		// The Facebook help uses its own tooltip object and static flag.
		Assert.True(UIToolTipFacebook.toolTipDisplayed && Go("ToolTipFacebook/Blocks/FacebookBlock").active);
		Tap("ToolTipFacebook");
		Assert.False(UIToolTipFacebook.toolTipDisplayed);
		Tap(M + "Panel (Main Menu)/Button (Shop)");
		Player.Run(1);
		foreach (Transform row in Go(M + "Panel (Purchase Consumables)/Panel (List)/List").transform.Cast<Transform>().Skip(1).Take(6)) { // the puzzle packs, after Arcade
			// Closing the tooltip before each click makes every row's check start from a hidden
			// tooltip.
			Tap("ToolTip");
			Scene.Click(row.Find("Button (Cube)").gameObject);
			Assert.True(UITooltip.toolTipDisplayed && Text("ToolTip/Label").StartsWith("[A1C9DF]PUZZLE MODE"));
		}
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SoundSettingIsReadAtStartAndInPauseAndItsButtonsFlipIt() {
		Player.Reset(true);
		PlayerPrefs.SetInt("FirstTime", 1);
		// At start SoundToggle 1 is read as sound off: volume 0, with the Sound Off button
		// showing.
		PlayerPrefs.SetInt("SoundToggle", 1);
		Scene.Build();
		Player.Run(3);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(Go(M + "Panel (Main Menu)/Button (Sound Off)").active && !Go(M + "Panel (Main Menu)/Button (Sound On)").active);
		PlayTimed();
		Tap("HUD/PauseButton");
		// The visible button names the current state, so Sound Off shows while sound is off.
		Assert.True(Go(Pause + "Button (Sound Off)").active && !Go(Pause + "Button (Sound On)").active);
		Tap(Pause + "Button (Sound Off)");
		Assert.Equal(0, AudioListener.volume); // kept off while paused
		Assert.True(Go(Pause + "Button (Sound On)").active && !Go(Pause + "Button (Sound Off)").active);
		Tap(Pause + "Button (Resume)");
		// The change made in pause takes effect only on Resume, which sets the volume to 1.
		Assert.Equal(1, AudioListener.volume);
		Tap("HUD/PauseButton");
		Tap(Pause + "Button (Quit)");
		Player.Run(10);
		// The menu shows the setting that was changed in pause.
		Assert.True(Go(M + "Panel (Main Menu)/Button (Sound On)").active);
		Tap(M + "Panel (Main Menu)/Button (Sound On)");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(Go(M + "Panel (Main Menu)/Button (Sound Off)").active && !Go(M + "Panel (Main Menu)/Button (Sound On)").active);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TapOrDrawIsAppliedInPlayAndRemembered() {
		Boot(true);
		// A returning player starts in tap selection.
		Assert.Equal(GameState.SelectionAbility.Tap, GameState.ModeForSelection);
		Tap(M + "Panel (Main Menu)/Button (Play)");
		Tap(M + "Panel (Game Modes)/Selection Mode/Checkbox (Draw)");
		Assert.Equal(GameState.SelectionAbility.Draw, GameState.ModeForSelection);
		Scene.Build();
		Player.Run(3);
		// Draw survives a rebuild, so the choice was saved, and the checkbox is shown checked.
		Assert.Equal(GameState.SelectionAbility.Draw, GameState.ModeForSelection);
		Assert.True(Go(M + "Panel (Game Modes)/Selection Mode/Checkbox (Draw)").GetComponent<UICheckbox>().isChecked);
		PlayTimed();
		Tap("HUD/PauseButton");
		Assert.True(Go(Pause + "Selection Mode Pause Menu/Checkbox (Draw Pause Menu)").GetComponent<UICheckbox>().isChecked);
		Tap(Pause + "Selection Mode Pause Menu/Checkbox (Tap Pause Menu)");
		Tap(Pause + "Button (Resume)");
		Assert.Equal(GameState.SelectionAbility.Tap, GameState.ModeForSelection);
		Tap("PanelController/GameModesPanel/DrawMode/DrawSelection"); // the older menu's toggle keeps the same setting
		Tap("HUD/PauseButton");
		// Opening pause shows Draw, set by the older menu's toggle.
		Assert.Equal(GameState.SelectionAbility.Draw, GameState.ModeForSelection);
		Tap(Pause + "Selection Mode Pause Menu/Checkbox (Tap Pause Menu)");
		Tap(Pause + "Button (Quit)");
		Player.Run(10);
		PlayTimed(); // the next game keeps it
		// Tap, picked in pause before quitting, is the mode of the next game.
		Assert.Equal(GameState.SelectionAbility.Tap, GameState.ModeForSelection);
		Assert.Empty(Player.Errors);
	}
}
