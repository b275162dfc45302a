/*
 * Moves the object each frame along a direction fixed at start, optionally adding a gravity
 * displacement as well.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	
	public bool gravity;
	
	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;	
	public Vector3 axis = Vector3.forward;	

	Vector3 dir;
	
	void Start(){		
		// The random vector is normalized, then masked by axis (the default keeps only z) and
		// offset by baseDir.
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		dir.Scale(axis);
		dir += baseDir;
	}
	
	void Update () {
		transform.Translate(dir * speed * Time.deltaTime);
		
		if(gravity) transform.Translate(Physics.gravity * Time.deltaTime);
	}
}
