/*
 * Clears every piece of one picked colour. PowerUp_ClearOneColour arms the shared pick-colour flag
 * in RunGameBoardObjects, clears the other powerup flags, plays a voice and text cue and starts
 * Run_PowerUp_ClearOneColour. That coroutine waits for a picked piece or a cleared flag. If the
 * flag is still set, it marks each piece of that colour InChain, slides them 4 units along
 * negative z and passes them to DestroyChain. Otherwise a Waiting consume state becomes Cancel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpClearOneColour : MonoBehaviour {
	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private SoundController _soundController;
	private Camera _camera;
	private DisplayAccomplishmentText _displayText;
	
	public void Start() {
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_soundController = _camera.GetComponent<SoundController>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
	}
	
		public void PowerUp_ClearOneColour() {
			// Ignored while the movement situation is None; the coroutine sets None itself while
			// pieces animate, so calls during that time do nothing.
			if (GameState.CurrentMovementSituation != GameState.MovementSituation.None) {
				RunGameBoardObjects.Powerup_PickOneColour = true;
				RunGameBoardObjects.Powerup_PickOneColourGP = null;
				RunGameBoardObjects.Powerup_Xblocks = false;
				RunGameBoardObjects.Powerup_BombBlock = false;
				RunGameBoardObjects.Powerup_FireBlock = false;
				_soundController.SoundVoiceClearColor();
				_displayText.ShowPUpTextClear();
				StartCoroutine(Run_PowerUp_ClearOneColour());
			}
		}
	
	/// <summary>
	/// Polls once per frame: the first wait ends when a piece is picked or the flag is cleared, the
	/// second when the movement situation leaves None.
	/// </summary>
	private IEnumerator Run_PowerUp_ClearOneColour() {
		while(RunGameBoardObjects.Powerup_PickOneColourGP == null && RunGameBoardObjects.Powerup_PickOneColour) yield return null;
		while(GameState.CurrentMovementSituation == GameState.MovementSituation.None) yield return null;
		if (RunGameBoardObjects.Powerup_PickOneColour) {
			_soundController.SoundClearColor();
			GamePiece gamePiece = RunGameBoardObjects.Powerup_PickOneColourGP;
			RunGameBoardObjects.Powerup_PickOneColour = false;
			GameState.ConsumePowerUp = ConsumePowerUpState.Consume;
			Block.BlockColor color = gamePiece.TheBlock.TheBlockColor;
			List<GamePiece> gps = new List<GamePiece>();
			
			// Only these four colours are cleared; any other colour still consumes the powerup but
			// destroys nothing.
			if (color == Block.BlockColor.Green || color == Block.BlockColor.Red || color == Block.BlockColor.Purple || color == Block.BlockColor.Yellow) {				
				GameState.CurrentMovementSituation = GameState.MovementSituation.None;
				foreach(var gp in RunGameBoardObjects.GamePieces) {
					if (gp.TheBlock.TheBlockColor == color) {
						gp.InChain = true;
						gps.Add(gp);
					}
				}
				foreach(var g in gps) {
					g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 4f);
					g.RandomizePowerupPositionReached = false;
					g.StartPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z);
				}
				
				float time = 0.2f; //Duration of the movement
				float originalTime = time; // Saving the original time
				// Each piece is lerped from target back toward start by time/originalTime: after
				// 0.1 s the ratio is 0.5, so it sits 2 units out. Within 0.1 of the target it
				// snaps there and leaves the list.
				while (gps.Count > 0) {
					time -= Time.deltaTime;
					foreach (var g in gps) {				
						if(Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition)>0.1) {
							g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time/originalTime);
						} else { 
							g.Piece.position = g.RandomizePowerupPosition;
							g.RandomizePowerupPositionReached = true;
						}
					}
					gps.RemoveAll(g=>g.RandomizePowerupPositionReached==true);
					yield return null;
				}

				yield return new WaitForSeconds(0.5f);
				GameState.CurrentMovementSituation = GameState.MovementSituation.None;
				GameState.ExplosionOccuring = true;
				GameState.ExplosionTimer = 0.1f;
				_runGameBoardUserFunctions.DestroyChain(true, false, true);
			}
		} else if (GameState.ConsumePowerUp == ConsumePowerUpState.Waiting) {
			GameState.ConsumePowerUp = ConsumePowerUpState.Cancel;
		}
	}
}
