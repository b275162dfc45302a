using UnityEngine;

/// <summary>
/// Holds no state and does nothing in Start or Update.
/// </summary>
public class AndroidPushServices : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
