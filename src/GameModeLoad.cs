using UnityEngine;

/// <summary>
/// No behavior; Start and Update are empty.
/// </summary>
public class GameModeLoad : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
