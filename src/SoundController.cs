//SoundController 
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one-shot sounds for game events. Start loads every clip once, and each public Sound method
/// picks a clip, a volume and a pitch, then hands them to PlayAudioClip, which sets up a pooled
/// AudioShot object and plays it. Effect clips are mostly scaled by soundVolume and voice clips by
/// voiceVolume, but some methods pass a fixed volume instead.
/// </summary>
public class SoundController : MonoBehaviour       
{
	#region Sounds
	
	//Global volume levels settings
	public float soundVolume = 1.0f;
	public float musicVolume = 0.2f;
	/// <summary>
	/// Passed as the volume for the voice methods, and also for the game summary and game-over
	/// effect sounds. AudioSource clamps volume to the 0 to 1 range, so values outside it act like
	/// the nearest end.
	/// </summary>
	public float voiceVolume = 1.0f;
	/// <summary>
	/// Holds the last index drawn by the game-over and summary pickers. It is overwritten on each
	/// such call and read only inside the method that drew it.
	/// </summary>
	public int random;
	
	// Audio Clips
	AudioClip _blockSelect;
	AudioClip _deadBlock;
	AudioClip _blackHole;
	AudioClip _bombExplode;
	AudioClip _bombIgnite;
	AudioClip _chainComplete1;
	AudioClip _chainComplete2;
	AudioClip _chainComplete3;
	AudioClip _chainComplete4;
	AudioClip _coins;
	AudioClip _penalizeGoal;
	AudioClip _timeRunningOut;
	AudioClip _select;
	AudioClip _select2;
	AudioClip _newBlock;
	AudioClip _mysteryBlock;
	AudioClip _powerupRandom;
	AudioClip _bombSwitch;
	AudioClip _detonateExplode;
	AudioClip _xBlock;
	AudioClip _clearColor;
	AudioClip _addTime;
	AudioClip _scoreMultiply;
	AudioClip _blockPopOut;
	AudioClip _fireStart;
	AudioClip _fireGo;
	AudioClip _gameOverEffect1;
	AudioClip _gameOverEffect2;
	AudioClip _gameOverEffect3;
	AudioClip _puzzleFail;
	AudioClip _achievement;
	AudioClip _gameSummarySound;
	/// <summary>
	/// Played by SoundChainExplode, under that method's one-second throttle.
	/// </summary>
	AudioClip _boom;
	AudioClip _chainExplode1;
	AudioClip _voiceAccepted;
	AudioClip _voiceArcade;
	AudioClip _voiceBegin;
	AudioClip _voiceBlackHole;
	AudioClip _voiceBlast;
	AudioClip _voiceChallenge;
	AudioClip _voiceClearColor;
	AudioClip _voiceComplete;
	AudioClip _voiceDetonate;
	AudioClip _voiceFire;
	AudioClip _voiceFreePlay;
	AudioClip _voiceGameOver1;
	AudioClip _voiceGameOver2;
	AudioClip _voiceMystery;
	AudioClip _voicePuzzle;
	AudioClip _voiceRandomize;
	AudioClip _voiceScoreMultiply;
	AudioClip _voiceTime;
	AudioClip _voiceTimed;
	AudioClip _voiceTimesUp;
	AudioClip _voiceVexBlocks;
	AudioClip _voiceVexcellent;
	AudioClip _voiceVexceptional;
	AudioClip _voiceVexemplary;
	AudioClip _voiceVexquisite;
	AudioClip _voiceVextinction;
	AudioClip _voiceXBlock;
	AudioClip _voiceNoMoves;
	AudioClip _voiceNudgeSent;
	AudioClip _voiceChallWon;
	AudioClip _voiceChallLost;
	AudioClip _voiceCoopWon;
	AudioClip _voiceCoopLost;
	AudioClip _voiceVextraordinary;
	AudioClip _voiceGood;

	
	//Main Audio
	AudioClip _clip;
	/// <summary>
	/// Set in Start to this component's own GameObject, so every sound is spawned at this object's
	/// position and rotation.
	/// </summary>
	GameObject _mainCamera;
	
