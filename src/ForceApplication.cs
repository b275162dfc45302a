/*
 * Tells the scene's GameState that an explosion happened, then pushes each rigidbody tagged "Game
 * Piece" within radius of this object outward with an upward lift of 3; Awake must have found
 * GameState first.
 */
using UnityEngine;

public class ForceApplication : MonoBehaviour {
	public float explosionPower = 500000F; //500000
	public float radius = 4; 
	private GameState _gameState;
	
	public void Awake()
	{
		_gameState = GameObject.Find("Game State Object").GetComponent<GameState>();
	}
	
	public void Explode() 
	{
		_gameState.Explode();
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders) 
		{
			if (hit.rigidbody && hit.tag.Equals("Game Piece"))
			{
				hit.rigidbody.AddExplosionForce(explosionPower, explosionPos, radius,3.0F);		
			}
		}
	}
}
