/*
 * Runs the nuke powerup, which blows pieces off the board ring by ring from the centre.
 * PowerUp_Nuke plays its cues and starts Run_PowerUp_Nuke, which waits for the movement situation
 * to leave None, sets it back to None and marks the powerup consumed. It sorts pieces into five
 * lists by fixed column and row and gives every piece a target 50 units along negative z. It then
 * starts NukeExplosion for sound, camera glow and the explosion prefab. Two seconds later it
 * launches one Run_PowerUp_Nuke_BlockFlyout per list, 0.02 s apart, and each moves its pieces out
 * and destroys them on arrival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpNuke : MonoBehaviour {

	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	public GameObject detonateExplosionPrefab;
	private Camera _camera;
	private SoundController _soundController;
	private DisplayAccomplishmentText _displayText;
	
	public void Start() {
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_soundController = _camera.GetComponent<SoundController>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
	}
			
	public void PowerUp_Nuke() {
			// There is no pick to wait for here, so no shared powerup flag is armed.
			if (GameState.CurrentMovementSituation != GameState.MovementSituation.None) {
				_soundController.SoundVoiceDetonate();
				_displayText.ShowPUpTextNuke();
				StartCoroutine(Run_PowerUp_Nuke());
			}
	}
	
	private IEnumerator Run_PowerUp_Nuke() {
			
			while(GameState.CurrentMovementSituation == GameState.MovementSituation.None) yield return null;
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;
			GameState.ConsumePowerUp = ConsumePowerUpState.Consume;
			
			// Rings by distance from the centre cells (3,4) and (3,5), counting columns plus rows:
			// list n holds cells at distance n − 1, so (2,3), one column and one row from (3,4),
			// has distance 2 and goes in list 3. List 5 takes the farther cells of rows 1–8 plus
			// every piece in row 9. Together they cover columns 1–5 of rows 1–8; a piece elsewhere
			// is marked InChain below but sits in no list.
			List<GamePiece> nukeGamePieces1 = new List<GamePiece>();
			List<GamePiece> nukeGamePieces2 = new List<GamePiece>();
			List<GamePiece> nukeGamePieces3 = new List<GamePiece>();
			List<GamePiece> nukeGamePieces4 = new List<GamePiece>();
			List<GamePiece> nukeGamePieces5 = new List<GamePiece>();
			
			nukeGamePieces1.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 4));
			nukeGamePieces1.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 5));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 3));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 6));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 4));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 5));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 4));
			nukeGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 5));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 2));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 7));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 3));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 4));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 5));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 3));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 4));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 5));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 6));
			nukeGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 6));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 1));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 2));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 2));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 3));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 3));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 6));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 6));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 7));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 7));
			nukeGamePieces4.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 8));
			
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 1));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 1));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 1));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 1));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 2));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 2));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 7));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 7));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 8));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 8));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 8));
			nukeGamePieces5.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 8));			
			nukeGamePieces5.AddRange(RunGameBoardObjects.GamePieces.FindAll(g => g.SnappingBox.Row == 9));

			// List.Find returns null for an empty cell; those entries are dropped so the flyout
			// never dereferences them.
			nukeGamePieces1.RemoveAll(g => g == null);
			nukeGamePieces2.RemoveAll(g => g == null);
			nukeGamePieces3.RemoveAll(g => g == null);
			nukeGamePieces4.RemoveAll(g => g == null);
			nukeGamePieces5.RemoveAll(g => g == null);
			
			// Every piece on the board, listed or not, is marked InChain and given its start and
			// target positions.
			foreach(var g in RunGameBoardObjects.GamePieces) {
				g.InChain = true;
				g.StartPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z);
				g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 50f);
				g.RandomizePowerupPositionReached = false;
			}
			
			// The centre piece also moves 5 units up in y: row 5 of column 3 when the board has 9
			// rows, row 4 otherwise.
			if (RunGameBoardObjects.NumberOfRows == 9) {
				GamePiece gp = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Row == 5 && g.SnappingBox.Column == 3);
				if (gp != null) gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y + 5f, gp.Piece.position.z - 50f);
			} else {
				GamePiece gp = RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Row == 4 && g.SnappingBox.Column == 3);
				if (gp != null) gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y + 5f, gp.Piece.position.z - 50f);
			}
			
			// NukeExplosion runs alongside: glow and sound at once, the prefab after 1 s, within
			// the 2 s pause before the flyouts.
			StartCoroutine(NukeExplosion());
			yield return new WaitForSeconds(2f);
			// The inner ring starts first and each further ring 0.02 s later.
			StartCoroutine(Run_PowerUp_Nuke_BlockFlyout(nukeGamePieces1));
			yield return new WaitForSeconds(0.02f);
			StartCoroutine(Run_PowerUp_Nuke_BlockFlyout(nukeGamePieces2));
			yield return new WaitForSeconds(0.02f);
			StartCoroutine(Run_PowerUp_Nuke_BlockFlyout(nukeGamePieces3));
			yield return new WaitForSeconds(0.02f);
			StartCoroutine(Run_PowerUp_Nuke_BlockFlyout(nukeGamePieces4));
			yield return new WaitForSeconds(0.02f);
			StartCoroutine(Run_PowerUp_Nuke_BlockFlyout(nukeGamePieces5));
			// The flyouts destroy pieces directly, so after 2 s only the explosion flags are set
			// and no DestroyChain call follows.
			yield return new WaitForSeconds(2f);			
			GameState.ExplosionOccuring = true;
			GameState.ExplosionTimer = 0.1f;
	}
	
	/// <summary>
	/// The ratio time/originalTime falls from 1 to 0 over 0.2 s, so after 0.05 s a piece is a
	/// quarter of the way, 12.5 units out. A piece snaps to its target within 0.1 and is destroyed
	/// that same frame; the coroutine ends once the list is empty.
	/// </summary>
	private IEnumerator Run_PowerUp_Nuke_BlockFlyout(List<GamePiece> nukeGamePieces) {
		float time = 0.2f; //Duration of the movement
		float originalTime = time; // Saving the original time
		while (nukeGamePieces.Count > 0) {
			time -= Time.deltaTime;
			foreach (var g in nukeGamePieces) {				
				// Pieces already at their target are skipped.
				if(g.Piece.position != g.RandomizePowerupPosition)
				if(Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition)>0.1) {
					g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time/originalTime);
				} else 
					{ g.Piece.position = g.RandomizePowerupPosition;}
			}
			
			List<GamePiece> gps = nukeGamePieces.FindAll(p => p.Piece.position == p.RandomizePowerupPosition);			

			foreach(var g in gps) {
				// Any lightning bolt anchored on the piece drops its Target before the piece is
				// destroyed.
				if (g.LightningAnchor) g.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
				_runGameBoardUserFunctions.DestroyGamePiece(g);
			}

			nukeGamePieces.RemoveAll(p => p.Piece.position == p.RandomizePowerupPosition);			
			yield return null;
		}
	}

	/// <summary>
	/// The prefab appears 1 s after the sound and camera glow start, at a fixed world position.
	/// </summary>
	private IEnumerator NukeExplosion() {
		_soundController.SoundDetonateExplode();
		_camera.animation.Play("CameraDetonateGlow");
		yield return new WaitForSeconds(1f);
		Instantiate(detonateExplosionPrefab, new Vector3(-7.74f, -44.0f, 140.0f), Quaternion.identity);

	}
}
