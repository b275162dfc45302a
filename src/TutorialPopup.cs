/*
 * Shows each gameplay tip once per player through the achievement popup queue and remembers shown
 * tips in PlayerPrefs. Start loads one flag per tip, where 0 means not yet shown. Every tip
 * coroutine claims its tip in memory and waits a delay. Then it either queues the text and saves
 * the flag or, if the game is back at the main menu, releases the claim so a later call can retry.
 * Bomb chains into Rotate, and Arcade and Puzzle chain into Chain, when those tips are still
 * unseen.
 */
using UnityEngine;
using System.Collections;

public class TutorialPopup : MonoBehaviour
{

    /// <summary>
    /// Scratch values for the next AddToQueue call, reset to empty and zero right after each use.
    /// </summary>
    private float _displayTime;
    private string _displayText;
    private GameObject _achBlock;
    private UIAchievementPopup _achPopup;

    private int _chainTutorial;
    private int _bombTutorial;
    private int _rotateTutorial;
    private int _arcadeTutorial;
    private int _puzzleTutorial;
    private int _mysteryTutorial;
    private int _deadTutorial;
    private int _shopTutorial;
    private int _tapDrawTutorial;

    void Start()
    {
        _displayText = string.Empty;
        _displayTime = 0f;
        // Looked up by full hierarchy path; if any object on that path is renamed, Find returns
        // null and Start throws.
        _achPopup = GameObject.Find("Achievements/nGuiRoot/AchCamera/Anchor/Popup").GetComponent<UIAchievementPopup>();
        _achBlock = GameObject.Find("Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock");

        // GetInt returns the default 0 for a key never saved, so a new player sees every tip.
        _chainTutorial = PlayerPrefs.GetInt("ChainTutorial", 0);
        _bombTutorial = PlayerPrefs.GetInt("BombTutorial", 0);
        _rotateTutorial = PlayerPrefs.GetInt("RotateTutorial", 0);
        _arcadeTutorial = PlayerPrefs.GetInt("ArcadeTutorial", 0);
        _puzzleTutorial = PlayerPrefs.GetInt("PuzzleTutorial", 0);
        _mysteryTutorial = PlayerPrefs.GetInt("MysteryTutorial", 0);
        _deadTutorial = PlayerPrefs.GetInt("DeadTutorial", 0);
        _shopTutorial = PlayerPrefs.GetInt("ShopTutorial", 0);
        _tapDrawTutorial = PlayerPrefs.GetInt("TapDrawTutorial", 0);
    }

