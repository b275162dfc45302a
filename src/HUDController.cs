/*
 * Runs the in-game HUD for one session; InitializeHUDController must be called after Start has
 * looked up the scene objects, and it lays out the HUD, resets the timers and starts one time
 * coroutine chosen by mode. Timed mode drains a 240-second reserve that AddToTimer refills, and
 * starts the end-of-game effects when the reserve reaches zero; other modes count elapsed play
 * time until the static _gameOver flag is set. PauseGame saves the movement situation and stops
 * time, and ResumeGame, QuitToMain and PuzzleReset restore it. ResumeGame, QuitToMain and
 * RetryPuzzle do nothing while a puzzle reset runs. Sound on or off is kept in the SoundToggle
 * preference, where 0 means on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the in-game HUD and pause menu: play-time tracking, the countdown bar in Timed, the
/// goal bar in Arcade, sound state, and pause, resume, retry and quit.
/// </summary>
public class HUDController : MonoBehaviour 
{
	public Camera hudCamera;						// Camera displaying HUD elements
	public GameObject pauseBtn;						// Button controling pause
	public GameObject score;						// Current Score
	public GameObject puzzleTime;
	/// <summary>
	/// Start reassigns this from the "Achievements" object, so a value set in the Inspector is
	/// replaced.
	/// </summary>
	public Stats Stats;								// Stat object in the scene - used to track time playing
	/// <summary>
	/// PositionHUD places all three slots and sizes them from slot 0, so each slot must hold a
	/// button with UIActionBtn and EZScreenPlacement.
	/// </summary>
	public GameObject[] powerupBtn = new GameObject[3];
		
	private bool _paused;							// Game is paused or not
	
	public static bool _gameOver = false;
	private static bool GameOver
	{
		get
		{
			return _gameOver;
		}
		set
		{
			_gameOver = value;
		}
	}
	
	public bool Paused
	{
		get
		{
			return _paused;
		}
		set
		{
			_paused = value;
		}
	}
	
	/// <summary>
	/// One-shot flags for the play-time achievements; Start clears them and Update sets each once
	/// its threshold is passed.
	/// </summary>
	public bool timeCheck3;
	public bool timeCheck5;
	public bool timeCheck10;
	public bool timeCheck20;
	
	public string displayTime;
	public bool timeUnder40;
	/// <summary>
	/// Seconds of reserve granted per block in Timed; starts at 2, and DecreaseTimeBar lowers it by
	/// 0.5 every 30 seconds down to 0.5.
	/// </summary>
	private float _timedMultiplier = 2f;
	public float TimedMultiplier
	{
		get
		{
			return _timedMultiplier;
		}
		set
		{
			_timedMultiplier = value;
		}
	}
	
	/// <summary>
	/// Starting value and cap of the Timed reserve: 240 seconds.
	/// </summary>
	private float _maxTime = 4*60f;
	
	//Timed Mode
	public UIProgressBar timedModeBar;				// Progress Bar for timed mode
	public GameObject timedBarGlow;					// Glow for timed mode bar
	
	//Arcacde
	public UIProgressBar arcadeModeBar;
	public GameObject arcadeProgress;
	public SpriteText arcadeProgText;
	
	// Pause Options
	public GameObject pauseTutorialButton;
	
	public GameObject hudBackground;
	
	public float _totalSecondsElapsed;				// Total amount of time in seconds so far.
	public float TotalSecondsElapsed
	{
		get
		{
			return _totalSecondsElapsed;
		}
		set
		{
			_totalSecondsElapsed = value;
		}
	}
	
	private int _coinsEarned;
	public int CoinsEarned
	{
		get
		{
			return _coinsEarned;
		}
		set
		{
			_coinsEarned = value;
		}
	}
	
	private UIStateToggleBtn _soundToggleBtn;
	
	private Vector3[] _powerupPos = new Vector3[3];
	
	private int _soundToggle;
	private float _timeBarValue;
	/// <summary>
	/// Set to _maxTime / 0.86, so a full reserve maps to a bar value of 0.86.
	/// </summary>
	private float _timeBarValueDividend;
	private float _timeRemaining;
	
	private float _arcadeGoalTotal;
	private float _arcadeGoalBarValueDividend;
	private float _arcadeGoalProgress;
	
	private SoundController _soundController;
	private bool _timeUnder40Start;
	
	/// <summary>
	/// World-space height of one screen pixel at this object's depth from the HUD camera;
	/// PositionHUD divides sizes by it to get pixels.
	/// </summary>
	private float _worldUnitsPerScreenPixel;
	private float _dist;
	private Plane _nearPlane;

	private Vector2 _pauseBtnSize;
	private Vector2 _timeBarSize;
	private Vector2 _powerupSize;
	private Vector2 _arcadeBarSize;
	
	private Vector3 _pauseBtnPos;
	private Vector3 _timeBarPos;
	private Vector3 _scorePos;
	private Vector3 _arcadeBarPos;
	private Vector3 _puzzleTimePos;
	
	private Score _scoreScript;
	private GameState _gameState;
	
	/// <summary>
	/// Saved by PauseGame and restored by ResumeGame; None until the first pause.
	/// </summary>
	private GameState.MovementSituation _gameMovementSituation = GameState.MovementSituation.None;
	
	private GameObject _pauseMenu;
	private GameObject _soundOnButton;
	private GameObject _soundOffButton;
	private GameObject _puzzleRetryButton;
	private GameObject _puzzleMoves;

	private GameObject _tutorialResumeButton;
	private GameObject _tutorialBackButton;
	
	private int _firstTimeTutorial;
	private UIButtonTween[] _tutorialClick;
	
	private UILabel _coinPauseLabel;
	private PowerUpScoreMultiplier _powerUpScore;
	
	/// <summary>
	/// Set at the start of PuzzleReset and cleared just before its closing ResumeGame call, so that
	/// call is not ignored.
	/// </summary>
	private bool _resetPuzzle;
	
	/// <summary>
	/// Looks up every scene object before hiding the pause menu, because GameObject.Find returns
	/// only active objects; hiding nGUIInGame first would make the lookups of its child buttons and
	/// label fail.
	/// </summary>
	private void Start () 
	{
		_soundController = (GameObject.FindWithTag("MainCamera").GetComponent<Camera>()).GetComponent<SoundController>();
		
		arcadeProgText = arcadeProgress.GetComponent<SpriteText>();
		
		Stats = GameObject.Find("Achievements").GetComponentInChildren<Stats>();
		_gameState = GameObject.Find("Game State Object").GetComponent<GameState>();
		hudCamera = GameObject.Find("HUD/HUDCamera").camera;
		// The HUD camera stays off until InitializeHUDController turns it on.
		hudCamera.enabled = false;
		
		_soundOnButton = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/Button (Sound On)");
		_soundOffButton = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/Button (Sound Off)");
		
		_puzzleRetryButton = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/Button (Retry)");
		
		_pauseMenu = GameObject.Find("nGUIInGame");

		_powerUpScore = GameObject.Find("Game Board Holder/Game Board").GetComponent<PowerUpScoreMultiplier>();
		
		_tutorialResumeButton = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Tactics In Game)/Panel (Content)/Button (Resume from Tactics)");
		_tutorialBackButton = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Tactics In Game)/Panel (Content)/Button (Back)");
		
		_coinPauseLabel = GameObject.Find("nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/Label (Coins)").GetComponent<UILabel>();
		
		_pauseMenu.SetActiveRecursively(false);
		hudBackground.SetActiveRecursively(false);
		_tutorialClick = pauseTutorialButton.GetComponents<UIButtonTween>();
		
		if (_puzzleMoves == null)
		{
			_puzzleMoves = GameObject.Find("HUD/PuzzleMoves");
		}
		
		// SoundToggle 0 means sound on (volume 1), and any other value mutes; a missing key reads
		// as 0.
		_soundToggle = PlayerPrefs.GetInt("SoundToggle", 0);
		if(_soundToggle == 0)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
		
		timeCheck3 = false;
		timeCheck5 = false;
		timeCheck10 = false;
		timeCheck20 = false;
		
		_scoreScript = GameObject.Find("HUD/Score").GetComponent<Score>();
	}
	
	private void Update()
	{
		// Thresholds are checked in order: the 20-minute check starts only after the 10-minute one
		// has fired, and likewise 5 after 3 in Timed. AchievementTracker is fetched only on the
		// frame a threshold is crossed.
		if (GameState.CurrentGameMode == GameState.GameMode.Freeplay)
		{
			if (!timeCheck10)
			{
				if (_totalSecondsElapsed > 10*60f)
				{
					timeCheck10 = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach10MinFree.Value = true;
				}
			}
			else if (!timeCheck20)
			{
				if (_totalSecondsElapsed > 20*60f)
				{
					timeCheck20 = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach20MinFree.Value = true;
				}
			}
		}
		
		// In Timed, _totalSecondsElapsed is advanced only by DecreaseTimeBar, so these checks
		// count time while the reserve lasts.
		if (GameState.CurrentGameMode == GameState.GameMode.Timed)
		{
			if (!timeCheck3)
			{
				if (_totalSecondsElapsed > 3*60)
				{
					timeCheck3 = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach3Time.Value = true;
				}
			}
			else if (!timeCheck5)
			{
				if (_totalSecondsElapsed > 5*60)
				{
					timeCheck5 = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach5Time.Value = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Undoes PauseGame: it restores the time scale to 1, sets the volume from SoundToggle and puts
	/// back the saved movement situation. Only a caller passing the tactics panel's resume button
	/// name gets the panel exchange below.
	/// </summary>
	public void ResumeGame(string transformName)
	{
		if (_resetPuzzle == false)
		{
			
			Time.timeScale = 1f;
			
			_soundToggle = PlayerPrefs.GetInt("SoundToggle");
			if(_soundToggle == 0)
			{
				AudioListener.volume = 1;
			}
			else
			{
				AudioListener.volume = 0;
			}
			GameState.CurrentMovementSituation = _gameMovementSituation;
			
			// Exchanges the tactics and pause panels' positions, rotations and local scales, so
			// each takes the other's place.
			if (string.Compare(transformName, "Button (Resume from Tactics)")==0)
			{
				GameObject tacticMenu = GameObject.Find("Panel (Tactics In Game)");
				GameObject pauseMenu = GameObject.Find("Panel (Pause)");
				
				Vector3 tacticPosition = tacticMenu.transform.position;
				Quaternion tacticRotation = tacticMenu.transform.rotation;
				Vector3 tacticScale =  tacticMenu.transform.localScale;
				Vector3 pauseScale =  pauseMenu.transform.localScale;
				
				tacticMenu.transform.position = pauseMenu.transform.position;
				tacticMenu.transform.rotation = pauseMenu.transform.rotation;
				
				pauseMenu.transform.position = tacticPosition;
				pauseMenu.transform.rotation = tacticRotation;
				
				tacticMenu.transform.localScale = pauseScale;
				pauseMenu.transform.localScale = tacticScale;
				
			}
			
			_pauseMenu.SetActiveRecursively(false);
			pauseBtn.active = true;
		}
	}
	
	/// <summary>
	/// Saves the current movement situation before overwriting it with Paused, so ResumeGame can
	/// put it back. A time scale of 0 also freezes Time.deltaTime and WaitForSeconds, which halts
	/// the Timed countdown and elapsed-time tracking.
	/// </summary>
	public void PauseGame()
	{
		_gameMovementSituation = GameState.CurrentMovementSituation;
		
		Time.timeScale = 0f;
		AudioListener.volume = 0;
		GameState.CurrentMovementSituation = GameState.MovementSituation.Paused;
		
		// Activates the whole menu tree, then hides the parts this pause should not show.
		_pauseMenu.SetActiveRecursively(true);
		
		
		_tutorialResumeButton.SetActiveRecursively(false);
		// The panel was switched on whole; its tooltip starts each pause closed.
		UIToolTipPauseMenu.ShowText(null);
		
		_soundToggle = PlayerPrefs.GetInt("SoundToggle", 0);
		if(_soundToggle == 0)
		{
			_soundOffButton.SetActiveRecursively(false);
			_soundOnButton.SetActiveRecursively(true);
		}
		else
		{
			_soundOffButton.SetActiveRecursively(true);
			_soundOnButton.SetActiveRecursively(false);
		}
		
		// Retry is hidden outside Puzzle; in Puzzle it stays as the recursive activation left it.
		if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
		{
			_puzzleRetryButton.SetActiveRecursively(false);
		}
		
		_coinPauseLabel.text = "COINS " + PurchaseItems.Coins;
		
		pauseBtn.active = false;
		
		// These Find calls on the checkboxes succeed only because the menu was activated above. A
		// value of 1 selects draw and any other value selects tap, and GameState.ModeForSelection
		// is set to match.
		int modeToggle = PlayerPrefs.GetInt("SelectionModeToggle", 0);

		if(modeToggle == 1) // draw
		{
			GameObject.Find("Panel (Pause)/Selection Mode Pause Menu/Checkbox (Draw Pause Menu)").GetComponent<UICheckbox>().isChecked = true;

			GameState.ModeForSelection = GameState.SelectionAbility.Draw;
		}
		else //tap
		{
			GameObject.Find("Panel (Pause)/Selection Mode Pause Menu/Checkbox (Tap Pause Menu)").GetComponent<UICheckbox>().isChecked = true;	

			GameState.ModeForSelection = GameState.SelectionAbility.Tap;
		}
	}
	
	/// <summary>
	/// Timed refill for a positive block count during the first 240 seconds of play: count times
	/// _timedMultiplier, plus 8, plus 14 above 20 blocks, plus a further 20 above 25. With a
	/// multiplier of 2, 22 blocks give 44+14+8 = 66 seconds and 30 blocks give 60+20+14+8 = 102. In
	/// any other case the count is added as plain seconds. The result is capped at _maxTime.
	/// </summary>
	public void AddToTimer(float numberOfBlocks)
	{
		
		if (numberOfBlocks > 0 && _totalSecondsElapsed < 4*60f)
		{
			_timeRemaining += numberOfBlocks * _timedMultiplier;	
			
			if (numberOfBlocks > 20)
			{
				if (numberOfBlocks > 25)
				{
					_timeRemaining += 20;	
				}
				
				_timeRemaining += 14;
			}
			
			_timeRemaining += 8;
		}	
		else
		{
			_timeRemaining += numberOfBlocks;	
		}
		
		if (_timeRemaining > _maxTime)
		{
			_timeRemaining = _maxTime;	
		}
	}
	
	/// <summary>
	/// Adds whole seconds, capped at _maxTime; integer arguments select this overload and float
	/// arguments the one above.
	/// </summary>
	public void AddToTimer(int numberOfSeconds)
	{
		
		
		_timeRemaining += numberOfSeconds;	

		if (_timeRemaining > _maxTime)
		{
			_timeRemaining = _maxTime;	
		}
	}
	
	/// <summary>
	/// Writes elapsed play time as minutes-seconds into Stats._timePlayed, then resets the counter.
	/// Working in hundredths, 125.5 s gives 12550, so minutes are 12550/6000 = 2, seconds are
	/// (12550 % 6000)/100 = 5, and the text is "02-05".
	/// </summary>
	public void EndGameTime()
	{
		int minutes = (int)(_totalSecondsElapsed*100f)/6000;
		int seconds = (int)(_totalSecondsElapsed*100f%6000f)/100;
		displayTime = string.Format("{0:00}-{1:00}", minutes, seconds);
		
		Stats._timePlayed = displayTime;
		
		minutes = 0;
		seconds = 0;
		displayTime = string.Empty;
		
		
		_totalSecondsElapsed = 0f;
	}
	
	/// <summary>
	/// Fills the bar in proportion to blocks destroyed, scaled so that reaching the goal shows
	/// 0.86: 30 of 60 gives 0.43. The label switches to GOAL only once the count exceeds the goal,
	/// so at exactly the goal it reads 60/60.
	/// </summary>
	public void UpdateArcadeGoalBar()
	{
		_arcadeGoalProgress = ((float)RunGameBoardObjects.BlocksDestroyed / (float)RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel)*0.86f;
		
		arcadeModeBar.Value = _arcadeGoalProgress;
		
		if (RunGameBoardObjects.BlocksDestroyed > RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel)
		{
			arcadeProgText.Text = "GOAL";	
		}
		else
		{
			arcadeProgText.Text = RunGameBoardObjects.BlocksDestroyed.ToString() + "/" + RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel.ToString();
		}
	}
	
	public void ResetArcadeGoalBar()
	{
		arcadeModeBar.Value = 0;
		
		arcadeProgText.Text = "0/" + RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel.ToString();
	}
	
	/// <summary>
	/// Needs Start to have run, since it uses the camera and objects found there. InitializeHUD
	/// resets elapsed time before the coroutine that advances it is started at the end.
	/// </summary>
	public void InitializeHUDController()
	{
		hudCamera.enabled = true;
		InitializeHUD();
		
		timeUnder40 = false;
		_timeUnder40Start = false;
		
		// A full reserve gives 240 / (240/0.86) = 0.86, matching the bar's starting value.
		_timeRemaining = _maxTime;
		_timedMultiplier = 2f;
		_timeBarValueDividend = (_maxTime / 0.86f);
		timedModeBar.Value = 0.86f;
		timedBarGlow.SetActiveRecursively(false);
		
		arcadeModeBar.Value = 0f;
		
		// On first run, writes the default SoundToggle of 0 (sound on).
		if (!PlayerPrefs.HasKey("SoundToggle"))
		{
			PlayerPrefs.SetInt("SoundToggle", 0);
			_soundToggle = 0;
		}
		else
		{
			_soundToggle = PlayerPrefs.GetInt("SoundToggle");	
		}
		
		PositionHUD();
		
		// Timed counts play time inside DecreaseTimeBar; every other mode uses
		// TrackElapsedGameTime, so the two never run together.
		if (GameState.CurrentGameMode == GameState.GameMode.Timed)
		{
			StartCoroutine(DecreaseTimeBar());
		}
		else
		{
			StartCoroutine(TrackElapsedGameTime());
		}
	}
	
	/// <summary>
	/// Restores time scale and volume, flags the music and end-of-game components for a quit,
	/// starts GameOverEffects, resets the score and the multiplier power-up, turns off the HUD
	/// camera and records play time through EndGameTime.
	/// </summary>
	public void QuitToMain()
	{
		if (_resetPuzzle == false)
		{
			Time.timeScale = 1f;
			
			_soundToggle = PlayerPrefs.GetInt("SoundToggle");
			if(_soundToggle == 0)
			{
				AudioListener.volume = 1;
			}
			else
			{
				AudioListener.volume = 0;
			}
			
			Camera.mainCamera.GetComponent<ChangeMusic>().quitButton = true;
			
			GameState.CurrentMovementSituation = GameState.MovementSituation.Down;
			
			_pauseMenu.SetActiveRecursively(false);
			
			GameObject.Find("Game Board Holder/Game Board").transform.GetComponent<EndOfGameBehaviours>().quitGame = true;
			StartCoroutine(GameObject.Find("Game Board Holder/Game Board").transform.GetComponent<EndOfGameBehaviours>().GameOverEffects());
			
			_scoreScript.ArcadeLevelMultiplierReset();
			_scoreScript.ScoreReset();
			GameState.CurrentScore = 0;
			
			GameState.ScoreMultiplierPowerUp = 1;
			
			hudCamera.enabled = false;
			
			
			
			EndGameTime();
		}
	}
	
	/// <summary>
	/// StopAllCoroutines halts every coroutine on this component, including the time tracker and
	/// any pending PauseBtnActivate, before the reset begins.
	/// </summary>
	public void RetryPuzzle()
	{
		if (_resetPuzzle == false)
		{
			StopAllCoroutines();
			StartCoroutine(PuzzleReset());
		}
	}
	
	/// <summary>
	/// Flips the pause button's visibility based on its own active flag.
	/// </summary>
	public void TogglePauseButton()
	{
		if (pauseBtn.active == true)
		{
			pauseBtn.SetActiveRecursively(false);
		}
		else
		{
			pauseBtn.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// The sound buttons' handler (the main menu's, the summary's and the pause menu's): flips
	/// SoundToggle and shows the other button of the tapped one's pair. While paused the volume
	/// stays 0 and ResumeGame applies the setting.
	/// </summary>
	public void ToggleSound(GameObject soundButton)
	{
		// Starts the flip from the stored preference, not from the field.
		_soundToggle = PlayerPrefs.GetInt("SoundToggle", 0) == 0 ? 1 : 0;
		PlayerPrefs.SetInt("SoundToggle", _soundToggle);
		if (GameState.CurrentMovementSituation != GameState.MovementSituation.Paused)
		{
			AudioListener.volume = 1 - _soundToggle;
		}
		soundButton.SetActiveRecursively(false);
		// The replacement button is looked up by name among the tapped button's siblings, so each
		// pair must share a parent and be named "Button (Sound On)" and "Button (Sound Off)".
		soundButton.transform.parent.Find(_soundToggle == 0 ? "Button (Sound On)" : "Button (Sound Off)").gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Restarts the current puzzle behind the splash panel. It clears the power-up flags, records
	/// play time and waits for the board to settle. It then asks EndOfGameBehaviours to reset and
	/// waits for GameState.PuzzleMode to finish, before hiding the splash and resuming.
	/// </summary>
	private IEnumerator PuzzleReset()
	{
		_resetPuzzle = true;
		
		GameObject splash = GameObject.Find("InGamePanel (Parent)/Panel (Splash InGame)");
		Vector3 splashHomePos = splash.transform.position;
		
		Vector3 splashShowPos = GameObject.Find("InGamePanel (Parent)/Panel (Pause)").transform.position;
		
		// Puts the splash 0.2 units nearer on z than the pause panel so that it covers it.
		splashShowPos.z -= 0.2f;
		
		splash.transform.position = splashShowPos;
		
		GameObject powerUpHUDController = GameObject.Find("PowerUpHUDController");
		
		RunGameBoardObjects.Powerup_Xblocks = false;
		RunGameBoardObjects.Powerup_PickOneColour = false;
		RunGameBoardObjects.Powerup_BombBlock = false;
		RunGameBoardObjects.Powerup_FireBlock = false;
		
		EndGameTime();
		
		
		powerUpHUDController.active = false;
		
		// Time must run again for the yields and waits below to progress, because PauseGame set
		// the scale to 0.
		Time.timeScale = 1f;
		yield return null;
		
		// If no movement situation had been saved, this waits until another component sets one and
		// saves it, so the final ResumeGame restores that value instead of None.
		if (_gameMovementSituation == GameState.MovementSituation.None)
		{
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;
			while(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
			{
				yield return null;
			}
			_gameMovementSituation = GameState.CurrentMovementSituation;
		}
		
		GameState.CurrentMovementSituation = GameState.MovementSituation.PuzzleModeReset;
		
		yield return new WaitForSeconds(0.5f);
		
		
		// While a bomb explosion is flagged, the explosion state is cleared and rechecked every
		// 0.3 seconds before the board reset is requested.
		while (GameState.BombBlockExplosionOccuring)
		{
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;

			GameState.BombBlockExplosionOccuring = false;
			GameState.ExplosionTimer = 0;
			GameState.ExplosionOccuring = false;
			
			yield return new WaitForSeconds(0.3f);
		}
		GameState.CurrentMovementSituation = GameState.MovementSituation.PuzzleModeReset;
		
		GameObject.Find("Game Board").transform.GetComponent<EndOfGameBehaviours>().RetryPuzzle();
		
		yield return StartCoroutine(_gameState.PuzzleMode());

		// Cleared before ResumeGame so that its _resetPuzzle guard lets the call through.
		_resetPuzzle = false;

		splash.transform.position = splashHomePos;
		
		// This object's own name is passed, so the panel exchange in ResumeGame runs only if that
		// name equals the tactics resume button's name.
		ResumeGame(this.transform.name);
	}
	
	/// <summary>
	/// Runs only while the FirstTime preference is 0. It pauses, shows the tactics resume button in
	/// place of back and plays the tutorial tweens. It then stores FirstTime as 1, so later calls
	/// do nothing.
	/// </summary>
	public void FirstTimeTutorial()
	{
		_firstTimeTutorial = PlayerPrefs.GetInt("FirstTime", 0);
		
		if (_firstTimeTutorial==0)
		{
			PauseGame();
			
			_tutorialBackButton.SetActiveRecursively(false);
			_tutorialResumeButton.SetActiveRecursively(true);
			
			
			
			foreach(UIButtonTween button in _tutorialClick)
			{
				button.Play(true);
			}
			
			PlayerPrefs.SetInt("FirstTime", 1);
		}
	}
	
	/// <summary>
	/// Counts scaled frame time for the modes other than Timed, so time spent paused adds nothing;
	/// stops once _gameOver is true.
	/// </summary>
	private IEnumerator TrackElapsedGameTime()
	{
		while (_gameOver == false)
		{
			_totalSecondsElapsed = _totalSecondsElapsed + Time.deltaTime;
			yield return null;
		}
		
		yield return false;
	}
	
	/// <summary>
	/// First waits CammeraMover.TurnOffItemsAfter seconds. Each frame it then adds frame time to
	/// play time and drains the reserve at four times game speed, so a full 240-second reserve with
	/// no refills empties in 60 seconds. The bar value is reserve / (240/0.86), so 120 seconds
	/// remaining gives 0.43. At zero it starts GameOverEffects.
	/// </summary>
	private IEnumerator DecreaseTimeBar()
	{
		float timeBuffer = 0;
		yield return new WaitForSeconds(Camera.main.GetComponent<CammeraMover>().TurnOffItemsAfter);
		while (_timeRemaining > 0)
		{
			_totalSecondsElapsed = _totalSecondsElapsed + Time.deltaTime;
			timeBuffer = timeBuffer + Time.deltaTime;
			
			_timeRemaining = _timeRemaining - Time.deltaTime*4;
			
			_timeBarValue = _timeRemaining / _timeBarValueDividend;
			
			timedModeBar.Value = _timeBarValue;
			
			// Every 30 seconds of play the per-block multiplier drops by 0.5, going 2, 1.5, 1 and
			// then 0.5, where it stays.
			if (timeBuffer >= 30)
			{
				timeBuffer = 0;
				
				if (_timedMultiplier > 0.5f)
				{
					_timedMultiplier = _timedMultiplier - 0.5f;
				}
				else
				{
					yield return null;
				}
			}
			
			if (_timeRemaining < 40)
			{
				timedBarGlow.SetActiveRecursively(true);
			}
			else
			{
				timedBarGlow.SetActiveRecursively(false);
			}
			
			// The warning coroutine starts once when the reserve drops below 40. It ends by itself
			// when timeUnder40 turns false, which clears _timeUnder40Start, so a later drop starts
			// it again.
			if (_timeRemaining < 40)
			{
				timeUnder40 = true;
				
				if (_timeUnder40Start == false)
				{
					StartCoroutine(TimeUnder40());
					_timeUnder40Start = true;
				}
			}
			else
			{
				timeUnder40 = false;
			}
			
			yield return null;
		}

		StartCoroutine(GameObject.Find("Game Board").GetComponent<EndOfGameBehaviours>().GameOverEffects());
		
		yield return false;
	}
	
	/// <summary>
	/// Plays the running-out sound every 1.5 seconds of game time while timeUnder40 stays true.
	/// </summary>
	private IEnumerator TimeUnder40()
	{
		while (timeUnder40)
		{
			_soundController.SoundTimeRunningOut();
			
			yield return new WaitForSeconds(1.5f);
			
		}
		
		_timeUnder40Start = false;
		StopCoroutine("TimeUnder40");
	}
	
	/// <summary>
	/// Shows only the current mode's widgets. The timed bar is hidden in Freeplay, Arcade and
	/// Puzzle, and the score is hidden in Puzzle. The arcade bar and counter appear only in Arcade,
	/// and puzzle time and moves only in Puzzle. The pause button is held back for 3 seconds.
	/// </summary>
	private void InitializeHUD()
	{
		_pauseMenu.SetActiveRecursively(false);
		
		_totalSecondsElapsed = 0f;	
		GameState.ScoreMultiplierPowerUp = 1;
		
		arcadeModeBar.gameObject.SetActiveRecursively(false);
		
		if (GameState.CurrentGameMode == GameState.GameMode.Freeplay || GameState.CurrentGameMode == GameState.GameMode.Arcade || GameState.CurrentGameMode == GameState.GameMode.Puzzle)
		{
			timedModeBar.gameObject.SetActiveRecursively(false);
		}
		
		if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
		{
			score.SetActiveRecursively(true);
			
		}
		else
		{
			score.SetActiveRecursively(false);	
		}
		
		puzzleTime.SetActiveRecursively(false);
		
		if (GameState.CurrentGameMode == GameState.GameMode.Arcade)
		{
			arcadeModeBar.gameObject.SetActiveRecursively(true);
			_arcadeGoalProgress = 0;
			arcadeProgress.gameObject.SetActiveRecursively(true);
			arcadeProgText.Text = RunGameBoardObjects.BlocksDestroyed.ToString() + "/" + RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel.ToString();
			
		}
		else
		{
			arcadeProgress.gameObject.SetActiveRecursively(false);
		}
		
		_puzzleMoves.SetActiveRecursively(false);
		
		if (GameState.CurrentGameMode == GameState.GameMode.Puzzle)
		{
			puzzleTime.SetActiveRecursively(true);
			_puzzleMoves.SetActiveRecursively(true);
		}
		
		pauseBtn.active = false;
		
		StartCoroutine(PauseBtnActivate());
	}
	
	private IEnumerator PauseBtnActivate()
	{
		yield return new WaitForSeconds(3f);
		
		pauseBtn.active = true;
	}
	
	/// <summary>
	/// Converts widget sizes to pixels with _worldUnitsPerScreenPixel and places each widget
	/// through EZScreenPlacement. The pause button, timed bar and arcade bar share one y offset
	/// from the screen height, and the score shares it with an x chosen by mode. The three power-up
	/// buttons stack in a column, each placed one button height plus a gap below the previous one.
	/// </summary>
	private void PositionHUD()
	{
		//Calculate the worldsize of a screen pixel for the desired distance (50) away from the camera. Should be wholly unnecessary but there its a precaution for allowing camera flexibility.
		_nearPlane = new Plane(hudCamera.transform.forward, hudCamera.transform.position);
		// Depth of this object in front of the HUD camera; the one-pixel measurement below is
		// taken at that depth.
		_dist = _nearPlane.GetDistanceToPoint(this.transform.position);
		_worldUnitsPerScreenPixel = Vector3.Distance(hudCamera.ScreenToWorldPoint(new Vector3(0,1,_dist)), hudCamera.ScreenToWorldPoint(new Vector3(0,0,_dist)));
		
		//Controls size according to screen size. NOTE: I always scale the width,height objects. In other words if the button had a SCALE OF 192,192 I'd simply divide the scale by the WorldUnitsPerScreenPixel to get the right virtual size.
		_pauseBtnSize = new Vector2((pauseBtn.GetComponent<UIActionBtn>().width / _worldUnitsPerScreenPixel), (pauseBtn.GetComponent<UIActionBtn>().height / _worldUnitsPerScreenPixel));
		// Width and height are swapped here: x holds the bar's height and y its width, and the
		// score offset below uses x.
		_timeBarSize = new Vector2(timedModeBar.GetComponent<UIProgressBar>().height / _worldUnitsPerScreenPixel, timedModeBar.GetComponent<UIProgressBar>().width / _worldUnitsPerScreenPixel);
		_powerupSize = new Vector2((powerupBtn[0].GetComponent<UIActionBtn>().width / _worldUnitsPerScreenPixel), (powerupBtn[0].GetComponent<UIActionBtn>().height / _worldUnitsPerScreenPixel));
		_arcadeBarSize = new Vector2(arcadeModeBar.GetComponent<UIProgressBar>().height / _worldUnitsPerScreenPixel, arcadeModeBar.GetComponent<UIProgressBar>().width / _worldUnitsPerScreenPixel);

		//Controls position (I always use an X: 0 PIXEL position for all objects that I plan on having a center anchor and two more simple 4,2 pixel anchors for side object that have "wettable" corners that I don't want off screen
		_pauseBtnPos = new Vector3(0f, -hudCamera.pixelHeight + (_pauseBtnSize.y+4/_worldUnitsPerScreenPixel), 45);
		_timeBarPos = new Vector3(0f, _pauseBtnPos.y, 45);
		_arcadeBarPos =  new Vector3(0f, _pauseBtnPos.y, 45);
		
		if (GameState.CurrentGameMode == GameState.GameMode.Timed)
		{
			// In Timed and Arcade, the score is offset sideways by the bar's width so it doesn't
			// overlap the bar.
			_scorePos = new Vector3(_timeBarSize.x-0.5f/_worldUnitsPerScreenPixel , _pauseBtnPos.y, 45);
		}
		else if (GameState.CurrentGameMode == GameState.GameMode.Arcade)
		{
			_scorePos = new Vector3(_arcadeBarSize.x-0.5f/_worldUnitsPerScreenPixel, _pauseBtnPos.y, 45);
		}
		else
		{
			_scorePos = new Vector3(_pauseBtnPos.x, _pauseBtnPos.y, 45);	
		}

		if (GameState.CurrentGameMode == GameState.GameMode.Puzzle)
		{
			_puzzleTimePos = new Vector3(_pauseBtnPos.x, _pauseBtnPos.y, 45);	
		}

		_powerupPos[0] = new Vector3(0.5f/_worldUnitsPerScreenPixel, -0.5f/_worldUnitsPerScreenPixel, 45);
		_powerupPos[1] = new Vector3(0.5f/_worldUnitsPerScreenPixel, _powerupPos[0].y-(_powerupSize.y+0.5f/_worldUnitsPerScreenPixel), 45);
		_powerupPos[2] = new Vector3(0.5f/_worldUnitsPerScreenPixel, _powerupPos[1].y-(_powerupSize.y+0.5f/_worldUnitsPerScreenPixel), 45);

		//Positions from these script methods need to use the screen pixel position in NGUI natural space, which is pixel coordinates from bottim left corner of monitor.
		pauseBtn.GetComponent<EZScreenPlacement>().PositionOnScreen(_pauseBtnPos);
		timedModeBar.GetComponent<EZScreenPlacement>().PositionOnScreen(_timeBarPos);
		arcadeModeBar.GetComponent<EZScreenPlacement>().PositionOnScreen(_arcadeBarPos);
		score.GetComponent<EZScreenPlacement>().PositionOnScreen(_scorePos);
		// puzzleTime is placed in every mode, but _puzzleTimePos is recomputed only in Puzzle and
		// otherwise keeps its earlier value.
		puzzleTime.GetComponent<EZScreenPlacement>().PositionOnScreen(_puzzleTimePos);
		
		
		powerupBtn[0].GetComponent<EZScreenPlacement>().PositionOnScreen(_powerupPos[0]);
		powerupBtn[1].GetComponent<EZScreenPlacement>().PositionOnScreen(_powerupPos[1]);
		powerupBtn[2].GetComponent<EZScreenPlacement>().PositionOnScreen(_powerupPos[2]);
		
		_puzzleMoves.GetComponent<EZScreenPlacement>().PositionOnScreen(new Vector3(0,(-0.5f/_worldUnitsPerScreenPixel)-(_powerupSize.y*6.5f),45f));
	}
	
	/// <summary>
	/// Only switches GameState's mode to MainMenu; it changes no HUD state.
	/// </summary>
	private void ReturnToMain()
	{
		GameState.CurrentGameMode = GameState.GameMode.MainMenu;
	}	
}
