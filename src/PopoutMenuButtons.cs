/*
 * Plays a staggered "pop" animation on the buttons of each menu panel. Start looks up every button
 * once by its scene path and stores it in a per-panel field, then plays the main menu pop at once,
 * with no delay. Each public Popout method starts a coroutine that waits 0.8 s and then works
 * through the panel's buttons one at a time: it moves a button out along one local axis with
 * AnimatePosition.Do, waits for that move, and moves it back by the same amount. The main menu
 * buttons move along z by 1.0 over 0.10 s, and the other panels move along x by 1.2 over 0.12 s.
 */
using UnityEngine;
using System.Collections;

public class PopoutMenuButtons : MonoBehaviour
{
	
	/// <summary>
	/// Start fills this in the order the buttons pop: new game, challenges, add coins, shop,
	/// achievements, instructions. The size of 6 must match the six Find calls, because a slot left
	/// unset stays null and the main menu coroutines would fail when they read its transform.
	/// </summary>
	private GameObject[] _mainPanelButtons = new GameObject[6];
	private GameObject[] _gameModeButtons = new GameObject[5];
	private GameObject[] _inviteButtons = new GameObject[3];
	private GameObject[] _newAccountButtons = new GameObject[3];
	/// <summary>
	/// Panels with a single button keep a plain GameObject, and their coroutines animate it without
	/// a loop.
	/// </summary>
	private GameObject _addCoinsButtons;
	private GameObject[] _challengeButtons = new GameObject[2];
	private GameObject _instructionButtons;
	private GameObject _achievementButtons;
	private GameObject[] _powerupButtons = new GameObject[2];
	private GameObject _shopButtons;
	
	
	// Use this for initialization
	public void Start ()
	{
		// GameObject.Find returns null for a path that does not exist or for an inactive object.
		// Every panel listed here must therefore be present and active when Start runs, and a null
		// entry makes its coroutine throw when it reads the transform.
		_mainPanelButtons[0] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/NewGameBtn");
		_mainPanelButtons[1] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/ChallengesBtn");
		_mainPanelButtons[2] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/AddCoinsBtn");
		_mainPanelButtons[3] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/ShopBtn");
		_mainPanelButtons[4] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/AchievementsBtn");
		_mainPanelButtons[5] = GameObject.Find("PanelController/MainMenuPanel/MainMenuChoices/InstructionsBtn");
		
		_gameModeButtons[0] = GameObject.Find("PanelController/GameModesPanel/TimedBtn");
		_gameModeButtons[1] = GameObject.Find("PanelController/GameModesPanel/FreePlayBtn");
		_gameModeButtons[2] = GameObject.Find("PanelController/GameModesPanel/ArcadeBtn");
		_gameModeButtons[3] = GameObject.Find("PanelController/GameModesPanel/PuzzleBtn");
		_gameModeButtons[4] = GameObject.Find("PanelController/GameModesPanel/BackToMainMenuBtn");
		
		_inviteButtons[0] = GameObject.Find("PanelController/InvitePanel/InitialInviteButtons/FacebookButton");
		_inviteButtons[1] = GameObject.Find("PanelController/InvitePanel/InitialInviteButtons/EmailButton");
		_inviteButtons[2] = GameObject.Find("PanelController/InvitePanel/InitialInviteButtons/BackToMainMenuBtn(PanelChanger)");
		
		_newAccountButtons[0] = GameObject.Find("PanelController/NewAccountPanel/FacebookButton");
		_newAccountButtons[1] = GameObject.Find("PanelController/NewAccountPanel/EmailButton");
		_newAccountButtons[2] = GameObject.Find("PanelController/NewAccountPanel/BackToMainMenuBtn");
		
		_addCoinsButtons = GameObject.Find("PanelController/AddCoinsPanel/BackToMainMenuBtn");
		
		_challengeButtons[0] = GameObject.Find("PanelController/ChallengePanel/AddFriendBtn");
		_challengeButtons[1] = GameObject.Find("PanelController/ChallengePanel/BackToMainMenuBtn");
		
		_instructionButtons = GameObject.Find("PanelController/InstructionsPanel/BackToMainMenuBtn");
		_achievementButtons = GameObject.Find("PanelController/AchivementsPanel/BackToMainMenuBtn");
		
		_powerupButtons[0] = GameObject.Find("PanelController/ChoosePowerupsPanel/OkButton");
		_powerupButtons[1] = GameObject.Find("PanelController/ChoosePowerupsPanel/BackToGameModes");
		
		_shopButtons = GameObject.Find("PanelController/ShopPanel/BackToMainMenuBtn");
		
		// The main menu pops once as the scene starts, with no lead-in delay, through the separate
		// PopoutMainPanelStart coroutine.
		StartCoroutine(PopoutMainPanelStart());
	}
	
