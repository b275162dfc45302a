/*
 * Restores the menu panels to their default visibility. ResetPanels runs one initializer per
 * panel, and each either turns the whole panel tree on and then hides named child windows, turns
 * it fully off, or sets only the panel's own active flag. The panels are public fields wired in
 * the inspector, and the child windows are looked up by exact name at reset time.
 */
using UnityEngine;

public class InitializePanelController : MonoBehaviour {
    
    /// <summary>
    /// Every panel field must be assigned before ResetPanels, since each initializer uses its field
    /// directly.
    /// </summary>
    public GameObject achievementsPanel;

    public GameObject addCoinsPanel;    

    public GameObject challengePanel;

    public GameObject choosePowerupsPanel;

    public GameObject coinsText;

    public GameObject createAccountPromptPanel;

    public GameObject freePlayPanel;

    // the main panel is what contains the various game modes.  Not to be confused with the main
    // menu panel!
    public GameObject gameModesPanel;

    public GameObject instructionsPanel;

    public GameObject invitePanel;

    public GameObject mainMenuPanel;

    public GameObject messagePanel;

    public GameObject newAccountPanel;

    public GameObject shopPanel;

    public GameObject timedPanel;

    public void Start() {
    }
    
    public void Update() {
    }

    public void ResetPanels() {
        InitializeAchievementsPanel();

        InitializeAddCoinsPanel();

        InitializeChallengePanel();

        InitializeChoosePowerupsPanel();

        InitializeCoinsText();

        InitializeCreateAccountPromptPanel();     
                          
        InitializeFreePlayPanel();

        InitializeGameModesPanel();

        InitializeInstructionsPanel();
        
        InitializeInvitePanel();

        InitializeMainMenuPanel();

        InitializeMessagePanel();

        InitializeNewAccountPanel();
        
        InitializeShopPanel();

        InitializeTimedPanel();                
    }

    void InitializeAchievementsPanel() {
        achievementsPanel.SetActiveRecursively(true);
    }

    void InitializeAddCoinsPanel() {
        addCoinsPanel.SetActiveRecursively(true);
        // The child windows are hidden only after the parent is switched on recursively, because
        // that call would switch them back on. FindChild matches names exactly as spelled in the
        // hierarchy and returns null on no match, which makes the following call throw.
        addCoinsPanel.transform.FindChild("MessageWindow").gameObject.SetActiveRecursively(false);
        addCoinsPanel.transform.FindChild("ProcessTrasactionWindow").gameObject.SetActiveRecursively(false);
        addCoinsPanel.transform.FindChild("TransactionCompleteWindow").gameObject.SetActiveRecursively(false);
    }

    void InitializeChallengePanel() {
        challengePanel.SetActiveRecursively(true);
    }

    void InitializeChoosePowerupsPanel() {
        choosePowerupsPanel.SetActiveRecursively(true);
        choosePowerupsPanel.transform.FindChild("TransactionCompleteWindow").gameObject.SetActiveRecursively(false);
    }

    void InitializeCoinsText() {
        // Only this object's own flag is set; child objects keep whatever state they had.
        coinsText.active = true;
    }

    void InitializeCreateAccountPromptPanel() {
        // Switched fully off, children included, unlike the panels that are turned on.
        createAccountPromptPanel.SetActiveRecursively(false);
    }
    
    void InitializeFreePlayPanel() {
        // Sets only the panel's own flag, leaving its children in their previous state.
        freePlayPanel.active = true;
    }
    
    void InitializeGameModesPanel() {
        gameModesPanel.SetActiveRecursively(true);
    }

    void InitializeInstructionsPanel() {        
        instructionsPanel.SetActiveRecursively(true);
    }
    
    void InitializeInvitePanel() {
        invitePanel.SetActiveRecursively(true);
        invitePanel.transform.FindChild("EmailInviteElements").gameObject.SetActiveRecursively(false);
    }

    void InitializeMainMenuPanel() {
        mainMenuPanel.SetActiveRecursively(true);
    }

    void InitializeMessagePanel() {
        messagePanel.SetActiveRecursively(false);
    }

    void InitializeNewAccountPanel() {
        newAccountPanel.SetActiveRecursively(true);
        newAccountPanel.transform.FindChild("EmailPanel").gameObject.SetActiveRecursively(false);
    }
    
    void InitializeShopPanel() {
        shopPanel.SetActiveRecursively(true);
        shopPanel.transform.FindChild("MessageWindow").gameObject.SetActiveRecursively(false);
        shopPanel.transform.FindChild("ProcessTransactionWindow").gameObject.SetActiveRecursively(false);
        shopPanel.transform.FindChild("TransactionCompleteWindow").gameObject.SetActiveRecursively(false);
    }

    void InitializeTimedPanel() {
        // Only the panel's own flag is set, so its children keep their earlier state.
        timedPanel.active = true;
    }
}
