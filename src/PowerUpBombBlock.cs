/*
 * Runs the bomb power-up: the player picks a piece, and every piece in the 3 by 3 square around it
 * is exploded. PowerUp_BombBlock turns on the shared bomb selection flags and starts
 * Run_PowerUp_BombBlock. That coroutine waits for a piece in
 * RunGameBoardObjects.Powerup_BombBlockGP or for the flag to be cleared, then waits for movement
 * to leave None.
 */
using UnityEngine;
using DataContracts;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpBombBlock : MonoBehaviour {
	
	//Private members
	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private Camera _camera;
	private SoundController _soundController;
	private DisplayAccomplishmentText _displayText;
	
	public void Start()
	{
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_soundController = _camera.GetComponent<SoundController>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
	}
	
	public void PowerUp_BombBlock()
	{
		if(GameState.CurrentMovementSituation != GameState.MovementSituation.None)
		{
			// Turns bomb selection on, clears any earlier pick and turns off the other selection
			// power-ups, so only this one is active.
			RunGameBoardObjects.Powerup_BombBlock = true;
			RunGameBoardObjects.Powerup_BombBlockGP = null;
			RunGameBoardObjects.Powerup_PickOneColour = false;
			RunGameBoardObjects.Powerup_Xblocks = false;
			RunGameBoardObjects.Powerup_FireBlock = false;
			_soundController.SoundVoiceBlast();
			_displayText.ShowPUpTextBlast();
			StartCoroutine(Run_PowerUp_BombBlock());
		}
	}
	
	//user function called by power up above.
	private IEnumerator Run_PowerUp_BombBlock()
	{
		//While the user is selecting the bomb block wait until we have selected one.
		while(RunGameBoardObjects.Powerup_BombBlockGP == null && RunGameBoardObjects.Powerup_BombBlock)
		{
			yield return null;
		}
		while(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
		{
			yield return null;
		}
		// The wait loop ends with either a chosen piece or the flag cleared, so when the flag is
		// still set, the chosen piece is not null.
		if(RunGameBoardObjects.Powerup_BombBlock)
		{
			GamePiece gamePiece = RunGameBoardObjects.Powerup_BombBlockGP;
			RunGameBoardObjects.Powerup_BombBlock = false;
			GameState.ConsumePowerUp = ConsumePowerUpState.Consume;
			// Rows and columns within 1 of the chosen piece give up to 9 pieces, the chosen piece
			// included. There are fewer at an edge or corner; a corner piece gives 4.
			List<GamePiece> bombGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.SnappingBox.Row >= (gamePiece.SnappingBox.Row - 1) &&
																						g.SnappingBox.Row <= (gamePiece.SnappingBox.Row + 1) &&
																						g.SnappingBox.Column <= (gamePiece.SnappingBox.Column + 1) &&
																						g.SnappingBox.Column >= (gamePiece.SnappingBox.Column - 1));
			foreach(GamePiece g in bombGamePieces)
			{
				g.InChain = true;
			}
			foreach(GamePiece g in RunGameBoardObjects.GamePieces)
			{
				// Pieces outside the blast become non-kinematic so they respond to physics, such
				// as the explosion force applied below.
				if(!g.InChain)
				{
					g.Piece.rigidbody.isKinematic = false;	
				}
			}
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;
			GameState.ExplosionOccuring = true;
			GameState.ExplosionTimer = 1f;
			GameObject explosion = ObjectPoolManager.CreatePooled(RunGameBoardObjects.bombBlockExplosionPrefab, gamePiece.Piece.position, Quaternion.identity);
			explosion.GetComponent<ForceApplication>().Explode();
			_soundController.SoundBombExplode();
			_runGameBoardUserFunctions.DestroyChain(true,false,true);
		}
		else if(GameState.ConsumePowerUp == ConsumePowerUpState.Waiting)
		{  
			// When selection was cancelled before the power-up was used, the consume state is set
			// to Cancel.
			GameState.ConsumePowerUp = ConsumePowerUpState.Cancel;
		}
	}	
}
