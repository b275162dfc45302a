/*
 * Shows short messages on one shared text panel, together with the main camera's lightning
 * particles, and hides them one second later through PanelDismiss. Start caches the panel, sound,
 * HUD, score and tutorial objects found by tag and name, so every Show method depends on it having
 * run. Chain praise goes through a static handoff: ShowAccomplishmentText records the chain length
 * and raises SetText, and the next Update consumes it. Other messages are shown by direct calls,
 * some of which also start a TutorialPopup tip by method name.
 */
using System.Collections;
using UnityEngine;

public class DisplayAccomplishmentText : MonoBehaviour
{
    public GameObject textPanel;

    /// <summary>
    /// Static, so callers without a reference can request text; if several requests arrive before
    /// one Update, only the last chain length is shown.
    /// </summary>
    public static bool SetText { get; set; }
    private static int ChainLength { get; set; }

    private string TextPuzzleWin = "COMPLETED";
    private string TextPuzzleLoss = "INCOMPLETE";
    private string TextNoMoves = "NO MOVES";
    private string TextToDisplayForAChainOfTen = "VEXCELLENT";
    private string TextToDisplayForAChainOfFifteen = "VEXCEPTIONAL";
    private string TextToDisplayForAChainOfTwenty = "VEXEMPLARY";
    private string TextToDisplayForAChainOfThirty = "VEXQUISITE";
    private string TextGameOver = "GAME OVER";
    private string TextGameOverTimed = "TIME'S UP";
    private string TextBegin = "BEGIN";
    private string TextSelectBlock = "SELECT BLOCK";
    private string TextPUpBlast = "BLAST";
    private string TextPUpNuke = "N U K E";
    private string TextPUpRandomize = "RANDOMIZE";
    private string TextPUpTime = "T I M E";
    private string TextPUpFire = "F I R E";
    private string TextPUpScore = "SCORE MULTIPLY";
    private string TextPUpClear = "CLEAR COLOR";
    private string TextPUpXblock = "X BLOCK";
    private string TextPUpBlackHole = "BLACK HOLE";
    private string TextPUpMystery = "MYSTERY BOX";
    private string TextCollected = "COLLECTED";

    private SoundController _soundController;
    private UIPanel _textPanelUIPanel;
    private bool _showText;
    private ParticleSystem _lightningEffects;
    private HUDController _hudController;
    private Score _scoreScript;
    private TutorialPopup _tutorialPopup;
	
	void Start ()
	{
        // The sound controller and the lightning particles both come from the object tagged
        // MainCamera; a missing tag or name makes Start throw.
        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().GetComponent<SoundController>();
        _textPanelUIPanel = textPanel.GetComponentInChildren<UIPanel>();
        _lightningEffects = GameObject.FindWithTag("MainCamera").GetComponentInChildren<ParticleSystem>();
        // Stopped at start so the lightning plays only while a message is up.
        _lightningEffects.Stop();
        _hudController = GameObject.Find("HUD").GetComponent<HUDController>();
        _scoreScript = GameObject.Find("HUD/Score").GetComponent<Score>();
        _tutorialPopup = GameObject.Find("Achievements").GetComponent<TutorialPopup>();
	}

    void Update()
    {
        if (SetText)
        {
            // Cleared before the checks, so a request that shows nothing, such as a chain under 10
            // or any request in Puzzle mode, is still consumed.
            SetText = false;
            if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
            {
                // text to be determined by how many blocks were chained
                if (ChainLength >= 10)
                {
                    // Tiers 10-14, 15-19, 20-29 and 30 or more each set their own word and voice
                    // line; a chain of 17 gets VEXCEPTIONAL and its voice.
                    if (ChainLength < 15)
                    {
                        GetComponent<SpriteText>().Text = TextToDisplayForAChainOfTen;
                        _soundController.SoundVoiceVexcellent();
                    }
                    if (ChainLength >= 15 && ChainLength < 20)
                    {
                        GetComponent<SpriteText>().Text = TextToDisplayForAChainOfFifteen;
                        _soundController.SoundVoiceVexceptional();
                    }
                    if (ChainLength >= 20 && ChainLength < 30)
                    {
                        GetComponent<SpriteText>().Text = TextToDisplayForAChainOfTwenty;
                        _soundController.SoundVoiceVexemplary();
                    }
                    if (ChainLength >= 30)
                    {
                        GetComponent<SpriteText>().Text = TextToDisplayForAChainOfThirty;
                        _soundController.SoundVoiceVexquisite();
                    }

                    _showText = true;

                    if (_showText)
                    {
                        ShowRewardText();
                    } 
                }
            }
        }
    }
	
	public static void ShowAccomplishmentText (int chainLength)
	{
	    SetText = true;
        ChainLength = chainLength;
	}

