using UnityEngine;

public class PowerUpScoreMultiplierRotate : MonoBehaviour {
	
	private Transform _transform;
	private Vector3 _center;
	private float rotateVelocity = 500;
	
	// Use this for initialization
	void Awake ()
	{
		_transform = transform;		
		gameObject.active = false; //Hide at the start of each game
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins 500 degrees per second, but only while the object is active, since Update doesn't
		// run otherwise.
		_transform.RotateAround(_transform.position, Vector3.up*-1, rotateVelocity*Time.deltaTime);
	}
}