	// Update is called once per frame
	public void Update ()
	{
	}
	
	/// <summary>
	/// Each public Popout method only starts its coroutine and returns at once. Nothing stops an
	/// earlier run, so calling one again while it is still playing runs both on the same buttons at
	/// the same time.
	/// </summary>
	public void PopoutMainButtons()
	{
		StartCoroutine(PopoutMainPanel());
	}
	
	public void PopoutGameModeButtons()
	{
		StartCoroutine(PopoutGameModes());
	}
	
	public void PopoutInviteButtons()
	{
		StartCoroutine(PopoutInvitePanel());
	}
	
	public void PopoutNewAccountButtons()
	{
		StartCoroutine(PopoutNewAccountPanel());
	}
	
	public void PopoutAddCoinsButtons()
	{
		StartCoroutine(PopoutAddCoins());
	}
	
	public void PopoutChallengeButtons()
	{
		StartCoroutine(PopoutChallengePanel());
	}
	
	public void PopoutInstructionButtons()
	{
		StartCoroutine(PopoutInstructionPanel());
	}
	
	public void PopoutAchievementButtons()
	{
		StartCoroutine(PopoutAchievementPanel());
	}
	
	public void PopoutPowerupButtons()
	{
		StartCoroutine(PopoutPowerupPanel());
	}
	
	public void PopoutShopButtons()
	{
		StartCoroutine(PopoutShopPanel());
	}
	
	/// <summary>
	/// Runs the same sequence as PopoutMainPanel but without the 0.8 s wait, so it begins right
	/// after Start. With six buttons, the last push starts after 5 × 0.10 = 0.5 s, and the whole
	/// run ends about 0.7 s in.
	/// </summary>
	private IEnumerator PopoutMainPanelStart()
	{
		foreach(GameObject go in _mainPanelButtons)
		{
			// The FromTo move starts from the current local position and targets a point 1.0
			// further along local z, over 0.10 s with linear easing.
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z + 1.00f),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.10f
			);
			// The wait equals the move length, so the push has finished before the return is set
			// up. The return reads localPosition at this moment, so the button lands on its
			// starting point only if the push has completed.
			yield return new WaitForSeconds(.10f);
			// The return is not waited for. The loop goes straight on to the next button, so this
			// return and the next button's push play together.
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z - 1.00f),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.10f
			);
		}
		
		// Unity treats a plain value such as false as a one-frame wait, so the coroutine ends on
		// the following frame.
		yield return false;
	}
	
	/// <summary>
	/// Replays the main menu pop after a 0.8 s lead-in, then runs the same push-and-return loop as
	/// PopoutMainPanelStart.
	/// </summary>
	private IEnumerator PopoutMainPanel()
	{
		// Every coroutine started through a public Popout method begins with this 0.8 s wait
		// before any button moves.
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _mainPanelButtons)
		{
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z + 1.00f),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.10f
			);
			yield return new WaitForSeconds(.10f);
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z - 1.00f),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.10f
			);
		}
		
		yield return false;
	}
	
	/// <summary>
	/// Slides each game mode button left by 1.2 over 0.12 s, waits 0.12 s, then slides it back.
	/// With five buttons, the last slide-out starts at 0.8 + 4 × 0.12 = 1.28 s, and the run ends
	/// about 1.52 s after the call.
	/// </summary>
	private IEnumerator PopoutGameModes()
	{
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _gameModeButtons)
		{
			// These panels move along local x instead of z: minus 1.2 going out, plus 1.2 coming
			// back, each over 0.12 s.
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x - 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
			yield return new WaitForSeconds(.12f);
			// Adds back the same 1.2 to the position read after the wait, which restores the
			// starting point once the first slide has fully run.
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
		}
		
		yield return false;
	}
	
	/// <summary>
	/// Applies the same slide as PopoutGameModes to the three invite buttons in turn.
	/// </summary>
	private IEnumerator PopoutInvitePanel()
	{
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _inviteButtons)
		{
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x - 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
			yield return new WaitForSeconds(.12f);
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
		}
		
		yield return false;
	}
	
	/// <summary>
	/// Applies the same slide to the three new account buttons.
	/// </summary>
	private IEnumerator PopoutNewAccountPanel()
	{
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _newAccountButtons)
		{
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x - 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
			yield return new WaitForSeconds(.12f);
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
		}
		
		yield return false;
	}

