/*
 * Spins its object in place around the negative world Z axis every frame.
 */
using UnityEngine;

public class BlackHoleRotate : MonoBehaviour
{
	#region Fields

	//My Transform
	private Transform _transform;

	private Vector3 _center;

	private float rotateVelocity = 500;

	#endregion

	#region Unity Methods

	private void Awake()
	{
		_transform = transform;
	}

	// Update is called once per frame
	private void Update()
	{
		// Scaling by deltaTime keeps the spin at 500 degrees per second whatever the frame rate.
		_transform.RotateAround(_transform.position, Vector3.forward * -1, rotateVelocity * Time.deltaTime);
	}

	#endregion
}
