/*
 * Tracks friend challenges and co-op matches through static members that forward to one scene
 * instance. Awake sets that instance and OnDestroy clears it, so the list-handling statics need it
 * alive. Unsent results are kept as a JSON list under the PlayerPrefs key PendingChallenges.
 * AddActiveChallenge reloads that list, appends a received challenge and makes it current.
 * UpdateCurrentChallenge writes the local score into it, saves, builds the end-of-game text and
 * starts RemoveAllActiveChallenges, which sends each saved result to the server and saves back
 * those not accepted. The required score and creator name are static and come from the latest
 * AddActiveChallenge call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DataContracts;

public class ChallengeManager : MonoBehaviour {
    /// <summary>
    /// Set by Awake; every static method that reads the challenge lists dereferences it, so they
    /// throw if called before Awake or after OnDestroy.
    /// </summary>
    private static ChallengeManager mInstance;

    /// <summary>
    /// Static fields keep their values across scene loads, unlike the two instance fields below.
    /// </summary>
    private static bool _playingChallenge = false;
    private static string _challengType = "Challenge";
    private static GameState.GameMode _gameMode = GameState.GameMode.Freeplay;
    
    /// <summary>
    /// The challenge being played; AddActiveChallenge sets it, while UpdateCurrentChallenge and
    /// ClearCurrentChallenge reset it to null.
    /// </summary>
    private CompleteChallenge _currentChallenge;
    /// <summary>
    /// In-memory copy of the saved list, null until loaded or first added to; FillActiveChallenges
    /// replaces it with freshly deserialized objects, so objects taken from it earlier are no
    /// longer in it after a reload.
    /// </summary>
    private List<CompleteChallenge> _pendingChallenges;
    private static List<Consumable> _createChallengeConsumableItems = new List<global::DataContracts.Consumable>();
    /// <summary>
    /// Score the co-op pair must reach together, taken from RetrieveChallenge.RequiredToWin in
    /// AddActiveChallenge.
    /// </summary>
    private static int _scoreToWin = 0;
    /// <summary>
    /// Name of the user who sent the challenge, shown beside their score in the end-of-game text.
    /// </summary>
    private static string _challengeCreatorName = string.Empty;

    public static bool PlayingChallenge {
        set {
            _playingChallenge = value;
        }
        get {
            return _playingChallenge;
        }
    }
    
    public static string ChallengeType {
        set {
            _challengType = value;
        }
        get {
            return _challengType;
        }
    }
    public static GameState.GameMode GameMode {
        set {
            _gameMode = value;
        }
        get {
            return _gameMode;
        }
    }
    
    public static int PlayerScore {
        set;
        get;
    }
    public static int RequiredFriendScoreChallenge {
        set;
        get;
    }
    public static int RequiredFriendScoreCoOp {
        set;
        get;
    }

    public static int CoinsToEarnChallenge {
        set;
        get;
    }
    public static int CoinsToEarnCoOp {
        set;
        get;
    }

    public static List<Consumable> CreateChallengeConsumableItems {
        set {
            _createChallengeConsumableItems = value;
        }
        get {
            return _createChallengeConsumableItems;
        }
    }

    void Awake() {
        mInstance = this;
    }

    void OnDestroy() {
        mInstance = null;
    }

    /// <summary>
    /// FriendScore holds the local player's score and PlayerScore the creator's. For type
    /// "Challenge" the local player wins only by scoring strictly higher: creator 1200 and local
    /// 1500 wins, a tie loses. Every other type is treated as co-op and wins when the sum reaches
    /// _scoreToWin: 800 + 700 = 1500 against 1500 wins. Bracketed codes are NGUI color markup
    /// around the headline.
    /// </summary>
    private static string CreateEndOfGameDisplayText(CompleteChallenge cc) {
        string displayText = string.Empty;

        if (cc.ChallengType == "Challenge") {
            if (cc.PlayerScore < cc.FriendScore) {
                displayText = "[00FF00]You WON the Challenge!\n\n";
                displayText += "Coins Earned: " + cc.CoinsToWinner + "[-]\n\n";
            }
            else {
                displayText = "[FF0000]You Lost the Challenge.[-]\n\n";
            }

            displayText += "Your Score: " + cc.FriendScore + "\n";
            displayText += _challengeCreatorName + "'s Score: " + cc.PlayerScore + "\n";
        }
        else {
            if ((cc.PlayerScore + cc.FriendScore) >= _scoreToWin) {
                displayText = "[00FF00]You WON the CoOp Match!\n\n";
                displayText += "Coins Earned: " + cc.CoinsToWinner + "[-]\n\n";
            }
            else {
                displayText = "[FF0000]You Lost the CoOp Match.[-]\n\n";
            }

            displayText += "Your Score: " + cc.FriendScore + "\n";
            displayText += _challengeCreatorName + "'s Score: " + cc.PlayerScore + "\n";

            displayText += "Total Score: " + (cc.PlayerScore + cc.FriendScore) + "\n";
            displayText += "Score Required: " + _scoreToWin + "\n";
        }

        displayText += "\n\nClick Here to Close";


        return displayText;
    }

    /// <summary>
    /// Replaces the in-memory list with the saved one; when nothing was saved the default "none"
    /// leaves the current list untouched, which may still be null.
    /// </summary>
    public static void FillActiveChallenges() {
        string pendingChallenges = PlayerPrefs.GetString("PendingChallenges", "none");

        // All complete challenges are what we give to the server when we hit the server to complete a challenge. 
        if (pendingChallenges != "none") {
            
            // Deserialize from PlayerPrefs string format into CompleteChallenge objects.
            mInstance._pendingChallenges = JsonSerializer.DeserializeFromString<List<CompleteChallenge>>(pendingChallenges);
        }
    }

    /// <summary>
    /// Reports zero when no list has been loaded or created yet.
    /// </summary>
    public static int GetActiveChallengesCount() {
        if (mInstance._pendingChallenges != null) {
            return mInstance._pendingChallenges.Count;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Turns a received challenge into a result record with FriendScore 0, since the local player
    /// has not played it yet, then saves it.
    /// </summary>
    public static void AddActiveChallenge(RetrieveChallenge retrieveChallenge) {
        if (mInstance._pendingChallenges == null) {
            mInstance._pendingChallenges = new List<CompleteChallenge>();
        }

        CompleteChallenge cc = new CompleteChallenge();

        cc.GameID = retrieveChallenge.GameID;
        cc.PlayerScore = retrieveChallenge.PlayerScore;
        cc.PlayerID = retrieveChallenge.PlayerID;
        cc.FriendScore = 0;
        cc.CoinsToWinner = retrieveChallenge.CoinsToWinner;
        cc.ChallengType = retrieveChallenge.GameType;

        // These statics are overwritten on each call, so the end-of-game text uses values from the
        // most recently added challenge.
        _scoreToWin = retrieveChallenge.RequiredToWin;
        _challengeCreatorName = retrieveChallenge.SendingUser;

        // Reloading before the Add makes the new entry join everything already saved; the empty
        // list made above is discarded whenever a saved list exists.
        FillActiveChallenges();

        mInstance._pendingChallenges.Add(cc);
        mInstance._currentChallenge = cc;

        // Saved at once so the challenge survives a restart before it is played.
        PlayerPrefs.SetString("PendingChallenges", JsonSerializer.SerializeToString(mInstance._pendingChallenges));
    }
    /// <summary>
    /// Needs a current challenge and a non-null pending list, as left by AddActiveChallenge. The
    /// score goes to the current object and to its entry matched by GameID, because after a reload
    /// these may be different objects.
    /// </summary>
    public static string UpdateCurrentChallenge(int score) {
        mInstance._currentChallenge.FriendScore = score;

        CompleteChallenge cc = mInstance._pendingChallenges.Find(delegate(CompleteChallenge c) { return c.GameID == mInstance._currentChallenge.GameID; });
        if (cc != null) {
            cc.FriendScore = score;
        }
        else {
            // Not in the saved list: the current challenge, which holds the score, is saved again.
            cc = mInstance._currentChallenge;
            mInstance._pendingChallenges.Add(cc);
        }

        // Saved before sending so the score is kept if the send fails or the app closes.
        PlayerPrefs.SetString("PendingChallenges", JsonSerializer.SerializeToString(mInstance._pendingChallenges));
        string displayText = CreateEndOfGameDisplayText(cc);

        // Reloads from what was just saved, so the send coroutine works on the saved contents.
        FillActiveChallenges();
        // The send runs in the background; the display text is returned without waiting for the
        // server.
        mInstance.StartCoroutine(RemoveAllActiveChallenges());
        PopulateChallengeList.completedChallenge = true;

        mInstance._currentChallenge = null;

        return displayText;
    }

    /// <summary>
    /// Sends saved results one at a time, waiting for each request to finish before the next; a
    /// result stays saved when CompleteChallengeReturn is not Success after its request.
    /// </summary>
    public static IEnumerator RemoveAllActiveChallenges() {
        if (mInstance._pendingChallenges != null && mInstance._pendingChallenges.Count > 0) {
            List<CompleteChallenge> failedToCompleteChallenges = new List<CompleteChallenge>();
            // Kept as the set that was sent, so entries arriving during the sends can be told
            // apart by GameID afterwards.
            List<CompleteChallenge> sentChallenges = mInstance._pendingChallenges;
            
            foreach (CompleteChallenge completeChallenge in sentChallenges) {
                // The status is read from a shared static right after this request ends, so
                // requests must not overlap.
                yield return mInstance.StartCoroutine(WebInteractions.CompleteChallenge(completeChallenge));

                if (ServerInteractions.CompleteChallengeReturn != DataContracts.ErrorType.Success) {
                    failedToCompleteChallenges.Add(completeChallenge);
                }
            }

            // The list is replaced after the loop, so it never changes while it is being
            // enumerated. Results added while the replies were awaited stay saved too.
            failedToCompleteChallenges.AddRange(mInstance._pendingChallenges.FindAll(delegate(CompleteChallenge c) { return !sentChallenges.Exists(delegate(CompleteChallenge s) { return s.GameID == c.GameID; }); }));
            mInstance._pendingChallenges = failedToCompleteChallenges;
            PlayerPrefs.SetString("PendingChallenges", JsonSerializer.SerializeToString(mInstance._pendingChallenges));
        }
    }
    
    /// <summary>
    /// Drops the current challenge without touching the saved list.
    /// </summary>
    public static void ClearCurrentChallenge() {
        mInstance._currentChallenge = null;
    }
}
