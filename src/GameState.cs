/*
 * Holds the game-wide state as static properties that other scripts read and write, and starts
 * each game mode. SetModeTimed, SetModeFreeplay, SetModeArcade and SetModePuzzle each start a
 * coroutine. That coroutine shows the HUD, waits out a pause, resets the score state, builds the
 * board, and starts the mode's music, grid colour and intro. SetDeviceOrientation runs on every
 * physics step and turns the device orientation into a gravity direction. Explode keeps a shared
 * explosion timer and sets the movement situation to None, and the power-up scripts wait while it
 * is None.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

public class GameState : MonoBehaviour {

	//Properties
	//----------------------------------------------------------
	private static GameOrientation _currentGameOrientation;
	
	/// <summary>
	/// The setter discards its value, so this changes only when SetDeviceOrientation writes
	/// _currentGameOrientation. The backing field starts as Portrait, the enum's first member.
	/// </summary>
	public static GameOrientation CurrentGameOrientation {
		get{return _currentGameOrientation;}
		set{}
	}
	//---------------------------------------------------------
	private static bool _explosionOccuring = false;
	
	public static bool ExplosionOccuring {
		get { return _explosionOccuring; }
		set { _explosionOccuring = value; }
	}
	//---------------------------------------------------------
	private static bool _bombBlockExplosionOccuring = false;

	public static bool BombBlockExplosionOccuring {
		get { return _bombBlockExplosionOccuring; }
		set { _bombBlockExplosionOccuring = value; }
	}
	//---------------------------------------------------------
	private static MovementSituation _currentMovementSituation = MovementSituation.PreGame;
	
	/// <summary>
	/// The power-up scripts start only when this is not None, and they wait while it is None.
	/// StartGameTextVoice holds it at PreGame and then sets Down. Explode and the power-ups set
	/// None.
	/// </summary>
	public static MovementSituation CurrentMovementSituation {
		get { return _currentMovementSituation; }
		set { _currentMovementSituation = value; }
	}
	//---------------------------------------------------------
	private static GameMode _currentGameMode;

	/// <summary>
	/// Until Start assigns MainMenu, this reads Timed, the enum's first member and the field's
	/// default.
	/// </summary>
	public static GameMode CurrentGameMode {
		get { return _currentGameMode; }
		set { _currentGameMode = value; }
	}
	//---------------------------------------------------------
	private static GameMode _selectedGameMode;

	public static GameMode SelectedGameMode {
		get { return _selectedGameMode; }
		set { _selectedGameMode = value; }
	}
	//---------------------------------------------------------
	private static GameMode _previousGameMode;
	
	public static GameMode PreviousGameMode {
		get { return _previousGameMode; }
		set { _previousGameMode = value; }
	}
	//---------------------------------------------------------
	private static SelectionAbility _modeForSelection;
	
	/// <summary>
	/// Never initialised here, so it starts as Draw, the first enum member; ChangeTapMode flips it.
	/// </summary>
	public static SelectionAbility ModeForSelection {
		get { return _modeForSelection; }
		set { _modeForSelection = value; }
	}
	//---------------------------------------------------------
	private SelectionAbility _startingSelectionMode = SelectionAbility.Tap;

	public SelectionAbility StartingSelectionMode {
		get { return _startingSelectionMode; }
		set { _startingSelectionMode = value; }
	}
	//---------------------------------------------------------
	private static PlayState _currentPlayState = PlayState.Waiting;
	
	public static PlayState CurrentPlayState {
		get { return _currentPlayState; }
		set { _currentPlayState = value; }
	}
	//---------------------------------------------------------
	private static float _explosionTimer = 0;
	
	/// <summary>
	/// Explode sets this to .8 seconds or more, and the power-up scripts set it to .1 or 1. Explode
	/// treats any value above zero as an explosion still running.
	/// </summary>
	public static float ExplosionTimer {
		get { return _explosionTimer; }
		set { _explosionTimer = value; }
	}
	//---------------------------------------------------------
	private static int _currentScore = 0;
	
	public static int CurrentScore {
		get { return _currentScore; }
		set { _currentScore = value; }
	}
	//---------------------------------------------------------
	private static int _highScore = 0;

	/// <summary>
	/// Backed by PlayerPrefs under the key highScore. Every read reloads it, giving 0 when nothing
	/// is stored, and every write saves it at once, so the static field is only a copy of the last
	/// value.
	/// </summary>
	public static int HighScore {
		get { 
			_highScore = PlayerPrefs.GetInt("highScore",0);
			return _highScore;
		}
		set { 
			_highScore = value;
			PlayerPrefs.SetInt("highScore",_highScore);
		}
	}
	//--------------------------------------------------------
	private static List<Consumable> _selectedConsumableItems = new List<Consumable>();
	
	public static List<Consumable> SelectedConsumableItems {
		get { return _selectedConsumableItems; }
		set { _selectedConsumableItems = value; }
	}
	//--------------------------------------------------------
	private static ConsumePowerUpState _consumePowerUp = ConsumePowerUpState.Waiting; 

	public static ConsumePowerUpState ConsumePowerUp {
		get { return _consumePowerUp; }
		set { _consumePowerUp = value; }
	}
	//--------------------------------------------------------
	private static bool _mysteryBlocksFound = false;
	
	public static bool MysteryBlocksFound {
		get { return _mysteryBlocksFound; }
		set { _mysteryBlocksFound = value; }
	}
	//--------------------------------------------------------
	private static List<DataContracts.HUDPowerUp> _mysteryBlocksSurrounded = new List<DataContracts.HUDPowerUp>();

	public static List<DataContracts.HUDPowerUp> MysteryBlocksSurrounded {
		get { return _mysteryBlocksSurrounded; }
		set { _mysteryBlocksSurrounded = value; }
	}
	//--------------------------------------------------------
	private static int _maxPowerUpCount = 3;
	
	public static int MaxPowerUpCount {
		get { return _maxPowerUpCount; }
		set { _maxPowerUpCount = value; }
	}
	//--------------------------------------------------------
	private static int _scoreMultiplierPowerUp = 1;
	
	/// <summary>
	/// ResetGlobalVariablesForNewGame sets this back to 1 at each new game.
	/// </summary>
	public static int ScoreMultiplierPowerUp {
		get { return _scoreMultiplierPowerUp; }
		set { _scoreMultiplierPowerUp = value; }
	}
	//--------------------------------------------------------
	private static string _puzzlePack = "1";
	
	public static string PuzzlePack {
		get { return _puzzlePack; }
		set { _puzzlePack = value; }
	}

	//Public members
	//----------------------------------------------------------
	public GameOrientation _orientation;

	//Private members
	//----------------------------------------------------------
	private Transform _boundingBox;
	/// <summary>
	/// Counts Explode calls since the timer last ran out; the count decides how much each chained
	/// explosion is lengthened.
	/// </summary>
	private int _explosionTimerCount = 0;
	/// <summary>
	/// Base explosion length in seconds, set by every Explode call.
	/// </summary>
	private float _howLongToExplodeFor = .8f;
	/// <summary>
	/// Added once for each count threshold (10, 20, 30) that the chain has passed.
	/// </summary>
	private float _howLongToExtendExplosion = .1f;
	private GameObject _hud;
	/// <summary>
	/// Magnitude of the gravity vector that SetDeviceOrientation sets.
	/// </summary>
	private float _gravityValue = 10f;
	private SoundController _soundController;
	private DisplayAccomplishmentText _displayAccomplishmentText;
	private LightGridColor _lightGridColor;
	private GameSummaryLoad _gameSummaryLoad;
	private Score _scoreScript;

	//Public Enums
	//----------------------------------------------------------
	public enum GameMode
	{
		Timed,
		Freeplay,
		Arcade,
		Puzzle,
		Pause,
		MainMenu
	};
	
	public enum GameOrientation
	{
		Portrait,
		LandscapeLeft,
		LandscapeRight,
		PortraitUpsideDown,
	};
	
	public enum MovementSituation
	{
		Down,
		None,
		PreGame,
		Paused,
		PuzzleModeReset
	};
	
	public enum PlayState
	{
		Playing,
		Waiting
	};

	public enum SelectionAbility
	{
		Draw,
		Tap
	};

	//This is called before start. Used to set inital values.
    //---------------------------------------------------------
	private void Awake()
	{	
		// Found by name once and reused by each mode coroutine to reach the board-building
		// components.
		_boundingBox = GameObject.Find("Game Board").transform;
		// Sets normal time speed; the WaitForSeconds delays in the coroutines here scale with it.
		Time.timeScale = 1;
	}
	
	// Start is called before the first frame update.
	//-------------------------------------------
	private void Start ()
	{			
		// Start leaves the game at the main menu; a mode coroutine later replaces this.
		CurrentGameMode = GameMode.MainMenu;
		CurrentGameOrientation = _orientation;	
		_soundController = Camera.mainCamera.GetComponent<SoundController>();
		_displayAccomplishmentText = Camera.mainCamera.GetComponentInChildren<DisplayAccomplishmentText>();
		_lightGridColor = GameObject.Find("BackGround").GetComponent<LightGridColor>();
		// Found by its full hierarchy path, so renaming any object on that path makes this lookup
		// fail.
		_gameSummaryLoad = GameObject.Find("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)").GetComponent<GameSummaryLoad>();
		// Applies the device orientation once before the first physics step.
		SetDeviceOrientation();
		_hud = GameObject.Find("HUD");
		_scoreScript = GameObject.Find("HUD/Score").GetComponent<Score>();
	}
	
	public void FixedUpdate ()
	{
		// Polls the device on each physics step so gravity follows the device as it turns.
		SetDeviceOrientation();
	}
	
	//This function is called by the objects, gamepieces and the directional controller. It executes a chain or Bomb explosion. 
    //----------------------------------------------------------
	public void Explode()
	{
		ExplosionOccuring = true;
		// A positive timer means an explosion is still in progress, so this call extends the
		// current chain.
		if(_explosionTimer > 0)
		{
			_explosionTimerCount++;
			// The timer is reset to .8 s, plus .1 s for each threshold the count has passed. The
			// 11th call in a chain gives .9 s, the 21st gives 1.0 s, and the 31st or later gives
			// 1.1 s.
			_explosionTimer = _howLongToExplodeFor;
			if(_explosionTimerCount > 10)
			{
				_explosionTimer += _howLongToExtendExplosion;
			}
			if(_explosionTimerCount > 20)
			{
				_explosionTimer += _howLongToExtendExplosion;
			}
			if(_explosionTimerCount > 30)
			{
				_explosionTimer += _howLongToExtendExplosion;
			}
		}
		else
		{
			// First explosion of a new chain: the count restarts at 1, and movement goes to None,
			// which makes the power-up scripts wait.
			_explosionTimerCount = 1;
			_explosionTimer = _howLongToExplodeFor;
			_currentMovementSituation = MovementSituation.None;
		}
	}
	//This function is called by the menu system to change between selection modes.
    //-----------------------------------------------------------------------------
	public void ChangeTapMode()
	{
		// Flips between the two modes; from the initial Draw, the first call gives Tap.
		if(ModeForSelection == SelectionAbility.Tap)
		{
			ModeForSelection = SelectionAbility.Draw;
		}
		else
		{
			ModeForSelection = SelectionAbility.Tap;
		}
	}

	public void SetModeTimed()
	{
		// Each SetMode method only starts the matching coroutine, so it returns before the board
		// is built.
		StartCoroutine(TimedMode());
	}
	public void SetModeFreeplay()
	{
		StartCoroutine(FreeplayMode());
	}
	public void SetModeArcade()
	{
		StartCoroutine(ArcadeMode());
	}
	public void SetModePuzzle()
	{
		StartCoroutine(PuzzleMode());
	}
	public void SetModeMenu()
	{
		// Only hides the HUD; the game mode is not changed here.
		_hud.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Keeps movement at PreGame for 2.5 seconds while the begin text shows, then sets Down and
	/// plays the begin voice. The text coroutine is started on the text component, so it runs on
	/// that object.
	/// </summary>
	public IEnumerator StartGameTextVoice()
	{
		CurrentMovementSituation = MovementSituation.PreGame;
		_displayAccomplishmentText.StartCoroutine(_displayAccomplishmentText.ShowBeginText());
		yield return new WaitForSeconds(2.5f);
		CurrentMovementSituation = MovementSituation.Down;
		_soundController.SoundVoiceBegin();
	}
	
	public void SetDeviceOrientation()
	{
		// Device states with no matching case, such as face up, face down or unknown, leave
		// _orientation at its last value, so gravity keeps its last direction.
		switch(Input.deviceOrientation)
		{
			case DeviceOrientation.Portrait :
				_orientation = GameOrientation.Portrait;
				break;
			case DeviceOrientation.PortraitUpsideDown :
				_orientation = GameOrientation.PortraitUpsideDown;
				break;
			case DeviceOrientation.LandscapeRight :
				_orientation = GameOrientation.LandscapeRight;
				break;
			case DeviceOrientation.LandscapeLeft :
				_orientation = GameOrientation.LandscapeLeft;
				break;
		}
		//If the current game orientation is different to the one last registered by iOS, change the physics tweaks.
		if(CurrentGameOrientation != _orientation)
		{
			_currentGameOrientation = _orientation;
			if(CurrentGameOrientation == GameOrientation.Portrait) 
			{
				// Portrait pulls along -y and upside-down along +y, LandscapeRight along +x and
				// LandscapeLeft along -x, each with magnitude _gravityValue; for example,
				// LandscapeLeft gives (-10, 0, 0).
				Physics.gravity = new Vector3(0,-_gravityValue,0);
			}
			else if(CurrentGameOrientation == GameOrientation.LandscapeRight) 
			{
				Physics.gravity = new Vector3(_gravityValue,0,0);
			}
			else if(CurrentGameOrientation == GameOrientation.LandscapeLeft) 
			{
				Physics.gravity = new Vector3(-_gravityValue,0,0);
			}
			else if(CurrentGameOrientation == GameOrientation.PortraitUpsideDown) 
			{
				Physics.gravity = new Vector3(0,_gravityValue,0);
			}	
		}
	}
	
	/// <summary>
	/// Every mode coroutine calls this after recording the mode and before initialising the HUD, so
	/// the new game starts from a zero score, a x1 power-up multiplier and zero elapsed seconds.
	/// </summary>
	private void ResetGlobalVariablesForNewGame()
	{
		_scoreScript.ArcadeLevelMultiplierReset();
		_scoreScript.ScoreReset();
		CurrentScore = 0;
		ScoreMultiplierPowerUp = 1;
		RunGameBoardObjects.TotalSecondsElapsed = 0;
	}
	
	/// <summary>
	/// The mode-start sequence shared by the modes: first the HUD and tutorial, then a check each
	/// frame until the game is not paused. No mode or score state changes while paused.
	/// </summary>
	private IEnumerator ArcadeMode()
	{
		_hud.SetActiveRecursively(true);
		_hud.GetComponent<HUDController>().FirstTimeTutorial();
		while(CurrentMovementSituation == MovementSituation.Paused)
		{
			yield return null;
		}
		CurrentGameMode = GameMode.Arcade;
		_gameSummaryLoad.SetCurrentMode(CurrentGameMode);
		ResetGlobalVariablesForNewGame();
		_hud.GetComponent<HUDController>().InitializeHUDController();	
		Camera.mainCamera.GetComponent<CammeraMover>().StartTimer();
		_boundingBox.GetComponent<RunGameBoard>().MakeBoard();	
		Camera.mainCamera.GetComponent<ChangeMusic>().MainMenuToGameMusic();
		GameObject.Find("Achievements/LevelStats").GetComponent<Stats>().ResetStats();
		StartCoroutine(StartGameTextVoice());
		// Each mode fades the grid to its own colour: red here, blue in Freeplay, green in Timed
		// and purple in Puzzle.
		StartCoroutine(_lightGridColor.FadeOutGridColor("red"));
		// Arcade uses its own starting spawn interval and clears the level-complete flag; the
		// other modes do not touch that flag.
		RunGameBoardObjects.TimeBetweenGamePieceSpawns = RunGameBoardObjects.startTotalTimeBetweenBlockSpawnsArcadeMode;
		RunGameBoardObjects.ArcadeLevelComplete = false;
	}
	
	/// <summary>
	/// Same sequence as ArcadeMode; only the mode, the grid colour and the starting spawn interval
	/// differ.
	/// </summary>
	private IEnumerator FreeplayMode()
	{
		_hud.SetActiveRecursively(true);
		_hud.GetComponent<HUDController>().FirstTimeTutorial();
		while(CurrentMovementSituation == MovementSituation.Paused)
		{
			yield return null;
		}
		CurrentGameMode = GameMode.Freeplay;
		_gameSummaryLoad.SetCurrentMode(CurrentGameMode);
		ResetGlobalVariablesForNewGame();
		_hud.GetComponent<HUDController>().InitializeHUDController();
		Camera.mainCamera.GetComponent<CammeraMover>().StartTimer();
		_boundingBox.GetComponent<RunGameBoard>().MakeBoard();	
		Camera.mainCamera.GetComponent<ChangeMusic>().MainMenuToGameMusic();
		GameObject.Find("Achievements/LevelStats").GetComponent<Stats>().ResetStats();
		StartCoroutine(StartGameTextVoice());
		StartCoroutine(_lightGridColor.FadeOutGridColor("blue"));
		RunGameBoardObjects.TimeBetweenGamePieceSpawns = RunGameBoardObjects.initialTimeBetweenGameSpawns;
	}
	
	/// <summary>
	/// Same sequence as ArcadeMode, with the Timed mode, green grid and timed spawn interval.
	/// </summary>
	private IEnumerator TimedMode()
	{
		_hud.SetActiveRecursively(true);
		_hud.GetComponent<HUDController>().FirstTimeTutorial();
		while(CurrentMovementSituation == MovementSituation.Paused)
		{
			yield return null;
		}
		CurrentGameMode = GameMode.Timed;
		_gameSummaryLoad.SetCurrentMode(CurrentGameMode);
		ResetGlobalVariablesForNewGame();
		_hud.GetComponent<HUDController>().InitializeHUDController();	
		Camera.mainCamera.GetComponent<CammeraMover>().StartTimer();
		_boundingBox.GetComponent<RunGameBoard>().MakeBoard();
		Camera.mainCamera.GetComponent<ChangeMusic>().MainMenuToGameMusic();
		GameObject.Find("Achievements/LevelStats").GetComponent<Stats>().ResetStats();
		StartCoroutine(StartGameTextVoice());
		StartCoroutine(_lightGridColor.FadeOutGridColor("green"));
		RunGameBoardObjects.TimeBetweenGamePieceSpawns = RunGameBoardObjects.initialTimeBetweenGameSpawnsTimedMode;
	}
	
	/// <summary>
	/// Public, unlike the other modes. It waits .1 seconds after HUD setup, builds the board with
	/// RunGameBoardPuzzle, plays puzzle music and does not run StartGameTextVoice, so movement is
	/// not moved through PreGame here.
	/// </summary>
	public IEnumerator PuzzleMode()
	{
		_hud.SetActiveRecursively(true);
		_hud.GetComponent<HUDController>().FirstTimeTutorial();
		while(CurrentMovementSituation == MovementSituation.Paused)
		{
			yield return null;
		}
		GameState.CurrentGameMode = GameMode.Puzzle;
		_gameSummaryLoad.SetCurrentMode(CurrentGameMode);
		ResetGlobalVariablesForNewGame();
		_hud.GetComponent<HUDController>().InitializeHUDController();
		yield return new WaitForSeconds(.1f);
		// The power-up HUD is found by path after the .1 second wait. It is hidden while the
		// puzzle board is built and shown again right after.
		GameObject powerUpHUDController = GameObject.Find("HUD/Powerups/PowerUpHUDController");
		powerUpHUDController.SetActiveRecursively(false);
		Camera.mainCamera.GetComponent<CammeraMover>().StartTimer();
		_boundingBox.GetComponent<RunGameBoardPuzzle>().MakeBoard();
		powerUpHUDController.SetActiveRecursively(true);
		GameObject.Find("Achievements/LevelStats").GetComponent<Stats>().ResetStats();
		StartCoroutine(_lightGridColor.FadeOutGridColor("purple"));
		Camera.mainCamera.GetComponent<ChangeMusic>().MainMenuToPuzzleMusic();
	}
}