    /// <summary>
    /// Started by ShowBeginText outside Arcade mode, and by ArcadeTutorial and PuzzleTutorial.
    /// </summary>
    public IEnumerator ChainTutorial()
    {
        // The flag is set before the wait, so further starts during the 5 s delay return at once
        // instead of queueing the tip twice.
        if(_chainTutorial == 0)
        {
            _chainTutorial = 1;
            yield return new WaitForSeconds(5f);
            // The mode is checked after the delay, so a return to the menu during the wait cancels
            // the tip.
            if(GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Chains\n"
                    + "Chain together 4 or more blocks by\n"
                    + "matching symbols, colors or both with touching blocks");
                _displayTime = 10f;
                // Passes the tip text, this object's position and how long the tip stays up, 10 s
                // here.
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                // Saved only once the tip is queued, so a tip cut off by a return to the menu is
                // offered again in later sessions too.
                PlayerPrefs.SetInt("ChainTutorial", 1);
            }
            else
            {
                // Reverting to 0 lets a later ChainTutorial call in the same session try again,
                // since the PlayerPrefs value was never written.
                _chainTutorial = 0;
            }
        }
    }

    public IEnumerator TapDrawTutorial()
    {
        if (_tapDrawTutorial == 0)
        {
            _tapDrawTutorial = 1;
            yield return new WaitForSeconds(15f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Tap/Draw\n"
                    + "Toggle between TAP/DRAW mode \n"
                    + "at the start of the game to change how your create chains");
                _displayTime = 10f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("TapDrawTutorial", 1);
            }
            else
            {
                _tapDrawTutorial = 0;
            }
        }
    }

    public IEnumerator ShopTutorial()
    {
        if (_shopTutorial == 0)
        {
            _shopTutorial = 1;
            // With a 30 s wait, this tip comes well after the BLAST text that starts it.
            yield return new WaitForSeconds(30f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Powerups\n"
                    + "Add powerups to inventory in the Main Menu SHOP");
                _displayTime = 6f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("ShopTutorial", 1);
            }
            else
            {
                _shopTutorial = 0;
            }
        }
    }

    public IEnumerator DeadTutorial()
    {
        if (_deadTutorial == 0)
        {
            _deadTutorial = 1;
            yield return new WaitForSeconds(3f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Dead Blocks\n"
                    + "An incorrect move or bomb explosion will create Dead Blocks\n"
                    + "Use Powerups, Surround or create large chains to clear");
                _displayTime = 10f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("DeadTutorial", 1);
            }
            else
            {
                _deadTutorial = 0;
            }
        }
    }

    public IEnumerator BombTutorial()
    {
        if(_bombTutorial == 0)
        {
            _bombTutorial = 1;
            yield return new WaitForSeconds(3f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Bombs\n"
                    + "SURROUND bombs with your\n"
                    + "chain to capture and add to powerups");
                _displayTime = 7f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("BombTutorial", 1);

                // Rotate's own 20 s wait starts here, so its tip is queued about 23 s after
                // BombTutorial began.
                if (_rotateTutorial == 0)
                {
                    StartCoroutine(RotateTutorial());
                }
            }
            else
            {
                _bombTutorial = 0;
            }
        }
    }

    public IEnumerator RotateTutorial()
    {
        if (_rotateTutorial == 0)
        {
            _rotateTutorial = 1;
            yield return new WaitForSeconds(20f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Rotate\n"
                    + "Rotate your device to change gravity");
                _displayTime = 6f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("RotateTutorial", 1);
            }
            else
            {
                _rotateTutorial = 0;
            }
        }
    }

    public IEnumerator ArcadeTutorial()
    {
        if (_arcadeTutorial == 0)
        {
            _arcadeTutorial = 1;
            yield return new WaitForSeconds(5f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Arcade\n"
                    + "Clear blocks to reach your \n"
                    + "goal.  Don't let the screen fill");
                _displayTime = 6f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("ArcadeTutorial", 1);

                // In a first Arcade game the chain tip is queued about 10 s in: 5 s here, then
                // ChainTutorial's own 5 s. ShowBeginText starts ChainTutorial directly only
                // outside Arcade.
                if (_chainTutorial == 0)
                {
                    StartCoroutine(ChainTutorial());
                }
            }
            else
            {
                _arcadeTutorial = 0;
            }
        }
    }

    public IEnumerator PuzzleTutorial()
    {
        if (_puzzleTutorial == 0)
        {
            _puzzleTutorial = 1;
            yield return new WaitForSeconds(4f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Puzzle\n"
                    + "Clear all blocks in \n"
                    + "as few moves as possible");
                _displayTime = 6f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("PuzzleTutorial", 1);

                // Puzzle waits 4 s, so in a first puzzle the chain tip is queued about 9 s after
                // PuzzleTutorial starts.
                if (_chainTutorial == 0)
                {
                    StartCoroutine(ChainTutorial());
                }
            }
            else
            {
                _puzzleTutorial = 0;
            }
        }
    }

    public IEnumerator MysteryTutorial()
    {
        if (_mysteryTutorial == 0)
        {
            _mysteryTutorial = 1;
            yield return new WaitForSeconds(3f);
            if (GameState.CurrentGameMode != GameState.GameMode.MainMenu)
            {
                _displayText = ("TIP: Mystery\n"
                    + "SURROUND mystery blocks with \n"
                    + "your chain to capture and add to powerups");
                _displayTime = 7f;
                _achPopup.AddToQueue(_displayText, transform.position, _displayTime);
                _displayText = string.Empty;
                _displayTime = 0f;
                PlayerPrefs.SetInt("MysteryTutorial", 1);
            }
            else
            {
                _mysteryTutorial = 0;
            }
        }
    }
}