    /// <summary>
    /// Expects the caller to have set the text already; the panel then stays up for one second.
    /// </summary>
    public void ShowRewardText()
    {
        _showText = false;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    /// <summary>
    /// Must be run with StartCoroutine. Arcade shows a blank panel, the level, then the block goal,
    /// 0.83 s apart, toggles the pause button and dismisses. Other modes count 3, 2, 1 and BEGIN at
    /// the same spacing. Either way the panel is up about 3.5 s.
    /// </summary>
    public IEnumerator ShowBeginText()
    {
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();

        if (GameState.CurrentGameMode == GameState.GameMode.Arcade)
        {
            // Tutorial coroutines are started by string name, so these strings must match
            // TutorialPopup's method names.
            _tutorialPopup.StartCoroutine("ArcadeTutorial");
            GetComponent<SpriteText>().Text = string.Empty;
            yield return new WaitForSeconds(.83f);
            ShowLevel();
            yield return new WaitForSeconds(.83f);
            GetComponent<SpriteText>().Text = "CLEAR " + RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel.ToString() + " BLOCKS";
            yield return new WaitForSeconds(.83f);
            GetComponent<SpriteText>().Text = "CLEAR " + RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel.ToString() + " BLOCKS";
            _hudController.TogglePauseButton();
            StartCoroutine(PanelDismiss());
        }
        else
        {
            if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
            {
                // Puzzle mode gets PuzzleTutorial from ShowPuzzleMoves instead, and that coroutine
                // starts the chain tip itself.
                _tutorialPopup.StartCoroutine("ChainTutorial");
            }
            GetComponent<SpriteText>().Text = "3";
            yield return new WaitForSeconds(.83f);
            GetComponent<SpriteText>().Text = "2";
            yield return new WaitForSeconds(.83f);
            GetComponent<SpriteText>().Text = "1";
            yield return new WaitForSeconds(.83f);
            GetComponent<SpriteText>().Text = TextBegin;
            StartCoroutine(PanelDismiss());
        }
    }

    /// <summary>
    /// The caller has already brought in the panel showing the powerup name. This coroutine keeps
    /// that name up for 0.5 s, then swaps in SELECT BLOCK and dismisses one second later.
    /// </summary>
    public IEnumerator ShowSelectBlockText()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<SpriteText>().Text = TextSelectBlock;
        StartCoroutine(PanelDismiss());
    }

    public void ShowGameOverText()
    {
        _tutorialPopup.StartCoroutine("TapDrawTutorial");
        GetComponent<SpriteText>().Text = TextGameOver;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowGameOverTimedText()
    {
        GetComponent<SpriteText>().Text = TextGameOverTimed;
        _hudController.timeUnder40 = false;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPuzzleWinText()
    {
        GetComponent<SpriteText>().Text = TextPuzzleWin;
        _soundController.SoundVoiceComplete();
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPuzzleLossText()
    {
        GetComponent<SpriteText>().Text = TextPuzzleLoss;
        _soundController.SoundPuzzleFail();
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowNoMovesText()
    {
        GetComponent<SpriteText>().Text = TextNoMoves;
        _textPanelUIPanel.BringIn();
        _soundController.SoundPuzzleFail();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextClear()
    {
        GetComponent<SpriteText>().Text = TextPUpClear;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        // Clear, Blast, Fire and X Block hand off to ShowSelectBlockText instead of dismissing
        // directly, so their panel ends on SELECT BLOCK.
        StartCoroutine(ShowSelectBlockText());
    }

    public void ShowPUpTextBlackHole()
    {
        GetComponent<SpriteText>().Text = TextPUpBlackHole;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextBlast()
    {
        _tutorialPopup.StartCoroutine("ShopTutorial");
        GetComponent<SpriteText>().Text = TextPUpBlast;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(ShowSelectBlockText());
    }

    public void ShowCollectedText()
    {
        GetComponent<SpriteText>().Text = TextCollected;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }
    
    public void ShowPUpTextFire()
    {
        GetComponent<SpriteText>().Text = TextPUpFire;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(ShowSelectBlockText());
    }

    public void ShowPUpTextMystery()
    {
        GetComponent<SpriteText>().Text = TextPUpMystery;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextNuke()
    {
        GetComponent<SpriteText>().Text = TextPUpNuke;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextRandomize()
    {
        GetComponent<SpriteText>().Text = TextPUpRandomize;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextScore()
    {
        GetComponent<SpriteText>().Text = TextPUpScore;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextTime()
    {
        GetComponent<SpriteText>().Text = TextPUpTime;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    public void ShowPUpTextXBlock()
    {
        GetComponent<SpriteText>().Text = TextPUpXblock;
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(ShowSelectBlockText());
    }

    public void ShowLevel()
    {
        // Arcade levels 6, 11, 16 and 26 set the matching tracker values; every call, milestone or
        // not, also calls ArcadeLevelMultiplier on the score script.
        GetComponent<SpriteText>().Text = "LEVEL " + RunGameBoardObjects.LevelArcadeMode;
        int levelNum = RunGameBoardObjects.LevelArcadeMode;
        if (levelNum == 6)
        {
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._achArc5.Value = true;
        }
        else if (levelNum == 11)
        {
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._achArc10.Value = true;
        }
        else if (levelNum == 16)
        {
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._achArc15.Value = true;
        }
        else if (levelNum == 26)
        {
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._achArc25.Value = true;
        }

        _scoreScript.ArcadeLevelMultiplier();
    }

    public void ShowPuzzleMoves()
    {
        _tutorialPopup.StartCoroutine("PuzzleTutorial");
        // Exactly one turn reads 1 MOVE; any other count, including 0, reads for example 3 MOVES
        // OR LESS.
        if (RunGameBoardPuzzle.NumberOfTurns == 1)
        {
            GetComponent<SpriteText>().Text = RunGameBoardPuzzle.NumberOfTurns.ToString() + " MOVE";
        }
        else
        {
            GetComponent<SpriteText>().Text = RunGameBoardPuzzle.NumberOfTurns.ToString() + " MOVES OR LESS";
        }
        
        _textPanelUIPanel.BringIn();
        _lightningEffects.Play();
        StartCoroutine(PanelDismiss());
    }

    /// <summary>
    /// Must be run with StartCoroutine. Dismiss coroutines are never cancelled, so one started for
    /// an earlier message still hides the panel 1 s after its own start, even if a newer message
    /// has since been brought in.
    /// </summary>
    public IEnumerator PanelDismiss()
    {
        yield return new WaitForSeconds(1f);
        _lightningEffects.Stop();
        _textPanelUIPanel.Dismiss();
    }
}
