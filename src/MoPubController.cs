/*
 * Start reads the saved AdFree string into _adFree, then starts LoadAds, a coroutine that waits
 * one frame.
 */
using UnityEngine;
using System.Collections;

using DataContracts;

public class MoPubController : MonoBehaviour {
    public string _adFree;
    private int random;


	// Use this for initialization
	void Start () {
        _adFree = PlayerPrefs.GetString("AdFree");

        StartCoroutine(LoadAds());
	}

    public void LoadFullAds() {
    }

    private IEnumerator LoadAds() {
        yield return 0;
	}
}
