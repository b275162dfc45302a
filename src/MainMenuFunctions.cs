/*
 * Sets up the main menu on Start: it clears any challenge in progress, shows facebookButton only
 * when there is no valid FacebookAndroid session, and writes the coin total. The static
 * UpdateCoins refreshes that label through the last instance started.
 */
using UnityEngine;

public class MainMenuFunctions : MonoBehaviour
{
    //Editor Entries
    public GameObject facebookButton;
    public GameObject coinButton;

    private static MainMenuFunctions mInstance;

    void Start()
    {
        mInstance = this;
        MenuLoad();
    }

    public void MenuLoad()
    {
        ChallengeManager.PlayingChallenge = false;
        ChallengeManager.ClearCurrentChallenge();

        //Facebook
        if (FacebookAndroid.isSessionValid())
        {
            facebookButton.SetActiveRecursively(false);
        }
        else
        {
            facebookButton.SetActiveRecursively(true);
        }

        //Coin count
        coinButton.GetComponent<UILabel>().text = "COINS " + PurchaseItems.Coins;
    }

    public static void UpdateCoins()
    {
        mInstance.coinButton.GetComponent<UILabel>().text = "COINS " + PurchaseItems.Coins;
    }
}
