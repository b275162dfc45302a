/*
 * Holds the data behind one challenge row and, when that challenge is started, copies it into a
 * single static CurrentChallengeInProgress shared by every row. StartChallengeGame then hands
 * control to the MainMenu found on the PanelController object, calling its TimedButton, so the
 * challenge runs as a timed game that can read the shared record.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


public class ChallengeListItem : MonoBehaviour {

    private string _challengeType = String.Empty;
    private string _challengerName = String.Empty;
    private int _gameID, _playerScore, _playerID, _friendScore, _coinsToWinner;

    /// <summary>
    /// Serialized so the text widgets can be wired in the inspector while staying private.
    /// </summary>
    [SerializeField]
    private SpriteText _coinsToEarn, _friendName, _targetScore, _buttonText;

    /// <summary>
    /// Static, so every row writes into the same record and the last row started wins.
    /// </summary>
    private static DataContracts.CompleteChallenge _currentChallengeInProgress;
    private MainMenu _mainMenu;

    public string ChallengeType {
        get { return _challengeType; }
        set { _challengeType = value; }
    }

    public string ChallengerName {
        get { return _challengerName; }
        set { _challengerName = value; }
    }

    public int GameID {
        get { return _gameID; }
        set { _gameID = value; }
    }

    public int PlayerScore {
        get { return _playerScore; }
        set { _playerScore = value; }
    }

    public int PlayerID {
        get { return _playerID; }
        set { _playerID = value; }
    }

    public int FriendScore {
        get { return _friendScore; }
        set { _friendScore = value; }
    }

    public int CoinsToWinner {
        get { return _coinsToWinner; }
        set { _coinsToWinner = value; }
    }

    public SpriteText CoinsToEarn {
        get { return _coinsToEarn; }
        set { _coinsToEarn = value; }
    }

    public SpriteText FriendName {
        get { return _friendName; }
        set { _friendName = value; }
    }

    public SpriteText TargetScore {
        get { return _targetScore; }
        set { _targetScore = value; }
    }

    public SpriteText ButtonText {
        get { return _buttonText; }
        set { _buttonText = value; }
    }

    public static DataContracts.CompleteChallenge CurrentChallengeInProgress {
        get { return _currentChallengeInProgress; }
        set { _currentChallengeInProgress = value; }
    }

    public MainMenu MainMenu {
        get { return _mainMenu; }
        set { _mainMenu = value; }
    }

    public void Start() {
        // Runs before the first Update and replaces any MainMenu assigned earlier through the
        // property.
        _mainMenu = GameObject.Find("PanelController").GetComponent<MainMenu>();        
    }

    public void Update() {

    }

    /// <summary>
    /// CurrentChallengeInProgress must already hold an object before this runs; the values are
    /// written into it before TimedButton so the game sees them when it starts.
    /// </summary>
    public void StartChallengeGame() {
        _currentChallengeInProgress.GameID = _gameID;
        _currentChallengeInProgress.PlayerScore = _playerScore;
        _currentChallengeInProgress.PlayerID = _playerID;
        _currentChallengeInProgress.FriendScore = _friendScore;
        _currentChallengeInProgress.CoinsToWinner = _coinsToWinner;
        
        _mainMenu.TimedButton();
    }

    public void RemoveChallengeFromList() {        
    }
}
