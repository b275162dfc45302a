/*
 * An attached behaviour whose Start and Update are both empty.
 */
using UnityEngine;

public class MenuBlockBumperTop : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}