	//Resource
	GameObject _audioShot;
	
	//Vibration
	int _vibration;
	
	//Dead Block Timer;
	bool _deadBlockTimer;
	/// <summary>
	/// True for one second after SoundChainExplode plays, and further calls in that second are
	/// dropped. Only ChainExplodeCountdown sets and clears it.
	/// </summary>
	bool _chainExplodeTimer;
	
	#endregion
	
	/// <summary>
	/// Loads the AudioShot prefab and every clip once. Any Sound method called before this runs
	/// finds _audioShot and the clip fields still null. Resources.Load returns null for a missing
	/// path, and the as cast yields null for an asset that is not an AudioClip, so a wrong path
	/// only shows up when that sound is played.
	/// </summary>
	void Start()
	{
		//Resources
		_audioShot = (GameObject)Resources.Load("AudioShot");
		_mainCamera = this.transform.gameObject;
		// Read once here, with 1 as the value when the key has never been saved. A later change to
		// the Vibration preference is not picked up until Start runs again.
		_vibration = PlayerPrefs.GetInt("Vibration", 1);
		
		#region Clips
		
		// Each path is relative to a Resources folder and has no file extension. Effects come from
		// Audio/Effects and voices from Audio/Voice.
		_blockSelect = Resources.Load("Audio/Effects/blockSelect") as AudioClip;
		_deadBlock = Resources.Load("Audio/Effects/DeadBlock") as AudioClip;
		_blackHole = Resources.Load("Audio/Effects/BlackHole") as AudioClip;
		_bombExplode = Resources.Load("Audio/Effects/BombExplode") as AudioClip;
		_bombIgnite = Resources.Load("Audio/Effects/BombIgnite") as AudioClip;
		_chainComplete1 = Resources.Load("Audio/Effects/ChainComplete1") as AudioClip;
		_chainComplete2 = Resources.Load("Audio/Effects/ChainComplete2") as AudioClip;
		_chainComplete3 = Resources.Load("Audio/Effects/ChainComplete3") as AudioClip;
		_chainComplete4 = Resources.Load("Audio/Effects/ChainComplete4") as AudioClip;
		_coins = Resources.Load("Audio/Effects/Coins") as AudioClip;
		_penalizeGoal = Resources.Load("Audio/Effects/PenalizeGoal") as AudioClip;
		_timeRunningOut = Resources.Load("Audio/Effects/TimeRunningOut") as AudioClip;
		_select = Resources.Load("Audio/Effects/Select") as AudioClip;
		_select2 = Resources.Load("Audio/Effects/Select2") as AudioClip;
		_newBlock = Resources.Load("Audio/Effects/NewBlock") as AudioClip;
		_mysteryBlock = Resources.Load("Audio/Effects/MysteryBlock") as AudioClip;
		_powerupRandom = Resources.Load("Audio/Effects/PowerupRandom") as AudioClip;
		_bombSwitch = Resources.Load("Audio/Effects/BombSwitch") as AudioClip;
		_detonateExplode = Resources.Load("Audio/Effects/DetonateExplosion") as AudioClip;
		_xBlock = Resources.Load("Audio/Effects/PowerUpXBlock") as AudioClip;
		_clearColor = Resources.Load("Audio/Effects/PowerUpClearColor") as AudioClip;
		_addTime = Resources.Load("Audio/Effects/AddTime") as AudioClip;
		_scoreMultiply = Resources.Load("Audio/Effects/PowerUpScoreMultiply") as AudioClip;
		_blockPopOut = Resources.Load("Audio/Effects/BlockPopOut") as AudioClip;
		_fireStart = Resources.Load("Audio/Effects/FireStart") as AudioClip;
		_fireGo = Resources.Load("Audio/Effects/FireGo") as AudioClip;
		_gameOverEffect1 = Resources.Load("Audio/Effects/GameOverEffect1") as AudioClip;
		_gameOverEffect2 = Resources.Load("Audio/Effects/GameOverEffect2") as AudioClip;
		_gameOverEffect3 = Resources.Load("Audio/Effects/GameOverEffect3") as AudioClip;
		_puzzleFail = Resources.Load("Audio/Effects/PuzzleFail") as AudioClip;
		_achievement = Resources.Load("Audio/Effects/Achievement") as AudioClip;
		_gameSummarySound = Resources.Load("Audio/Effects/GameSummarySound") as AudioClip;
		_boom = Resources.Load("Audio/Effects/Boom") as AudioClip;
		_chainExplode1 = Resources.Load("Audio/Effects/ChainExplode1") as AudioClip;
		
		_voiceAccepted = Resources.Load("Audio/Voice/Accepted") as AudioClip;
		_voiceArcade = Resources.Load("Audio/Voice/Arcade") as AudioClip;
		_voiceBegin = Resources.Load("Audio/Voice/Begin") as AudioClip;
		_voiceBlackHole = Resources.Load("Audio/Voice/BlackHole") as AudioClip;
		_voiceBlast = Resources.Load("Audio/Voice/Blast") as AudioClip;
		_voiceChallenge = Resources.Load("Audio/Voice/Challenge") as AudioClip;
		_voiceClearColor = Resources.Load("Audio/Voice/ClearColor") as AudioClip;
		_voiceComplete = Resources.Load("Audio/Voice/Complete") as AudioClip;
		_voiceDetonate = Resources.Load("Audio/Voice/Detonate") as AudioClip;
		_voiceFire = Resources.Load("Audio/Voice/Fire") as AudioClip;
		_voiceFreePlay = Resources.Load("Audio/Voice/FreePlay") as AudioClip;
		_voiceGameOver1 = Resources.Load("Audio/Voice/GameOver1") as AudioClip;
		_voiceGameOver2 = Resources.Load("Audio/Voice/GameOver2") as AudioClip;
		_voiceMystery = Resources.Load("Audio/Voice/Mystery") as AudioClip;
		_voicePuzzle = Resources.Load("Audio/Voice/Puzzle") as AudioClip;
		_voiceRandomize = Resources.Load("Audio/Voice/Randomize") as AudioClip;
		_voiceScoreMultiply = Resources.Load("Audio/Voice/ScoreMultiply") as AudioClip;
		_voiceTime = Resources.Load("Audio/Voice/Time") as AudioClip;
		_voiceTimed = Resources.Load("Audio/Voice/Timed") as AudioClip;
		_voiceTimesUp = Resources.Load("Audio/Voice/TimesUp") as AudioClip;
		_voiceVexBlocks = Resources.Load("Audio/Voice/VexBlocks") as AudioClip;
		_voiceVexcellent = Resources.Load("Audio/Voice/Vexcellent") as AudioClip;
		_voiceVexceptional = Resources.Load("Audio/Voice/Vexceptional") as AudioClip;
		_voiceVexemplary = Resources.Load("Audio/Voice/Vexemplary") as AudioClip;
		_voiceVexquisite = Resources.Load("Audio/Voice/Vexquisite") as AudioClip;
		_voiceVextinction = Resources.Load("Audio/Voice/Vextinction") as AudioClip;
		_voiceXBlock = Resources.Load("Audio/Voice/XBlock") as AudioClip;
		_voiceCoopWon = Resources.Load("Audio/Voice/CoopWon") as AudioClip;
		_voiceCoopLost = Resources.Load("Audio/Voice/CoopLost") as AudioClip;
		_voiceChallWon = Resources.Load("Audio/Voice/ChallWon") as AudioClip;
		_voiceChallLost = Resources.Load("Audio/Voice/ChallLost") as AudioClip;
		_voiceNudgeSent = Resources.Load("Audio/Voice/NudgeSent") as AudioClip;
		_voiceGood = Resources.Load("Audio/Voice/Good") as AudioClip;
		_voiceVextraordinary = Resources.Load("Audio/Voice/Vextraordinary") as AudioClip;
		
		#endregion
		
		//Bools
		_deadBlockTimer = false;
		// Both throttles start open, so the first dead block sound and the first chain explosion
		// play at once.
		_chainExplodeTimer = false;
	}
	