/// <summary>
/// For the single add coins button, the loop body is written out once: a 0.8 s lead-in, a 0.12 s
/// slide of 1.2 to the left, a 0.12 s wait, then the slide back.
/// </summary>
private IEnumerator PopoutAddCoins()
	{
		yield return new WaitForSeconds(.8f);
		
		AnimatePosition.Do
		(
			_addCoinsButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_addCoinsButtons.transform.localPosition,
			new Vector3(_addCoinsButtons.transform.localPosition.x - 1.2f, _addCoinsButtons.transform.localPosition.y, _addCoinsButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		yield return new WaitForSeconds(.12f);
		AnimatePosition.Do
		(
			_addCoinsButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_addCoinsButtons.transform.localPosition,
			new Vector3(_addCoinsButtons.transform.localPosition.x + 1.2f, _addCoinsButtons.transform.localPosition.y, _addCoinsButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);

		yield return false;
	}
	
	/// <summary>
	/// Slides the two challenge buttons one after another, with the same offsets and timings as the
	/// game mode panel.
	/// </summary>
	private IEnumerator PopoutChallengePanel()
	{
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _challengeButtons)
		{
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x - 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
			yield return new WaitForSeconds(.12f);
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
		}
		
		yield return false;
	}
	
	/// <summary>
	/// Runs the single-button slide for the instructions panel's back button.
	/// </summary>
	private IEnumerator PopoutInstructionPanel()
	{
		yield return new WaitForSeconds(.8f);
		
		AnimatePosition.Do
		(
			_instructionButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_instructionButtons.transform.localPosition,
			new Vector3(_instructionButtons.transform.localPosition.x - 1.2f, _instructionButtons.transform.localPosition.y, _instructionButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		yield return new WaitForSeconds(.12f);
		AnimatePosition.Do
		(
			_instructionButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_instructionButtons.transform.localPosition,
			new Vector3(_instructionButtons.transform.localPosition.x + 1.2f, _instructionButtons.transform.localPosition.y, _instructionButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		
		yield return false;
	}
	
	/// <summary>
	/// Runs the single-button slide for the achievements back button, with the same timings.
	/// </summary>
	private IEnumerator PopoutAchievementPanel()
	{
		yield return new WaitForSeconds(.8f);
		
		AnimatePosition.Do
		(
			_achievementButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_achievementButtons.transform.localPosition,
			new Vector3(_achievementButtons.transform.localPosition.x - 1.2f, _achievementButtons.transform.localPosition.y, _achievementButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		yield return new WaitForSeconds(.12f);
		AnimatePosition.Do
		(
			_achievementButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_achievementButtons.transform.localPosition,
			new Vector3(_achievementButtons.transform.localPosition.x + 1.2f, _achievementButtons.transform.localPosition.y, _achievementButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		
		yield return false;
	}
	
	/// <summary>
	/// Slides the two choose-powerups buttons in turn.
	/// </summary>
	private IEnumerator PopoutPowerupPanel()
	{
		yield return new WaitForSeconds(.8f);
		
		foreach(GameObject go in _powerupButtons)
		{
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x - 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
			yield return new WaitForSeconds(.12f);
			AnimatePosition.Do
			(
				go,
				EZAnimation.ANIM_MODE.FromTo,
				go.transform.localPosition,
				new Vector3(go.transform.localPosition.x + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z),
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				.12f
			);
		}
		
		yield return false;
	}
	
	/// <summary>
	/// Runs the single-button slide for the shop back button; like the others, it yields one final
	/// frame before ending.
	/// </summary>
	private IEnumerator PopoutShopPanel()
	{
		yield return new WaitForSeconds(.8f);
		
		AnimatePosition.Do
		(
			_shopButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_shopButtons.transform.localPosition,
			new Vector3(_shopButtons.transform.localPosition.x - 1.2f, _shopButtons.transform.localPosition.y, _shopButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		yield return new WaitForSeconds(.12f);
		AnimatePosition.Do
		(
			_shopButtons,
			EZAnimation.ANIM_MODE.FromTo,
			_shopButtons.transform.localPosition,
			new Vector3(_shopButtons.transform.localPosition.x + 1.2f, _shopButtons.transform.localPosition.y, _shopButtons.transform.localPosition.z),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			.12f
		);
		
		yield return false;
	}
}
