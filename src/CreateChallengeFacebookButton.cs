/*
 * Clicking this button shows a Facebook login prompt; once the prompt is closed and the web login
 * has finished, it fills the create-challenge panel's friend list if the Facebook session is
 * valid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateChallengeFacebookButton : MonoBehaviour
{
    public Transform panelCreateChallenge;
    public Transform facebookPopupPosition;

    private void OnClick()
    {
        StartCoroutine(FacebookLogin());
    }
		
	public IEnumerator FacebookLogin()
	{
		Vector3 pos = facebookPopupPosition.position;
		
		UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLog into Facebook to get an up to date list of your Facebook friends.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\n\nOr Tap Here to Close",pos, "FacebookBlock");
		// Polling of toolTipDisplayed starts a quarter second after ShowText, and another quarter
		// second passes before the login flag is polled.
		yield return new WaitForSeconds(0.25f);
		while(UIToolTipFacebook.toolTipDisplayed)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);
		// If loginComplete never becomes true, the coroutine keeps waiting and the friend list is
		// never filled.
		while(WebInteractions.loginComplete == false)
		{
			yield return null;
		}
		
		if(FacebookAndroid.isSessionValid())
		{
			panelCreateChallenge.GetComponent<PopulateFriendList>().CreateFriendListItems();
		}
	}
}
