/*
 * Clears the chosen piece and every piece on both diagonals through it. When the movement
 * situation is not None, PowerUp_Xblocks turns on X-block selection and clears the target and the
 * other selection flags. Its coroutine waits for a target or for the flag to be cleared, then for
 * the situation to leave None. With a target, it flags the diagonal pieces InChain, pushes every
 * InChain piece back 50 units on z and calls DestroyChain. Without a target, it cancels a power-up
 * that is still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpXBlocks : MonoBehaviour
{
    private RunGameBoardUserFunctions _runGameBoardUserFunctions;
    private SoundController _soundController;
    private Camera _camera;
    private DisplayAccomplishmentText _displayText;

    public void Start()
    {
        _runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
        _camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        _soundController = _camera.GetComponent<SoundController>();
        _displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
    }

    public void PowerUp_Xblocks()
    {
        if (GameState.CurrentMovementSituation != GameState.MovementSituation.None)
        {
            RunGameBoardObjects.Powerup_Xblocks = true;
            RunGameBoardObjects.Powerup_XblocksGP = null;
            // Turns off the other selection flags so that only X-block selection is set.
            RunGameBoardObjects.Powerup_PickOneColour = false;
            RunGameBoardObjects.Powerup_BombBlock = false;
            RunGameBoardObjects.Powerup_FireBlock = false;

            _soundController.SoundVoiceXBlock();
            _displayText.ShowPUpTextXBlock();

            StartCoroutine(Run_PowerUp_xBlocks());
        }
    }
    private IEnumerator Run_PowerUp_xBlocks()
    {
        while (RunGameBoardObjects.Powerup_XblocksGP == null && RunGameBoardObjects.Powerup_Xblocks)
        {
            yield return null;
        }

        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None)
        {
            yield return null;
        }

        // The flag is still set only if a target was stored; if it was cleared during the waits,
        // the else branch runs.
        if (RunGameBoardObjects.Powerup_Xblocks)
        {
            GamePiece gamePiece = RunGameBoardObjects.Powerup_XblocksGP;
            _soundController.SoundXBlock();

            RunGameBoardObjects.Powerup_Xblocks = false;
            GameState.ConsumePowerUp = DataContracts.ConsumePowerUpState.Consume;
            int row = gamePiece.SnappingBox.Row;
            int col = gamePiece.SnappingBox.Column;
            gamePiece.InChain = true;

            List<GamePiece> xGamePieces = new List<GamePiece>();
            for (int i = 1; i <= RunGameBoardObjects.NumberOfColumns; i++)
            {
                if (i != col)
                {
                    // Columns run from 1 to NumberOfColumns, and each other column i gets rows row
                    // ∓ (col - i). For a target at row 4, column 3, column 1 gives rows 2 and 6,
                    // and column 5 gives rows 6 and 2. Rows off the board match no piece.
                    int findRow1 = row - (col - i);
                    int findRow2 = row + (col - i);
                    xGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => (g.SnappingBox.Row == findRow1 || g.SnappingBox.Row == findRow2) && g.SnappingBox.Column == i);
                    foreach (GamePiece g in xGamePieces)
                    {
                        g.InChain = true;
                    }
                }
            }

            GameState.CurrentMovementSituation = GameState.MovementSituation.None;
            // Gathers all InChain pieces, so a piece flagged before this call is also pushed back.
            xGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.InChain == true);

            foreach(GamePiece g in xGamePieces)
            {
				// On a 9-row board the piece at row 5, column 3 is also lifted 5 on y; on other
				// boards it is the piece at row 4, column 3.
				if(RunGameBoardObjects.NumberOfRows == 9){
					if(g.SnappingBox.Row == 5 && g.SnappingBox.Column == 3){
						g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y + 5f, g.Piece.position.z - 50f);
					}else{
						g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 50f);
					}
				}else{
					if(g.SnappingBox.Row == 4 && g.SnappingBox.Column == 3){
						g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y + 5f, g.Piece.position.z - 50f);
					}else{
						g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 50f);
					}
				}
                g.RandomizePowerupPositionReached = false;
                g.StartPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z);
            }

            float time = 0.5f;
            float originalTime = time;
            // Pieces leave the list once they sit exactly on target. The snap within 0.1, and Lerp
            // clamping t once time goes below 0, make sure each one gets there.
            while (xGamePieces.Count > 0)
            {
                time -= Time.deltaTime;
                foreach (GamePiece g in xGamePieces)
                {
                    if (g.Piece.position != g.RandomizePowerupPosition)
                    {
                        if (Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition) > 0.1f)
                        {
                            g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time / originalTime);
                        }
                        else
                        {
                            g.Piece.position = g.RandomizePowerupPosition;
                        }
                    }
                }
                xGamePieces.RemoveAll(p => p.Piece.position == p.RandomizePowerupPosition);
                yield return null;
            }


            GameState.CurrentMovementSituation = GameState.MovementSituation.None;
            GameState.ExplosionOccuring = true;
            GameState.ExplosionTimer = 0.1f;

            _runGameBoardUserFunctions.DestroyChain(true, false, true);
        }
        else if (GameState.ConsumePowerUp == DataContracts.ConsumePowerUpState.Waiting)
        {
            // Only a still-pending power-up is cancelled; any other state is left alone.
            GameState.ConsumePowerUp = DataContracts.ConsumePowerUpState.Cancel;
        }
    }
}
