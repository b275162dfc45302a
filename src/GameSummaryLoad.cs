/*
 * Drives the end-of-game summary panel. LoadGameSummary waits, turns off the HUD camera, plays the
 * panel's tweens through Play and hides the summary elements through DisableScreenComponents.
 * Update then polls the tweeners that Play stored in mTweens. Once none of them is enabled, it
 * calls VexTweenComplete, which starts RunEndLevelSummary when the tween target's name contains
 * "Panel". RunEndLevelSummary fills the labels from Stats, credits the coin reward, shows the
 * elements for the current mode and animates the score and coin counts. SetCurrentMode,
 * SetGameScore and SetPuzzleWin supply the mode, score and puzzle result, so they need to run
 * before the summary reads them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class GameSummaryLoad : MonoBehaviour 
{
	//Variables for Script
	public GameObject tweenTarget;
	/// <summary>
	/// Play starts only the tweeners whose tweenGroup equals this value; VexTweenComplete also
	/// enables the panel's scale component when it is 2.
	/// </summary>
	public int tweenGroup = 0;
	public bool resetOnPlay = false;
	/// <summary>
	/// When the target is inactive, Play returns without doing anything unless this is
	/// EnableThenPlay.
	/// </summary>
	public AnimationOrTween.EnableCondition ifDisabledOnPlay = 0;
	/// <summary>
	/// Any value other than DoNotDisable makes Play deactivate tweenTarget when no tweeners are
	/// found on it.
	/// </summary>
	public AnimationOrTween.DisableCondition disableWhenFinished = 0;
	/// <summary>
	/// Chooses whether Play collects tweeners from the target's children as well as from the target
	/// itself.
	/// </summary>
	public bool includeChildren = false;
	public GameObject eventReceiver;
	public string callWhenFinished;
	/// <summary>
	/// Reverse inverts the forward argument given to Play, and Toggle makes each matching tweener
	/// toggle instead of playing in a set direction.
	/// </summary>
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	/// <summary>
	/// Set by Play and polled by Update; a non-null value means a summary animation is still being
	/// watched, and Update clears it after firing VexTweenComplete once.
	/// </summary>
	private UITweener[] mTweens;
	public UITweener.OnFinished onFinished;
	
	/// <summary>
	/// Final score for the summary, copied from GameState by SetGameScore; CalculateCoinReward
	/// reads it, and CountUpScore animates it and then sets it back to zero.
	/// </summary>
	public int score;
	
	public AudioSource coinRepeatSound;
	
	//Vars
	private GameObject bombButton;
	private GameObject coinButton;
	private GameObject deadButton;
	private GameObject mysButton;
	private GameObject encircleButton;
	private GameObject glowingLine;
	private GameObject retryButton;
	private GameObject continueButton;
	private GameObject puzzleContinueButton;
	private GameObject puzzleMainMenuButton;
	
	private UILabel mysText;
	private UILabel bombText;
	private UILabel coinText;
	private UILabel deadText;
	private UILabel encircleText;
	private UILabel chains10Heading;
	private UILabel chains10Text;
	private UILabel chains20Heading;
	private UILabel chains20Text;
	private UILabel chains30Heading;
	private UILabel chains30Text;
	private UILabel puzzleWinText;
	private UILabel timeText;
	private UILabel gameModeText;
	private UILabel powerUpText;
	private UILabel scoreText;
	
	public GameObject soundOnButton;
	public GameObject soundOffButton;
	public Camera hudCamera;
	/// <summary>
	/// Last value read from the SoundToggle preference; 0 shows the sound-on button and any other
	/// value shows the sound-off button.
	/// </summary>
	private int _soundToggle = 0;
	
	/// <summary>
	/// Coins earned this game; CalculateCoinReward sets it, and CountUpCoins and RewardVoiceEffect
	/// read it.
	/// </summary>
	private int rewardCoins;
	private int tempCoinCount;
	private Stats Stats;
	
	private Score _scoreScript;
	/// <summary>
	/// Set through SetCurrentMode; it chooses the layout in RunEndLevelSummary and the heading in
	/// SetGameModeText.
	/// </summary>
	private GameState.GameMode _currentMode;
	//Sound Controller
	private SoundController _soundController;
	
	//Called when the script starts. Main functionality for the script when called in the game
	void Start () 
	{
		hudCamera = GameObject.Find("HUD/HUDCamera").camera;
		// Play and VexTweenComplete both work on tweenTarget, so it falls back to this object when
		// none is assigned in the editor.
		if (tweenTarget == null)
		{
			tweenTarget = this.gameObject;
		}
		
		Stats = GameObject.Find("Achievements").GetComponentInChildren<Stats>();
		
		coinRepeatSound = GameObject.Find("GameCamPrefab/CoinRepeatSound").GetComponent<AudioSource>();
		
		// tempCoinCount is the running value shown by CountUpCoins, which sets it to zero again
		// at the start of each count.
		tempCoinCount = 0;
		score = 0;
		
		_soundController = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().GetComponent<SoundController>();
		
		
		// The screen elements are looked up once here by their scene names. GameObject.Find does
		// not return inactive objects, so they must still be active at this point;
		// DisableScreenComponents deactivates them later.
		GetScreenComponents();
		
		
		_scoreScript = GameObject.Find("HUD/Score").GetComponent<Score>();
		
	}
	
	/// <summary>
	/// Coroutine that waits waitTime seconds, then hides the HUD and starts the panel tween. Only
	/// after that does it hide every summary element, so that RunEndLevelSummary can later show
	/// just the elements that belong to the current mode.
	/// </summary>
	public IEnumerator LoadGameSummary(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		hudCamera.enabled = false;
		Play(true);
		DisableScreenComponents();
	}
	
	//Functionality for the HTween panel message
	void Update()
	{
		// mTweens is non-null only between a Play call and the frame in which none of its tweeners
		// is still enabled.
		if (mTweens!=null)
		{
			// A single enabled tweener is enough to keep waiting. With an empty array the loop
			// never runs, recalc stays true, and VexTweenComplete fires on the next frame.
			bool recalc = true;
			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];
				if (tw.enabled)
				{
					recalc = false;
					break;
				}
			}

			if (recalc)
			{
				VexTweenComplete();
				// Clearing mTweens stops VexTweenComplete from firing again on the following
				// frames.
				mTweens = null;
			}
		}
	}
	
	/// <summary>
	/// Each lookup uses an exact scene name, and each label is the first UILabel found on the named
	/// object or its children.
	/// </summary>
	public void GetScreenComponents()
	{
		bombButton = GameObject.Find("Button (Bomb Block)");
		coinButton = GameObject.Find("Button (Coin Block)");
		deadButton = GameObject.Find("Button (Dead Block)");
		mysButton = GameObject.Find("Button (Mystery Block)");
		encircleButton = GameObject.Find("Button (Encircle Block)");
		glowingLine = GameObject.Find("Sprite (GlowingLine_GameSummary)");
		retryButton = GameObject.Find("Button (Retry)");
		continueButton = GameObject.Find("Button (Next)");
		puzzleContinueButton = GameObject.Find("Button (PuzzleNext)");
		puzzleMainMenuButton = GameObject.Find("Button (Main)");
		
		mysText = mysButton.GetComponentInChildren<UILabel>();
		bombText = bombButton.GetComponentInChildren<UILabel>();
		coinText = coinButton.GetComponentInChildren<UILabel>();
		deadText = deadButton.GetComponentInChildren<UILabel>();
		encircleText = encircleButton.GetComponentInChildren<UILabel>();
		chains10Heading = GameObject.Find("Label (Chains10Label)").GetComponentInChildren<UILabel>();
		chains10Text = GameObject.Find("Label (Chains10)").GetComponentInChildren<UILabel>();
		chains20Heading = GameObject.Find("Label (Chains20Label)").GetComponentInChildren<UILabel>();
		chains20Text = GameObject.Find("Label (Chains20)").GetComponentInChildren<UILabel>();
		chains30Heading = GameObject.Find("Label (Chains30Label)").GetComponentInChildren<UILabel>();
		chains30Text = GameObject.Find("Label (Chains30)").GetComponentInChildren<UILabel>();
		puzzleWinText = GameObject.Find("Label (PuzzleWin)").GetComponentInChildren<UILabel>();
		timeText = GameObject.Find("Label (Time)").GetComponentInChildren<UILabel>();
		gameModeText = GameObject.Find("Label (Mode)").GetComponentInChildren<UILabel>();
		powerUpText = GameObject.Find("Label (Powerups)").GetComponentInChildren<UILabel>();
		scoreText = GameObject.Find("Label (Score)").GetComponentInChildren<UILabel>();
	}
	
	public void DisableScreenComponents()
	{
		// Every TweenPosition under the summary panel, except the panel's own, is reset and moved
		// to its start position. This makes the slide-in animations start from the beginning when
		// RunEndLevelSummary reactivates the elements.
		TweenPosition[] positionComponents = GameObject.Find("Panel (Game Summary)").GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition component in positionComponents)
		{
			if(component.gameObject.name != "Panel (Game Summary)")
			{
				component.Reset();
				component.transform.localPosition = component.from;
				component.enabled = true;
			}
		}
		
		bombButton.SetActiveRecursively(false);
		coinButton.SetActiveRecursively(false);
		deadButton.SetActiveRecursively(false);
		mysButton.SetActiveRecursively(false);
		encircleButton.SetActiveRecursively(false);
		glowingLine.SetActiveRecursively(false);
		retryButton.SetActiveRecursively(false);
		continueButton.SetActiveRecursively(false);
		puzzleContinueButton.SetActiveRecursively(false);
		puzzleMainMenuButton.SetActiveRecursively(false);
		
		// Each label is also turned off on its own object, so that RunEndLevelSummary can choose
		// label by label which ones to show.
		mysText.gameObject.active = false;
		bombText.gameObject.active = false;
		coinText.gameObject.active = false;
		deadText.gameObject.active = false;
		encircleText.gameObject.active = false;
		chains10Heading.gameObject.active = false;
		chains10Text.gameObject.active = false;
		chains20Heading.gameObject.active = false;
		chains20Text.gameObject.active = false;
		chains30Heading.gameObject.active = false;
		chains30Text.gameObject.active = false;
		puzzleWinText.gameObject.active = false;
		timeText.gameObject.active = false;
		gameModeText.gameObject.active = false;
		powerUpText.gameObject.active = false;
		scoreText.gameObject.active = false;
	}
	
	/// <summary>
	/// Writes the Stats counters into the labels, then computes and credits the coin reward, so
	/// every call to GetStats adds the reward to the player's coins again.
	/// </summary>
	public void GetStats()
	{
		//Text output strings
		mysText.text = Stats._mysteryBlocksCollected.ToString() + "  Mystery Blocks Collected";
		bombText.text = Stats._bombsDestroyed.ToString() + "  Bombs Collected";
		deadText.text = Stats._deadBlocksDestroyed.ToString() + "  Dead Blocks Cleared";
		chains10Text.text = Stats._chainsOver10.ToString();
		chains20Text.text = Stats._chainsOver20.ToString();
		chains30Text.text = Stats._chainsOver30.ToString();
		timeText.text = "Elapsed Time  " + Stats._timePlayed;
		powerUpText.text = "PowerUps Used " + Stats._powerupsUsed.ToString();
		encircleText.text = Stats._blocksCircled + "  Blocks Encircled";
		
		CalculateCoinReward();
	}
	
	/// <summary>
	/// Started from VexTweenComplete once the panel tween has finished. It resets the arcade
	/// multiplier, fills in and credits the stats, and saves the achievement list. It then shows
	/// either the score layout or the puzzle layout.
	/// </summary>
	public IEnumerator RunEndLevelSummary()
	{
		_scoreScript.ArcadeLevelMultiplierReset();
		
		GetStats();
		GameObject.Find ("Achievements").GetComponentInChildren<AchievementSaveAndLoad>().SaveAchList();
		
		//If the game is freeplay on arcade show relevant panel stuff
		if((_currentMode == GameState.GameMode.Freeplay) || (_currentMode == GameState.GameMode.Arcade) || (_currentMode == GameState.GameMode.Timed))
		{
			// Freeplay, Arcade and Timed share one layout that has the score, the coin bonus and
			// the Next button; Retry and the puzzle buttons are hidden.
			SetGameModeText();
			gameModeText.gameObject.active = true;
			scoreText.gameObject.active = true;
			timeText.gameObject.active = true;
			powerUpText.gameObject.active = true;
			powerUpText.gameObject.active = true;
			chains10Heading.gameObject.active = true;
			chains10Text.gameObject.active = true;
			chains20Heading.gameObject.active = true;
			chains20Text.gameObject.active = true;
			chains30Heading.gameObject.active = true;
			chains30Text.gameObject.active = true;
			coinButton.gameObject.SetActiveRecursively(true);
			deadButton.SetActiveRecursively(true);
			deadButton.gameObject.GetComponent<TweenPosition>().Play(true);
			encircleButton.gameObject.SetActiveRecursively(true);
			bombButton.gameObject.SetActiveRecursively(true);
			mysButton.gameObject.SetActiveRecursively(true);
			glowingLine.gameObject.SetActiveRecursively(true);
			retryButton.gameObject.SetActiveRecursively(false);
			continueButton.gameObject.SetActiveRecursively(true);
			puzzleContinueButton.gameObject.SetActiveRecursively(false);
			puzzleMainMenuButton.gameObject.SetActiveRecursively(false);
			
			// RewardVoiceEffect waits one second of its own, so the voice line overlaps the counts
			// that start after the half-second wait below.
			StartCoroutine(RewardVoiceEffect());
			
			yield return new WaitForSeconds(0.5f);
			
			// The two counts run side by side, and each adds its own short delay before it begins.
			StartCoroutine(CountUpScore());
			StartCoroutine(CountUpCoins(rewardCoins));
		}
		//If the game is Puzzle show relevant panel stuff
		else
		{
			// Every other mode, Puzzle included, gets this layout: Retry, the puzzle Next and Main
			// buttons and the win label, with no score or coin count shown. GetStats has still
			// credited the reward above.
			SetGameModeText();
			gameModeText.gameObject.active = true;
			retryButton.SetActiveRecursively(true);
			powerUpText.gameObject.active = true;
			timeText.gameObject.active = true;
			powerUpText.gameObject.active = true;
			chains10Heading.gameObject.active = true;
			chains10Text.gameObject.active = true;
			chains20Heading.gameObject.active = true;
			chains20Text.gameObject.active = true;
			chains30Heading.gameObject.active = true;
			chains30Text.gameObject.active = true;
			puzzleWinText.gameObject.active = true;
			deadButton.gameObject.SetActiveRecursively(true);
			encircleButton.gameObject.SetActiveRecursively(true);
			bombButton.gameObject.SetActiveRecursively(true);
			glowingLine.gameObject.SetActiveRecursively(true);
			continueButton.gameObject.SetActiveRecursively(false);
			puzzleContinueButton.gameObject.SetActiveRecursively(true);
			puzzleMainMenuButton.gameObject.SetActiveRecursively(true);
			
			// Compares against the exact text written by SetPuzzleWin, so the voice plays only
			// after a win was reported there.
			if(puzzleWinText.text == "COMPLETE")
			{
				StartCoroutine(RewardVoicePuzzle());
			}
		}
		
		//Check sound toggle
		yield return new WaitForSeconds(0.1f);
		// Runs in both layouts after a short delay, and then the sound buttons are set to match
		// the saved preference.
		_soundController.SoundGameSummary();
		CheckSoundToggle();
	}
	
	/// <summary>
	/// Counts up in steps of 50 while the counter is at or below 5000, in steps of 100 above that,
	/// and in steps of 10000 above 10000. For example, a score of 5120 takes 101 steps to reach
	/// 5050 and one step to 5150, which ends the loop.
	/// </summary>
	public IEnumerator CountUpScore()
	{
		//Wait for stats to be ready
		yield return new WaitForSeconds(0.51f);

		//Loop score up in increments based on total score and the current level in screen
		int _scoreCounter = 0;
		int _currentScore = 0;
		
		while(_scoreCounter < score)
		{
			//If above 10000 score up by 10000 points
			if(_scoreCounter > 10000)
			{
				_scoreCounter += 10000;
				_currentScore += 10000;
				yield return new WaitForSeconds(0.0001f);
				scoreText.text = "Score  " + _currentScore.ToString();
			}
			//If above 5000 score up by 100 points
			else if(_scoreCounter > 5000)
			{
				_scoreCounter += 100;
				_currentScore += 100;
				yield return new WaitForSeconds(0.0001f);
				scoreText.text = "Score  " + _currentScore.ToString();
			}
			else
			{
				_scoreCounter += 50;
				_currentScore += 50;
				yield return new WaitForSeconds(0.0001f);
				scoreText.text = "Score  " + _currentScore.ToString();
			}
		}
		
		// The loop can overshoot by up to one step, so the exact score is written last. By the
		// time ResetGameScore zeroes score, CalculateCoinReward has already used it.
		scoreText.text = "Score  " + score;
		ResetGameScore();
	}
	
	/// <summary>
	/// Counts up in steps of 10, one step every 0.025 s, while the looping sound plays. For
	/// example, 125 coins shows 10 through 130 over 13 steps, and then the exact 125 is written.
	/// With zero or fewer coins the loop is skipped and the sound stops at once.
	/// </summary>
	public IEnumerator CountUpCoins(int coinIncrease)
	{
		yield return new WaitForSeconds(0.55f);
		coinRepeatSound.Play();
		
		int _coinCounter = 0;
		tempCoinCount = 0;
		
		//Loop until counted to end game reward amount and increment by 10 coin steps
		while(_coinCounter < coinIncrease)
		{
			_coinCounter += 10;
			tempCoinCount = tempCoinCount + 10;
			
			yield return new WaitForSeconds(0.025f);
			
			coinText.text = "COIN BONUS  " + tempCoinCount.ToString();
		}
		coinRepeatSound.Stop();
		coinText.text = "COIN BONUS  " + coinIncrease.ToString();
	}

	/// <summary>
	/// Worked example: score 40000, 30 blocks circled, 2 bombs, 1 mystery block, 5 dead blocks, 4
	/// chains over 10 and 1 over 20 give 30+30+20+20+10+4+5 = 119 coins. Any fraction from the
	/// score term is dropped by the int cast.
	/// </summary>
	public void CalculateCoinReward()
	{
		//Currency formula
		rewardCoins = 0;
		rewardCoins = (int)((score * 0.00075) + (Stats._blocksCircled*1) + (Stats._bombsDestroyed*10) +
			(Stats._mysteryBlocksCollected*20) + (Stats._deadBlocksDestroyed*2) + (Stats._chainsOver10*1) +
			(Stats._chainsOver20*5) + (Stats._chainsOver30*20));
		
		//Add coins
		PurchaseItems.AddCoins(rewardCoins);		
		// The same reward is added to each of the three coin achievement counters.
		GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach200Coins.Value += rewardCoins;
		GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach500Coins.Value += rewardCoins;
		GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach1000Coins.Value += rewardCoins;
	}
	
	/// <summary>
	/// Uses independent checks, so a mode that matches none of the four leaves the previous heading
	/// in place.
	/// </summary>
	public void SetGameModeText()
	{
		if(_currentMode == GameState.GameMode.Freeplay)
		{
			gameModeText.text = "FREEPLAY MODE";
		}
		
		if(_currentMode == GameState.GameMode.Arcade)
		{
			gameModeText.text = "ARCADE MODE";
		}
		
		if(_currentMode == GameState.GameMode.Timed)
		{
			gameModeText.text = "TIMED MODE";
		}
		
		if(_currentMode == GameState.GameMode.Puzzle)
		{
			gameModeText.text = "PUZZLE MODE";
		}
	}
	
	public void SetCurrentMode(GameState.GameMode gamePlayed)
	{
		_currentMode = gamePlayed;
	}
	
	/// <summary>
	/// RunEndLevelSummary compares against these exact strings, so changing them changes whether
	/// the puzzle voice plays.
	/// </summary>
	public void SetPuzzleWin(bool puzzleWin)
	{
		if(puzzleWin)
		{
			puzzleWinText.text = "COMPLETE";
		}
		else
		{
			puzzleWinText.text = "INCOMPLETE";
		}
	}

	/// <summary>
	/// Picks one voice by reward band after a one-second delay. For example, 119 coins falls in
	/// 100–149 and plays SoundVoiceVexceptional, while under 50 plays the puzzle-fail sound
	/// instead.
	/// </summary>
	public IEnumerator RewardVoiceEffect()
	{
		yield return new WaitForSeconds(1.0f);
		
		if(rewardCoins < 50)
		{
			_soundController.SoundPuzzleFail();
		}
		
		if(rewardCoins >= 50 && rewardCoins < 100)
		{
			_soundController.SoundVoiceVexcellent();
		}
		
		if(rewardCoins >= 100 && rewardCoins < 150)
		{
			_soundController.SoundVoiceVexceptional();
		}
		
		if(rewardCoins >= 150 && rewardCoins < 200)
		{
			_soundController.SoundVoiceVexemplary();
		}
		
		if(rewardCoins >= 200 && rewardCoins < 300)
		{
			_soundController.SoundVoiceVextraordinary();
		}
		
		if(rewardCoins >= 300)
		{
			_soundController.SoundVoiceVexquisite();
		}
		
	}	
	
	public IEnumerator RewardVoicePuzzle()
	{
		yield return new WaitForSeconds(1.5f);
		_soundController.SoundGameSummaryVoice();
	}

	//Check sound toggle
	public void CheckSoundToggle()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so with no saved preference the sound-on
		// button is shown.
		_soundToggle = PlayerPrefs.GetInt("SoundToggle");
		
		if(_soundToggle == 0)
		{
			soundOffButton.SetActiveRecursively(false);
			soundOnButton.SetActiveRecursively(true);
		}
		else
		{
			soundOffButton.SetActiveRecursively(true);
			soundOnButton.SetActiveRecursively(false);
		}
	}
	
	//HTween functions
	public void Play (bool forward)
	{
		// tweenTarget is set in Start, but the code falls back to this object if the field is
		// cleared later.
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}

		// The array is kept in mTweens so that Update can watch for completion. This happens even
		// when the array is empty.
		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			// No tween found -- thus no animation -- so just disable the target instead
			if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable)
				NGUITools.SetActive(tweenTarget, false);
		}
		else
		{
			bool activated = false;
			// Reverse flips the requested direction once, before any tweener is started.
			if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;

			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];
				
				if (tw.tweenGroup == tweenGroup)
				{

					if (!activated && !NGUITools.GetActive(go))
					{
						activated = true;
						NGUITools.SetActive(go, true);
					}

					// If the tweener's direction requirement matches, play it
					if (playDirection == AnimationOrTween.Direction.Toggle)
					{
						tw.Toggle();
					}
					else
					{
						tw.Play(forward);
					}
					if (resetOnPlay) tw.Reset();

					// Every played tweener is given this onFinished delegate, which replaces any
					// delegate it had.
					tw.onFinished = onFinished;

					// The receiver and method are passed on only when both are set; otherwise each
					// tweener keeps its own.
					if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
					{
						tw.eventReceiver = eventReceiver;
						tw.callWhenFinished = callWhenFinished;
					}
				}
			}
		}
	}
	
	//Set game score
	public void SetGameScore()
	{
		score = GameState.CurrentScore;
	}
	
	//Reset score
	public void ResetGameScore()
	{
		score = 0;
	}
	
	//VEX Helper functions
	void VexTweenComplete()
	{
		//If this is the HTween panel message one
		if(tweenTarget.name.Contains("Panel"))
		{
			
			// Runs once all watched tweens have finished, and only for a tween target whose name
			// contains "Panel". It starts the summary and points the Next button's group-2 tween
			// to the next screen.
			StartCoroutine(RunEndLevelSummary());
			
			// After a challenge game the flag is cleared and Next leads to the main menu;
			// otherwise Next leads to the ChallengeCoOp panel. "Button (Next)" must be a direct
			// child of tweenTarget.
			if (ChallengeManager.PlayingChallenge == true)
			{
				ChallengeManager.PlayingChallenge = false;
				UIButtonTween[] tweens = tweenTarget.transform.FindChild("Button (Next)").GetComponents<UIButtonTween>();
				foreach(UIButtonTween tween in tweens)
				{
					if (tween.tweenGroup == 2)
					{
						tween.tweenTarget = GameObject.Find("Panel (Main Menu)");
					}	
				}
			}
			else
			{
				UIButtonTween[] tweens = tweenTarget.transform.FindChild("Button (Next)").GetComponents<UIButtonTween>();
				foreach(UIButtonTween tween in tweens)
				{
					if (tween.tweenGroup == 2)
					{
						tween.tweenTarget = GameObject.Find("Panel (ChallengeCoOp)");
					}
				}
			}
			
			// With tweenGroup 2, the panel's scale-on-enable component is also told to enable the
			// panel.
			if(tweenGroup == 2)	
			{
				tweenTarget.GetComponent<UIButtonScaleOnEnablePanel>().PanelEnable();	
			}
		}
	}
}
