using UnityEngine;

public class PowerUpMysteryBlockRotate : MonoBehaviour {
	
	private Transform _transform;
	private Vector3 _center;
	private float rotateVelocity = 800;
	
	// Use this for initialization
	void Awake ()
	{
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaling by deltaTime gives 800 degrees per second at any frame rate.
		_transform.RotateAround(_transform.position, Vector3.up*-1, rotateVelocity*Time.deltaTime); //Rotate in place and not around the origin
	}
}
