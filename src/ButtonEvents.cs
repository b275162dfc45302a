/*
 * Handles the menu's button callbacks. The mode buttons store the chosen game mode in GameState's
 * static fields and play a voice clip, and StartGame later applies that mode to the scene's
 * GameState instance found in Start. StartGame also copies the selected consumables for challenge
 * creation. The Tap/Draw selection setting is kept in PlayerPrefs under "SelectionModeToggle" and
 * mirrored into two checkboxes, and _selectionMode records whether it has been loaded yet. Each
 * enable refreshes the high-score label and, half a second later, enables the arcade button only
 * if the "arcademode" unlockable is unlocked. Other handlers set challenge or co-op stakes from
 * the current score and start coin-pack purchases through the PurchaseManager object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DataContracts;

public class ButtonEvents : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start; StartGame dereferences it, so that call needs Start to have run first.
    /// </summary>
    private GameState _gameState;
    /// <summary>
    /// -1 means the saved setting has not been read yet; the first UpdateSelectionModeToggle call
    /// loads or creates it and leaves a value other than -1, after which calls save the checkbox
    /// state instead.
    /// </summary>
    private int _selectionMode = -1;

    private void Start()
    {
        _gameState = GameObject.Find("Game State Object").GetComponent<GameState>();
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so nothing here may use
    /// _gameState; this runs again each time the menu object is re-enabled.
    /// </summary>
    public void OnEnable()
    {
        UpdateHighScore();
		StartCoroutine(ButtonSetup());
    }
	
	public void StartGame()
	{

		// Each check is independent; a SelectedGameMode matching none of the four leaves
		// _gameState's mode unchanged.
		if (GameState.SelectedGameMode == GameState.GameMode.Timed) { _gameState.SetModeTimed(); }
		if (GameState.SelectedGameMode == GameState.GameMode.Freeplay) { _gameState.SetModeFreeplay(); }
		if (GameState.SelectedGameMode == GameState.GameMode.Arcade) { _gameState.SetModeArcade(); }
		if (GameState.SelectedGameMode == GameState.GameMode.Puzzle) { _gameState.SetModePuzzle(); }

		// The list is cleared even while a challenge is being played, so it stays empty then;
		// otherwise it receives the consumables selected in GameState, in their order.
		ChallengeManager.CreateChallengeConsumableItems.Clear();
		if(!ChallengeManager.PlayingChallenge)
		{
			foreach(Consumable i in GameState.SelectedConsumableItems)
			{
				ChallengeManager.CreateChallengeConsumableItems.Add(i);
			}
		}

	}

	public void TimedButton()
	{
		GameState.SelectedGameMode = GameState.GameMode.Timed;
		// The voice clip is skipped when no object named GameCamPrefab exists, but the mode is
		// still stored; the other mode buttons below behave the same way.
		GameObject gameCam = GameObject.Find("GameCamPrefab"); 
		if (gameCam != null)
		{gameCam.GetComponent<SoundController>().SoundVoiceTimed();}
	}

	public void FreeplayButton()
	{
		GameState.SelectedGameMode = GameState.GameMode.Freeplay;
		GameObject gameCam = GameObject.Find("GameCamPrefab"); 
		if (gameCam != null)
		{gameCam.GetComponent<SoundController>().SoundVoiceFreePlay();}
	}

	public void ArcadeButton()
	{
		GameState.SelectedGameMode = GameState.GameMode.Arcade;
		
		GameObject gameCam = GameObject.Find("GameCamPrefab"); 
		if (gameCam != null)
		{gameCam.GetComponent<SoundController>().SoundVoiceArcade();}
	}

	public void PuzzleButton()
	{
		GameState.SelectedGameMode = GameState.GameMode.Puzzle;
		
		GameObject gameCam = GameObject.Find("GameCamPrefab"); 
		if (gameCam != null)
		{gameCam.GetComponent<SoundController>().SoundVoicePuzzle();}
	}

    /// <summary>
    /// Only reads the saved setting: without the key nothing changes, and any saved value other
    /// than 1 selects Tap.
    /// </summary>
    public void SetSelectionModeToggle()
    {
        if (PlayerPrefs.HasKey("SelectionModeToggle"))
        {
            _selectionMode = PlayerPrefs.GetInt("SelectionModeToggle");
            if (_selectionMode == 1)
            {
                GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Draw)").GetComponent<UICheckbox>().isChecked = true;
                GameState.ModeForSelection = GameState.SelectionAbility.Draw;
            }
            else
            {
                GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Tap)").GetComponent<UICheckbox>().isChecked = true;
                GameState.ModeForSelection = GameState.SelectionAbility.Tap;
            } 
        }
    }

	public void UpdateSelectionModeToggle()
	{ 
		// On the first call with no saved key, it stores 0, ticks Tap and sets _selectionMode to
		// 2, which is not 1, so Tap is applied below. With a saved key, it loads that value
		// instead. Later calls read the Draw checkbox and save 1 or 0. For example, ticking Draw
		// and then calling this saves 1 and sets Draw.
		if (_selectionMode == -1)
		{
            if (!PlayerPrefs.HasKey("SelectionModeToggle"))
            {
                PlayerPrefs.SetInt("SelectionModeToggle", 0);
                GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Tap)").GetComponent<UICheckbox>().isChecked = true;
                _selectionMode = 2;
            }
            else
            {
                _selectionMode = PlayerPrefs.GetInt("SelectionModeToggle");
            }
			
			// activate selection ability
			if (_selectionMode == 1)
			{
                GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Draw)").GetComponent<UICheckbox>().isChecked = true;
                GameState.ModeForSelection = GameState.SelectionAbility.Draw;
			}
			else
			{
				GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Tap)").GetComponent<UICheckbox>().isChecked = true;
				GameState.ModeForSelection = GameState.SelectionAbility.Tap;
			}
		}
		else 
		{
			// Only the Draw checkbox is read, so any state where it is unticked counts as Tap.
			if(GameObject.Find("Panel (Game Modes)/Selection Mode/Checkbox (Draw)").GetComponent<UICheckbox>().isChecked == true)
			{
                if (!PlayerPrefs.HasKey("SelectionModeToggle"))
                {
                    PlayerPrefs.SetInt("SelectionModeToggle", 1);
                }
				GameState.ModeForSelection = GameState.SelectionAbility.Draw;
				PlayerPrefs.SetInt("SelectionModeToggle", 1);
			}
			else
			{
                if (!PlayerPrefs.HasKey("SelectionModeToggle"))
                {
                    PlayerPrefs.SetInt("SelectionModeToggle", 0);
                }
				GameState.ModeForSelection = GameState.SelectionAbility.Tap;
				PlayerPrefs.SetInt("SelectionModeToggle", 0);
			}
		}
	}

	/// <summary>
	/// The login coroutine runs on this component, so deactivating the menu object stops it.
	/// </summary>
	public void LogIntoFacebook()
	{
		StartCoroutine(WebInteractions.Login());
	}

	public IEnumerator ButtonSetup()
	{
		// The unlock check happens only after this half-second delay, so until then the arcade
		// button keeps its previous enabled state.
		yield return new WaitForSeconds(0.5f);

		//disable arcade mode button
		Unlockable u = PurchaseItems.UnlockableItems.Find(i => i.Name == "arcademode");
		// Defaults to disabled: the button is enabled only when an unlockable named arcademode
		// exists and is unlocked.
		bool disableArcadeButton = true;
		if(u != null)
		if(u.Unlocked)
		{ disableArcadeButton = false;}

		Transform trans = transform.FindChild("Panel (Game Modes)");
		// Only direct children of the panel are searched, so a Button (Arcade) nested deeper is
		// not found.
		foreach(Transform t in trans)
		{
			if(t.name == "Button (Arcade)")
			{
				if(disableArcadeButton)
				{t.GetComponent<NGUIButton>().isEnabled = false;}
				else{t.GetComponent<NGUIButton>().isEnabled = true;}
			}

		}
	
	}
	/// <summary>
	/// Sets the create-challenge panel title, the challenge type string and the stakes used for the
	/// next match, from the score of the game just played; CoOpToggle below does the same for co-op.
	/// </summary>
	public void ChallengToggle()
	{
		Transform panelCreateChallenge = transform.FindChild("Panel (CreateChallenge)");
		Transform panelContent = panelCreateChallenge.FindChild("Panel (Content)");
		Transform titleLabel = panelContent.FindChild("Label (Title)");
		titleLabel.GetComponent<UILabel>().text = "CHALLENGE";
		
		// For example, a CurrentScore of 250 sets RequiredFriendScoreChallenge to 251; the coin
		// reward is fixed at 100 whatever the score.
		ChallengeManager.ChallengeType = "Challenge";
		// The friend has to beat this score.
		ChallengeManager.RequiredFriendScoreChallenge = GameState.CurrentScore + 1;
		ChallengeManager.CoinsToEarnChallenge = 100;
	}
	
	public void CoOpToggle()
	{
		Transform panelCreateChallenge = transform.FindChild("Panel (CreateChallenge)");
		Transform panelContent = panelCreateChallenge.FindChild("Panel (Content)");
		Transform titleLabel = panelContent.FindChild("Label (Title)");
		titleLabel.GetComponent<UILabel>().text = "CO OP";
		// Writes its own RequiredFriendScoreCoOp and CoinsToEarnCoOp fields, so the stakes set by
		// ChallengToggle are left as they were.
		ChallengeManager.ChallengeType = "Co-Op";
		// Together the two scores have to beat this one.
		ChallengeManager.RequiredFriendScoreCoOp = GameState.CurrentScore + 1;
		ChallengeManager.CoinsToEarnCoOp = 100;
	}
	
	/// <summary>
	/// Called from OnEnable, so the label shows GameState.HighScore as of the last time the menu
	/// was enabled.
	/// </summary>
	private void UpdateHighScore()
	{
		Transform panelMainMenu = transform.FindChild("Panel (Main Menu)");
        Transform playerScoreLabel = panelMainMenu.FindChild("Label (Player Score)");
        playerScoreLabel.GetComponent<UILabel>().text = GameState.HighScore.ToString();
	}

	/// <summary>
	/// Fills the pack list when it is null or empty. The Full game version buys pack F1 and any
	/// other version L1, and the Android purchase tools are activated before MakePurchase receives
	/// the pack's name.
	/// </summary>
	private void PurchaseCoinPack1()
	{
		// FillCoinPackConsumableItems if null, test for empty list
		if (PurchaseItems.CoinPackConsumableItems == null){PurchaseItems.FillCoinPackConsumableItems();}
		else if (PurchaseItems.CoinPackConsumableItems.Count == 0){PurchaseItems.FillCoinPackConsumableItems();}
		CoinPackConsumableItem coinPack = new CoinPackConsumableItem();
		
		if (PurchaseItems.GameVersion == "Full")
		{coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "F1");}
		else {coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "L1");}

        // activate android purchasemanager object
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().ActivateAndroidPurchaseTools();
        // begin android purchase process
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().MakePurchase(coinPack.PackName);
		
	}
	/// <summary>
	/// Same steps as PurchaseCoinPack1, using pack F2 for the Full version and L2 otherwise.
	/// </summary>
	private void PurchaseCoinPack2()
	{
		// FillCoinPackConsumableItems if null, test for empty list
		if (PurchaseItems.CoinPackConsumableItems == null){PurchaseItems.FillCoinPackConsumableItems();}
		else  if (PurchaseItems.CoinPackConsumableItems.Count == 0){PurchaseItems.FillCoinPackConsumableItems();}
		
		CoinPackConsumableItem coinPack = new CoinPackConsumableItem();
		if (PurchaseItems.GameVersion == "Full")
		{coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "F2");}
		else {coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "L2");}

        // activate android purchasemanager object
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().ActivateAndroidPurchaseTools();
        // begin android purchase process
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().MakePurchase(coinPack.PackName);
		
	}
	/// <summary>
	/// Same steps as PurchaseCoinPack1, using pack F3 for the Full version and L3 otherwise.
	/// </summary>
	private void PurchaseCoinPack3()
	{
		// FillCoinPackConsumableItems if null, test for empty list
		if (PurchaseItems.CoinPackConsumableItems == null){PurchaseItems.FillCoinPackConsumableItems();}
		else if (PurchaseItems.CoinPackConsumableItems.Count == 0){PurchaseItems.FillCoinPackConsumableItems();}
		
		CoinPackConsumableItem coinPack = new CoinPackConsumableItem();
		
		if (PurchaseItems.GameVersion == "Full")
		{coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "F3");}
		else {coinPack = PurchaseItems.CoinPackConsumableItems.Find(i => i.PackID == "L3");}

        // activate android purchasemanager object
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().ActivateAndroidPurchaseTools();
        // begin android purchase process
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().MakePurchase(coinPack.PackName);
		
	}
    /// <summary>
    /// Expects both the Android and the StoreKit components on the same PurchaseManager object and
    /// deactivates each of them regardless of platform.
    /// </summary>
    private void DeactivatePurchaseManager()
    {
        GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>().DeactivateAndroidPurchaseTools();
        GameObject.Find("PurchaseManager").GetComponent<ApplePurchaseManager>().DeactivateStoreKitTools();
    }
    
}
