/*
 * Drives the main menu. On Start it finds its scene objects, restores the tap/draw selection and
 * the account flag from PlayerPrefs, and publishes the selection to the static
 * GameState.ModeForSelection. Update keeps the coin label in step with PurchaseItems.Coins. The
 * button handlers show the account prompt, check the email form, start coin purchases on both
 * store managers at once, and route mode choices. The Timed, Freeplay and Arcade buttons only
 * record tempMode and open the power-up list; ChoosePowerupsOkButton applies the mode later, so it
 * must follow one of them.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
#region Shop Members
	
	/// <summary>
	/// These are wired in the Inspector and toggled with SetActiveRecursively, which changes each
	/// object together with its children.
	/// </summary>
	public GameObject accountCreationEmailPanel;
	public GameObject createAccountPromptPanel;
	public GameObject newAccountEmailButton;
	public GameObject newAccountFacebookButton;
	public GameObject messagePanel;
	public GameObject messagePanelHeader;
	public GameObject messagePanelDesc;
	public GameObject messagePanelOKButton;
	public UITextField emailTextField;
	public UITextField passwordTextField;
	public UITextField confirmPasswordTextField;

	public string UserEmail;
	
	public string UserPassword;
	
	/// <summary>
	/// Each int mirrors its PlayerPrefs key, TapModeToggle or SelectionModeToggle, as 0 or 1.
	/// </summary>
	private UIStateToggleBtn tapModeToggleBtn;
	private int tapToggle;
	private UIStateToggleBtn drawModeToggleBtn;
	private int drawToggle;
	
	private GameState gameState;
	/// <summary>
	/// Holds the mode picked by the Timed, Freeplay or Arcade button until ChoosePowerupsOkButton
	/// applies it.
	/// </summary>
	private GameState.GameMode tempMode;
	
	private SpriteText coinsText;
	/// <summary>
	/// Last coin count written to coinsText; Update compares it with PurchaseItems.Coins so the
	/// label is not rewritten every frame.
	/// </summary>
	private int coins;
	/// <summary>
	/// Stays 0 until a successful email submit stores 1 under AccountCreated; while it is 0, the
	/// coin and shop buttons open the account prompt.
	/// </summary>
	private int accountCreated;
	
	private ApplePurchaseManager applePurchaseManager;
	private AndroidPurchaseManager androidPurchaseManager;
	private bool purchaseManagersActive;
	
	private PopoutMenuButtons popouts;
	
	#endregion
	
	#region Implementation

	public void Start() 
	{	
		// Both managers come from the same PurchaseManager object. Every Find path below must
		// exist in the scene, because GetComponent called on a null Find result throws.
		applePurchaseManager = GameObject.Find("PurchaseManager").GetComponent<ApplePurchaseManager>();
		androidPurchaseManager = GameObject.Find("PurchaseManager").GetComponent<AndroidPurchaseManager>();

		tapModeToggleBtn = GameObject.Find("PanelController/GameModesPanel/TapMode/TapSelection").GetComponent<UIStateToggleBtn>();
		drawModeToggleBtn = GameObject.Find("PanelController/GameModesPanel/DrawMode/DrawSelection").GetComponent<UIStateToggleBtn>();
		gameState = GameObject.Find("Game State Object").GetComponent<GameState>();
		coinsText = GameObject.Find("PanelController/CoinsText").GetComponent<SpriteText>();
		popouts = GameObject.Find("PanelController").GetComponent<PopoutMenuButtons>();
		
		// The draw key is the selection the NGUI menus keep (1 draw, else tap); a first run
		// selects tap, as they do. Only the draw key decides ModeForSelection below.
		if (!PlayerPrefs.HasKey("SelectionModeToggle"))
		{
			PlayerPrefs.SetInt("SelectionModeToggle", 0);
			drawToggle = 0;
			drawModeToggleBtn.SetToggleState(drawToggle);
		}
		else 
		{
			drawToggle = PlayerPrefs.GetInt("SelectionModeToggle");
			drawModeToggleBtn.SetToggleState(drawToggle);
		}
		
		if (!PlayerPrefs.HasKey("TapModeToggle"))
		{
			PlayerPrefs.SetInt("TapModeToggle", 0);
			tapToggle = 0;
			tapModeToggleBtn.SetToggleState(0);
		}
		else 
		{
			tapToggle = PlayerPrefs.GetInt("TapModeToggle");
			tapModeToggleBtn.SetToggleState(tapToggle);
		}
		
		// A missing AccountCreated key is stored as 0, so the shop checks treat the player as
		// having no account.
		if (!PlayerPrefs.HasKey("AccountCreated"))
		{
			PlayerPrefs.SetInt("AccountCreated", 0);
			accountCreated = PlayerPrefs.GetInt("AccountCreated");
		}
		else 
		{
			accountCreated = PlayerPrefs.GetInt("AccountCreated");
		}
		
		if (drawToggle == 1)
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Draw;
		}
		else 
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Tap;
		}
	}
	
	/// <summary>
	/// Only a change refreshes the label. Because coins starts at 0, a count of 0 leaves the label
	/// as it was authored; a count of 1000 sets the label once to "Coins 1000", after which the two
	/// values match.
	/// </summary>
	public void Update()
	{
		if (coins != PurchaseItems.Coins)
		{
			SetCoinsText();
		}
	}
	
	/// <summary>
	/// Flips the shared ModeForSelection and writes the two keys as opposites. Coming from Draw, it
	/// stores TapModeToggle 1 and SelectionModeToggle 0; otherwise it stores 0 and 1. Only the draw
	/// button's state is refreshed here.
	/// </summary>
	public void ChangeTapMode()
	{
		if (GameState.ModeForSelection == GameState.SelectionAbility.Draw)
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Tap;
			PlayerPrefs.SetInt("TapModeToggle", 1);
			tapToggle = PlayerPrefs.GetInt("TapModeToggle");
			PlayerPrefs.SetInt("SelectionModeToggle", 0);
			drawToggle = PlayerPrefs.GetInt("SelectionModeToggle");
			drawModeToggleBtn.SetToggleState(drawToggle);
		}
		else 
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Draw;
			PlayerPrefs.SetInt("TapModeToggle", 0);
			tapToggle = PlayerPrefs.GetInt("TapModeToggle");
			PlayerPrefs.SetInt("SelectionModeToggle", 1);
			drawToggle = PlayerPrefs.GetInt("SelectionModeToggle");
			drawModeToggleBtn.SetToggleState(drawToggle);
		}
	}
	
	/// <summary>
	/// Makes the same flip and key writes as ChangeTapMode but refreshes the tap button instead, so
	/// whichever method runs, the other button is set to match the new mode.
	/// </summary>
	public void ChangeDrawMode()
	{
		if (GameState.ModeForSelection == GameState.SelectionAbility.Draw)
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Tap;
			PlayerPrefs.SetInt("SelectionModeToggle", 0);
			drawToggle = PlayerPrefs.GetInt("SelectionModeToggle");
			PlayerPrefs.SetInt("TapModeToggle", 1);
			tapToggle = PlayerPrefs.GetInt("TapModeToggle");
			tapModeToggleBtn.SetToggleState(tapToggle);
		}
		else 
		{
			GameState.ModeForSelection = GameState.SelectionAbility.Draw;
			PlayerPrefs.SetInt("SelectionModeToggle", 1);
			drawToggle = PlayerPrefs.GetInt("SelectionModeToggle");
			PlayerPrefs.SetInt("TapModeToggle", 0);
			tapToggle = PlayerPrefs.GetInt("TapModeToggle");
			tapModeToggleBtn.SetToggleState(tapToggle);
		}
	}
	
	public void SetCoinsText()
	{
		coinsText.Text = "Coins " + PurchaseItems.Coins.ToString();
		coins = PurchaseItems.Coins;
	}
	
	public void NewAccountFacebookButton()
	{
		
	}
	
	/// <summary>
	/// Only opens the account prompt, and has no effect once accountCreated is 1; ShopButton
	/// behaves the same way.
	/// </summary>
	public void AddCoinsButton()
	{
		if (accountCreated == 0)
		{
			createAccountPromptPanel.SetActiveRecursively(true);
		}
	}
	
	public void ShopButton()
	{
		if (accountCreated == 0)
		{
			createAccountPromptPanel.SetActiveRecursively(true);
		}
	}
	
	public void CloseAccountPrompt()
	{
		createAccountPromptPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Swaps the two new-account choices for the email form; every outcome of SubmitEmailButton
	/// swaps them back.
	/// </summary>
	public void NewAccountEmailButton()
	{
		accountCreationEmailPanel.SetActiveRecursively(true);
		newAccountEmailButton.SetActiveRecursively(false);
		newAccountFacebookButton.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Uses plain string equality and has three outcomes. Matching passwords with a non-empty email
	/// succeed; differing passwords fail; matching passwords with an empty email fail. Each outcome
	/// closes the form and reports through SetMessageScreen, and only success stores AccountCreated
	/// 1, which stops the shop prompt.
	/// </summary>
	public void SubmitEmailButton()
	{
		if (passwordTextField.Content == confirmPasswordTextField.Content 
		    && emailTextField.Content != string.Empty)
		{
			string message = "An email has been sent to [email address].  You must verify this email address before your challenge will be sent.";
			string header = "Submit Successful";
			
			accountCreationEmailPanel.SetActiveRecursively(false);
			newAccountEmailButton.SetActiveRecursively(true);
			newAccountFacebookButton.SetActiveRecursively(true);
			SetMessageScreen(header, message);
			PlayerPrefs.SetInt("AccountCreated", 1);
			accountCreated = PlayerPrefs.GetInt("AccountCreated");
		}
		else if (passwordTextField.Content != confirmPasswordTextField.Content)
		{
			string message = "Your passwords do not match";
			string header = "Submit Failed";
			
			accountCreationEmailPanel.SetActiveRecursively(false);
			newAccountEmailButton.SetActiveRecursively(true);
			newAccountFacebookButton.SetActiveRecursively(true);
			SetMessageScreen(header, message);
		}
		else if (passwordTextField.Content == confirmPasswordTextField.Content 
		    && emailTextField.Content == string.Empty)
		{
			string message = "You must provide an email.";
			string header = "Submit Failed";
			
			accountCreationEmailPanel.SetActiveRecursively(false);
			newAccountEmailButton.SetActiveRecursively(true);
			newAccountFacebookButton.SetActiveRecursively(true);
			SetMessageScreen(header, message);
		}
	}
	
	/// <summary>
	/// Hides the message panel whatever it showed. The purchase tools of both managers are shut
	/// down, and the flag cleared, only when purchaseManagersActive is true.
	/// </summary>
	public void SubmitSuccessfulOkButton()
	{
		messagePanel.SetActiveRecursively(false);
		
		if (purchaseManagersActive)
		{
			applePurchaseManager.DeactivateStoreKitTools();
			androidPurchaseManager.DeactivateAndroidPurchaseTools();
			purchaseManagersActive = false;
		}
	}
	
	/// <summary>
	/// Activates both the Apple and Android purchase tools and asks both managers for the same
	/// product ID. It then shows a waiting message with the OK button hidden. BuyCoinPack2 and
	/// BuyCoinPack3 differ only in the product ID.
	/// </summary>
	public void BuyCoinPack1()
	{
		string message = "Transaction in progress, please wait";
		string header = "Purchasing";
		
		applePurchaseManager.ActivateStoreKitTools();
		androidPurchaseManager.ActivateAndroidPurchaseTools();
		applePurchaseManager.MakePurchase("com.zenvoro.vexblocks.onethousandcoins");
		androidPurchaseManager.MakePurchase("com.zenvoro.vexblocks.onethousandcoins");
		SetMessageScreen(header, message);
		messagePanelOKButton.SetActiveRecursively(false);
	}
	
	public void BuyCoinPack2()
	{
		string message = "Transaction in progress, please wait";
		string header = "Purchasing";
		
		applePurchaseManager.ActivateStoreKitTools();
		androidPurchaseManager.ActivateAndroidPurchaseTools();
		applePurchaseManager.MakePurchase("com.zenvoro.vexblocks.fivethousandcoins");
		androidPurchaseManager.MakePurchase("com.zenvoro.vexblocks.fivethousandcoins");
		SetMessageScreen(header, message);
		messagePanelOKButton.SetActiveRecursively(false);
	}

	public void BuyCoinPack3()
	{
		string message = "Transaction in progress, please wait";
		string header = "Purchasing";
		
		applePurchaseManager.ActivateStoreKitTools();
		androidPurchaseManager.ActivateAndroidPurchaseTools();
		applePurchaseManager.MakePurchase("com.zenvoro.vexblocks.tenthousandcoins");
		androidPurchaseManager.MakePurchase("com.zenvoro.vexblocks.tenthousandcoins");
		SetMessageScreen(header, message);
		messagePanelOKButton.SetActiveRecursively(false);
	}
	
	#endregion
	
	#region Powerups
	/// <summary>
	/// Applies the mode saved by the last Timed, Freeplay or Arcade press; any other tempMode, such
	/// as Puzzle, changes nothing here.
	/// </summary>
	public void ChoosePowerupsOkButton()
	{
		if (tempMode == GameState.GameMode.Timed)
			gameState.SetModeTimed();
		if (tempMode == GameState.GameMode.Freeplay)
			gameState.SetModeFreeplay();
		if (tempMode == GameState.GameMode.Arcade)
			gameState.SetModeArcade();
	}
	
	/// <summary>
	/// The header and description objects must carry a SpriteText component; the panel is shown
	/// before its texts are set.
	/// </summary>
	public void SetMessageScreen(string header, string description)
	{
		messagePanel.SetActiveRecursively(true);
		messagePanelHeader.GetComponent<SpriteText>().Text = header;
		messagePanelDesc.GetComponent<SpriteText>().Text = description;
	}
	
	/// <summary>
	/// Pops out the power-up buttons, then looks up the power-up list on each call and fills it for
	/// the chosen mode.
	/// </summary>
	public void TimedButton()
	{
		tempMode = GameState.GameMode.Timed;
		popouts.PopoutPowerupButtons();
		GameObject.Find("Game State Object/PowerUpListController").GetComponent<PopulatePowerUpList>().PopulateList(tempMode);
	}
	public void FreeplayButton()
	{
		tempMode = GameState.GameMode.Freeplay;
		popouts.PopoutPowerupButtons();
		GameObject.Find("Game State Object/PowerUpListController").GetComponent<PopulatePowerUpList>().PopulateList(tempMode);
	}
	public void ArcadeButton()
	{
		// Arcade needs an unlockable named arcademode with Unlocked set; otherwise the press is
		// ignored and tempMode keeps its previous value.
		if (!PurchaseItems.UnlockableItems.Exists(i => i.Name == "arcademode" && i.Unlocked))
			return;
		tempMode = GameState.GameMode.Arcade;
		popouts.PopoutPowerupButtons();
		GameObject.Find("Game State Object/PowerUpListController").GetComponent<PopulatePowerUpList>().PopulateList(tempMode);
	}
	/// <summary>
	/// Puzzle skips the power-up step and sets the game mode at once.
	/// </summary>
	public void PuzzleButton()
	{
		tempMode = GameState.GameMode.Puzzle;
		gameState.SetModePuzzle();
	}
	#endregion
}