	#region Effects
	
	/// <summary>
	/// Each effect method here stores its clip in _clip and plays it at soundVolume and normal
	/// pitch. _clip is shared by all methods, so it ends up holding whichever clip was played last.
	/// </summary>
	public void SoundFireStart()
	{
		_clip = _fireStart;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundFireGo()
	{
		_clip = _fireGo;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundXBlock()
	{
		_clip = _xBlock;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundClearColor()
	{
		_clip = _clearColor;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundAddTime()
	{
		_clip = _addTime;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundScoreMultiply()
	{
		_clip = _scoreMultiply;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundBlockPopOut()
	{
		_clip = _blockPopOut;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	#endregion
	
	#region Voices
	
	/// <summary>
	/// Voice methods follow the same pattern but use voiceVolume, so voice and effect levels can be
	/// set separately.
	/// </summary>
	public void SoundVoiceAccepted()
	{
		_clip = _voiceAccepted;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceChallWon()
	{
		_clip = _voiceChallWon;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceChallLost()
	{
		_clip = _voiceChallLost;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceCoopWon()
	{
		_clip = _voiceCoopWon;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceCoopLost()
	{
		_clip = _voiceCoopLost;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceNudgeSent()
	{
		_clip = _voiceNudgeSent;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceArcade()
	{
		_clip = _voiceArcade;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceBegin()
	{
		_clip = _voiceBegin;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceBlackHole()
	{
		_clip = _voiceBlackHole;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceBlast()
	{
		_clip = _voiceBlast;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceChallenge()
	{
		_clip = _voiceChallenge;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceClearColor()
	{
		_clip = _voiceClearColor;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceComplete()
	{
		_clip = _voiceComplete;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceDetonate()
	{
		_clip = _voiceDetonate;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceFire()
	{
		_clip = _voiceFire;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceFreePlay()
	{
		_clip = _voiceFreePlay;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}

	public void SoundVoiceGameOver()
	{
		// Random.Range with int arguments excludes the upper bound, so it returns 0, 1 or 2. Each
		// if matches exactly one value, so _clip is always set before playing. Adding a fourth
		// clip means raising the bound to 4 as well.
		random = UnityEngine.Random.Range (0, 3);

		if(random == 0)
		{
			_clip = _voiceGameOver1;
		}

		if(random == 1)
		{
			_clip = _voiceGameOver2;
		}

		if(random == 2)
		{
			_clip = _voiceVextinction;
		}

		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	/// <summary>
	/// Plays an effect clip but scales it by voiceVolume, so the voice setting controls how loud it
	/// is.
	/// </summary>
	public void SoundGameSummary()
	{
		_clip = _gameSummarySound;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceNoMoves()
	{
	}
	
	/// <summary>
	/// Uses the same three-way pick as SoundVoiceGameOver, here over the three game-over effect
	/// clips. It is also played at voiceVolume.
	/// </summary>
	public void SoundEffectGameOver()
	{
		random = UnityEngine.Random.Range (0, 3);
		
		if(random == 0)
		{
			_clip = _gameOverEffect1;
		}
		
		if(random == 1)
		{
			_clip = _gameOverEffect2;
		}
		
		if(random == 2)
		{
			_clip = _gameOverEffect3;
		}
		
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundGameSummaryVoice()
	{
		// Range(0, 5) yields 0 to 4, one value per praise clip; for example, a draw of 3 plays
		// Vexquisite. The five ifs are exclusive, so exactly one of them assigns _clip.
		random = UnityEngine.Random.Range (0, 5);
		
		if(random == 0)
		{
			_clip = _voiceVexcellent;
		}
		
		if(random == 1)
		{
			_clip = _voiceVexceptional;
		}
		
		if(random == 2)
		{
			_clip = _voiceVexemplary;
		}

		if(random == 3)
		{
			_clip = _voiceVexquisite;
		}
		
		if(random == 4)
		{
			_clip = _voiceVextraordinary;
		}
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceMystery()
	{
		_clip = _voiceMystery;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoicePuzzle()
	{
		_clip = _voicePuzzle;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceRandomize()
	{
		_clip = _voiceRandomize;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceScoreMultiply()
	{
		_clip = _voiceScoreMultiply;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceTime()
	{
		_clip = _voiceTime;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceTimed()
	{
		_clip = _voiceTimed;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceTimesUp()
	{
		_clip = _voiceTimesUp;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVexBlocks()
	{
		_clip = _voiceVexBlocks;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVexcellent()
	{
		_clip = _voiceVexcellent;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVexceptional()
	{
		_clip = _voiceVexceptional;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVexquisite()
	{
		_clip = _voiceVexquisite;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVexemplary()
	{
		_clip = _voiceVexemplary;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVextraordinary()
	{
		_clip = _voiceVextraordinary;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceVextinction()
	{
		_clip = _voiceVextinction;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);

	}
	
	public void SoundVoiceXBlock()
	{
		_clip = _voiceXBlock;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}
	
	public void SoundVoiceGood()
	{
		_clip = _voiceGood;
		PlayAudioClip (_clip, _mainCamera.transform.position, voiceVolume, 1.0f);
	}

	#endregion
	
	#region Sound Effects

	/// <summary>
	/// The only method whose pitch comes from the caller. Pitch also sets how long the pooled
	/// object is held: a 0.5 s clip at pitch 2 is released after 0.25 s. A pitch of 0 makes that
	/// delay infinite.
	/// </summary>
	public void SoundBlockSelect(float pitch)
	{
		_clip = _blockSelect;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, pitch);
	}
	
	/// <summary>
	/// Ignores soundVolume and plays at a fixed quarter volume and half pitch. It therefore sounds
	/// an octave lower, and its object is held for twice the clip length.
	/// </summary>
	public void SoundNewBlock()
	{
		_clip = _newBlock;
		PlayAudioClip (_clip, _mainCamera.transform.position, 0.25f, 0.5f);
	}
	
	/// <summary>
	/// Throttled to one play per second: calls made while _deadBlockTimer is true are dropped, not
	/// queued. With calls at 0 s, 0.4 s and 1.2 s, only the first and the last play.
	/// </summary>
	public void SoundDeadBlock()
	{
		if(!_deadBlockTimer)
		{
			_clip = _deadBlock;
			// StartCoroutine runs DeadBlockCountdown up to its first yield before returning. The
			// flag is therefore already true when the sound plays, so another call in the same
			// frame is blocked.
			StartCoroutine(DeadBlockCountdown());
			PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
		}
	}
	
	public IEnumerator DeadBlockCountdown()
	{
		_deadBlockTimer = true;
		// WaitForSeconds counts scaled time, so a lower Time.timeScale stretches the lockout, and
		// a timeScale of 0 holds it until time runs again.
		yield return new WaitForSeconds(1f);
		_deadBlockTimer = false;
	}
	
	/// <summary>
	/// Uses the same one-second throttle as SoundDeadBlock but with its own flag, so the two sounds
	/// never block each other. It plays _boom at a fixed half volume, ignoring soundVolume.
	/// </summary>
	public void SoundChainExplode()
	{
		if(!_chainExplodeTimer)
		{
			_clip = _boom;
			StartCoroutine(ChainExplodeCountdown());
			PlayAudioClip (_clip, _mainCamera.transform.position, 0.5f, 1f);
		}
	}
	
	public void SoundChainExplodeSmall()
	{
	}
	
	public IEnumerator ChainExplodeCountdown()
	{
		_chainExplodeTimer = true;
		// Uses scaled time like DeadBlockCountdown, so the chain explosion lockout also follows
		// Time.timeScale.
		yield return new WaitForSeconds(1f);
		_chainExplodeTimer = false;
	}
	
	public void SoundBlackHole()
	{
		_clip = _blackHole;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundBombIgnite()
	{
		_clip = _bombIgnite;
		// Uses a fixed volume of 0.1 whatever soundVolume is set to.
		PlayAudioClip (_clip, _mainCamera.transform.position, 0.1f, 1.0f);
	}
	
	public void SoundBombSwitch1()
	{
		_clip = _bombSwitch;
		// Uses a fixed half volume at normal pitch; SoundBombSwitch2 plays the same clip higher.
		PlayAudioClip (_clip, _mainCamera.transform.position, 0.5f, 1.0f);
	}
	
	public void SoundBombSwitch2()
	{
		_clip = _bombSwitch;
		// At pitch 1.5 the clip plays higher and faster, so a 3 s clip frees its object after 2 s.
		PlayAudioClip (_clip, _mainCamera.transform.position, 0.5f, 1.5f);
	}
	
	public void SoundBombExplode()
	{
		_clip = _bombExplode;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundChainComplete1()
	{
		_clip = _chainComplete1;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundChainComplete2()
	{
		_clip = _chainComplete2;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundChainComplete3()
	{
		_clip = _chainComplete3;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundChainComplete4()
	{
		_clip = _chainComplete4;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundCoins()
	{
		_clip = _coins;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundPenalizeGoal()
	{
		_clip = _penalizeGoal;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundTimeRunningOut()
	{
		_clip = _timeRunningOut;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundSelect()
	{
		_clip = _select;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundSelect2()
	{
		_clip = _select2;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundPowerupRandom()
	{
		_clip = _powerupRandom;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundMysteryBlock()
	{
		_clip = _mysteryBlock;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundDetonateExplode()
	{
		_clip = _detonateExplode;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundPuzzleFail()
	{
		_clip = _puzzleFail;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}
	
	public void SoundAchievement()
	{
		_clip = _achievement;
		PlayAudioClip (_clip, _mainCamera.transform.position, soundVolume, 1.0f);
	}

	#endregion

	/// <summary>
	/// Every sound goes through here, with one pooled object per call. Overlapping sounds therefore
	/// each get their own AudioSource and do not cut each other off.
	/// </summary>
	private void PlayAudioClip(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		// The shot is placed at the given position and takes this object's rotation; every caller
		// passes this object's own position.
		GameObject audioShotGO = ObjectPoolManager.CreatePooled(_audioShot, position, _mainCamera.transform.rotation);
		AudioSource audioSource;
		
		// The AudioShot prefab may come without an AudioSource, so one is added when missing. If
		// the pool later hands the same object back, the source is found on it instead of being
		// added again.
		if (audioShotGO.GetComponent<AudioSource>() == null)
		{
			audioSource = audioShotGO.AddComponent<AudioSource>();
		}
		else
		{
			audioSource = audioShotGO.GetComponent<AudioSource>();
		}
		// Every setting is written on each call, because a pooled object can still carry the clip,
		// volume and pitch from its previous sound.
		audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
		audioSource.clip = clip;
		audioSource.volume = volume;
		// Pitch also changes playback speed, so a pitch of 1.5 finishes sooner than the clip
		// length and a pitch of 0.5 takes twice as long.
		audioSource.pitch = pitch;
		audioSource.Play();
		// The object is returned to the pool once the clip has played at that pitch, so a long or
		// low clip keeps its object longer. If the clip failed to load, clip is null and reading
		// its length throws here.
		ObjectPoolManager.DestroyPooled(audioShotGO, clip.length / pitch);
	}

}
