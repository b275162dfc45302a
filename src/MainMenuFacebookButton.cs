/*
 * Every two seconds while this object runs, hides facebookButton when the FacebookAndroid session
 * is valid and shows it otherwise, so the button follows login changes.
 */
using UnityEngine;
using System.Collections;

public class MainMenuFacebookButton : MonoBehaviour
{
    public GameObject facebookButton;

    void Start()
    {
        StartCoroutine(SetFacebookButton());
    }

    private IEnumerator SetFacebookButton()
    {
        while (true)
        {
            if (FacebookAndroid.isSessionValid())
            {
                facebookButton.SetActiveRecursively(false);
            }
            else
            {
                facebookButton.SetActiveRecursively(true);
            }

            yield return new WaitForSeconds(2.0f);
        }
    }
}
