/*
 * Runs the fire powerup, which burns a line of pieces starting from the one picked.
 * PowerUp_FireBlock arms the shared fire flag and starts Run_PowerUp_FireBlock. That coroutine
 * waits for a pick, then repeatedly asks ActivateBlockAbove for the next piece in the current "up"
 * direction, moves the flame there with MoveFire and swaps the piece for a burnt block. These
 * share _gamePiece, _lastGamePiece and _reachedEdge. Update reads _reachedEdge so it turns the
 * flame toward the screen orientation only during a burn, and the finished line goes to
 * DestroyChain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpFireBlock : MonoBehaviour {

	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private SoundController _soundController;
	private GamePiece _gamePiece;
	private GamePiece _lastGamePiece;
	/// <summary>
	/// True whenever no burn runs; the coroutine clears it at the start and ActivateBlockAbove sets
	/// it when the burn stops.
	/// </summary>
	private bool _reachedEdge = true;

	/// <summary>
	/// Orientation the flame was last snapped to; Update does nothing while it matches the current
	/// one.
	/// </summary>
	private GameState.GameOrientation _currentSetOrientation = GameState.GameOrientation.Portrait;
	private float _zRotationGoal;
	private float LandscapeLeftRotation = 270f;
	private float LandscapeRightRotation = 90f;
	private float PortraitRotation = 0f;
	private float PortraitUpsideDownRotation = 180f;
	
	public Transform fireBlockFlame;

	private DisplayAccomplishmentText _displayText;
	private Camera _camera;
	
	public void Start() {
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_soundController = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
		StartCoroutine(FireUpParticles());
	}

	public void Update() {
		if(!_reachedEdge && _currentSetOrientation != GameState.CurrentGameOrientation) {		
			switch (GameState.CurrentGameOrientation) {
				case GameState.GameOrientation.Portrait:
					_zRotationGoal = PortraitRotation;
				break;
				case GameState.GameOrientation.LandscapeLeft:
					_zRotationGoal = LandscapeLeftRotation;
				break;
				case GameState.GameOrientation.LandscapeRight:
					_zRotationGoal = LandscapeRightRotation;
				break;
				case GameState.GameOrientation.PortraitUpsideDown:
					_zRotationGoal = PortraitUpsideDownRotation;
				break;
				// An unlisted orientation keeps the previous goal angle.
				default:
				break;			
			}
			
			Quaternion newRotation = Quaternion.Euler(0f,0f, _zRotationGoal);
			float dot = Quaternion.Dot(fireBlockFlame.rotation, newRotation);
			// The orientation counts as reached once the dot product is within a hair of +1 or -1
			// (q and -q are the same rotation); until then the flame keeps easing by a tenth of the
			// gap each frame.
			if(dot > 0.999999f || dot < -0.999999f) {
				fireBlockFlame.rotation =  newRotation;
				_currentSetOrientation = GameState.CurrentGameOrientation;
			} else {
				fireBlockFlame.rotation =  Quaternion.Slerp(fireBlockFlame.rotation, newRotation, 0.1f);
			}
		}
	}	
	
	public void PowerUp_FireBlock() {
		if (GameState.CurrentMovementSituation != GameState.MovementSituation.None) {
			RunGameBoardObjects.Powerup_FireBlock = true;
			RunGameBoardObjects.Powerup_FireBlockGP = null;
			RunGameBoardObjects.Powerup_PickOneColour = false;
			RunGameBoardObjects.Powerup_Xblocks = false;
			RunGameBoardObjects.Powerup_BombBlock = false;
			_soundController.SoundVoiceFire();
			_displayText.ShowPUpTextFire();
			StartCoroutine(Run_PowerUp_FireBlock());
		}
	}
	
	private IEnumerator FireUpParticles() {
		fireBlockFlame.gameObject.SetActiveRecursively(true);
		yield return new WaitForSeconds(3.0f);
		fireBlockFlame.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// First waits for a picked piece or a cleared flag, then for the movement situation to leave
	/// None.
	/// </summary>
	private IEnumerator Run_PowerUp_FireBlock() {
		while(RunGameBoardObjects.Powerup_FireBlockGP == null && RunGameBoardObjects.Powerup_FireBlock) yield return null;				
		while(GameState.CurrentMovementSituation == GameState.MovementSituation.None) yield return null;				


		if (RunGameBoardObjects.Powerup_FireBlock) {
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;
			_gamePiece = RunGameBoardObjects.Powerup_FireBlockGP;
			RunGameBoardObjects.Powerup_FireBlock = false;
			GameState.ConsumePowerUp = ConsumePowerUpState.Consume;
			_reachedEdge = false;
			
			fireBlockFlame.gameObject.SetActiveRecursively(true);
			// The flame's resting position is saved and restored after the burn; meanwhile it sits
			// 4 units along negative z from the piece it is on.
			Vector3 holdPos = new Vector3(fireBlockFlame.position.x, fireBlockFlame.position.y, fireBlockFlame.position.z);
			fireBlockFlame.position = new Vector3(_gamePiece.Piece.position.x, _gamePiece.Piece.position.y, _gamePiece.Piece.position.z - 4f);

			_soundController.SoundFireStart();
			_runGameBoardUserFunctions.ReplaceWithBurntBlock(_gamePiece);

			yield return new WaitForSeconds(.5f);
		
			// Each pass marks the current piece InChain before looking ahead, so the last burnt
			// piece is in the chain when the loop ends. In Portrait, a pick at row 3 burns rows 4,
			// 5 and onward until a row has no piece in that column or holds one already InChain.
			while(!_reachedEdge) {
				_gamePiece.InChain = true;
				_reachedEdge = ActivateBlockAbove();
				if (!_reachedEdge) {
					yield return StartCoroutine(MoveFire());
					_soundController.SoundFireGo();
					yield return new WaitForSeconds(.4f);
					_runGameBoardUserFunctions.ReplaceWithBurntBlock(_gamePiece);
				}
			}

			fireBlockFlame.position = holdPos;
			// Pieces outside the chain get isKinematic set false, letting physics move them.
			foreach(var g in RunGameBoardObjects.GamePieces) {
				if (!g.InChain) g.Piece.rigidbody.isKinematic = false;				
			}

			GameState.CurrentMovementSituation = GameState.MovementSituation.None;				
			GameState.ExplosionOccuring = true;
			GameState.ExplosionTimer = 0.5f;
			_runGameBoardUserFunctions.DestroyChain(true, false);
			// The flame stays visible for three seconds after DestroyChain.
			yield return new WaitForSeconds(3.0f);
			fireBlockFlame.gameObject.SetActiveRecursively(false);
		} else if (GameState.ConsumePowerUp == ConsumePowerUpState.Waiting) {
			GameState.ConsumePowerUp = ConsumePowerUpState.Cancel;
		}
	}
		
	/// <summary>
	/// Steps one cell "up" for the current orientation: Portrait row + 1, PortraitUpsideDown row −
	/// 1, LandscapeLeft column + 1, LandscapeRight column − 1. Returns true to stop when no piece
	/// is there or it is already InChain, else false with _gamePiece on the new piece. Any other
	/// orientation leaves _gamePiece on the previous InChain piece, which also returns true.
	/// </summary>
	private bool ActivateBlockAbove() {
		_lastGamePiece = _gamePiece;
		if (GameState.CurrentGameOrientation == GameState.GameOrientation.LandscapeLeft)
			_gamePiece = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == _lastGamePiece.SnappingBox.Column + 1 && g.SnappingBox.Row == _lastGamePiece.SnappingBox.Row);
		else if (GameState.CurrentGameOrientation == GameState.GameOrientation.LandscapeRight)
			_gamePiece = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == _lastGamePiece.SnappingBox.Column - 1 && g.SnappingBox.Row == _lastGamePiece.SnappingBox.Row);
		else if (GameState.CurrentGameOrientation == GameState.GameOrientation.Portrait)
			_gamePiece = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == _lastGamePiece.SnappingBox.Column && g.SnappingBox.Row == _lastGamePiece.SnappingBox.Row + 1);
		else if (GameState.CurrentGameOrientation == GameState.GameOrientation.PortraitUpsideDown)
			_gamePiece = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == _lastGamePiece.SnappingBox.Column && g.SnappingBox.Row == _lastGamePiece.SnappingBox.Row - 1);
				
		if (_gamePiece != null) 
			if (_gamePiece.InChain == false) return false; else return true;
		return true;
	}

	/// <summary>
	/// Lerps the flame to 4 units along negative z from _gamePiece over about 0.2 s, snapping
	/// within 0.2; once time drops below zero the lerp clamps to the end, so the exact-equality
	/// loop ends.
	/// </summary>
	private IEnumerator MoveFire() {
		float time = 0.2f; //Duration of the movement
		float originalTime = time; // Saving the original time
		Vector3 startPosition = new Vector3(fireBlockFlame.position.x, fireBlockFlame.position.y, fireBlockFlame.position.z);
		Vector3 endPosition = new Vector3(_gamePiece.Piece.position.x, _gamePiece.Piece.position.y, _gamePiece.Piece.position.z - 4f);
				
		while(fireBlockFlame.position != endPosition) {
			if(Vector3.Distance(fireBlockFlame.position, endPosition) > 0.2) 
				fireBlockFlame.position = Vector3.Lerp(endPosition, startPosition, time/originalTime);
			else 
				fireBlockFlame.position = endPosition;		
							
			time -= Time.deltaTime;
			yield return null;
		}
	}
}
