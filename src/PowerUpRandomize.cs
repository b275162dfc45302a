/*
 * Shuffles the board by giving every piece a different snapping box, then animates the move in
 * three timed stages. PowerUp_Randomize runs only when the movement situation is not None, and it
 * then sets it to None; the coroutine sets it to Down only at its end. Boxes are drawn at random
 * without replacement. The pieces are recorded in _randomizedGamePieces and taken off
 * RunGameBoardObjects.GamePieces, and each one is re-added as it settles into its new box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpRandomize : MonoBehaviour
{
    private SoundController _soundController; 
    private DisplayAccomplishmentText _displayText;
    /// <summary>
    /// Pieces still being animated. Each piece leaves this list as it lands in stage three, so the
    /// list is empty again when a run ends.
    /// </summary>
    private List<GamePiece> _randomizedGamePieces = new List<GamePiece>();

    public void Start()
    {
        // Both lookups need an object tagged MainCamera that holds a SoundController and has a
        // child DisplayAccomplishmentText. If no such object is found, the chained calls throw.
        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().GetComponent<SoundController>();
        _displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();
    }

    public void PowerUp_Randomize()
    {
        if (GameState.CurrentMovementSituation != GameState.MovementSituation.None)
        {
            GameState.CurrentMovementSituation = GameState.MovementSituation.None;

            // Each box is removed from this pool once it is chosen, so no two pieces can receive
            // the same box.
            List<SnappingBoxCollider> newSnappingBoxes = new List<SnappingBoxCollider>();

            foreach (GamePiece gp in RunGameBoardObjects.GamePieces)
            {
                newSnappingBoxes.Add(gp.SnappingBox);
            }
            int randNum;
            foreach (GamePiece gp in RunGameBoardObjects.GamePieces)
            {
                // Integer Random.Range excludes its maximum. With three boxes left, Range(1, 4)
                // gives 1 to 3, and subtracting one gives an index from 0 to 2.
                randNum = Random.Range(1, newSnappingBoxes.Count + 1) - 1;
                gp.SnappingBox = newSnappingBoxes[randNum];
                gp.SnappingBoxName = newSnappingBoxes[randNum].Name;
                newSnappingBoxes.RemoveAt(randNum);
                _randomizedGamePieces.Add(gp);
            }

            // Every piece was just added to this list, so this loop empties GamePieces. It must be
            // a separate loop, because a List cannot be changed while the foreach above walks it.
            foreach (GamePiece gp in _randomizedGamePieces)
            {
                RunGameBoardObjects.GamePieces.Remove(gp);
            }

            _soundController.SoundVoiceRandomize();
            _displayText.ShowPUpTextRandomize();
            
            StartCoroutine(Run_PowerUp_Randomize());
        }
    }
    private IEnumerator Run_PowerUp_Randomize()
    {
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;
        GameState.ConsumePowerUp = DataContracts.ConsumePowerUpState.Consume;

        List<GamePiece> gps = new List<GamePiece>();
        int randomDepth;

        _soundController.SoundPowerupRandom();

        foreach (GamePiece gp in _randomizedGamePieces)
        {
            // The result, 1 to 5, picks a z offset of -8, +8, -4, +4 or none.
            randomDepth = Random.Range(1, 6); // 1-5
            switch (randomDepth)
            {
                case 1:
                    gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z - 8f);
                    break;
                case 2:
                    gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z + 8f);
                    break;
                case 3:
                    gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z - 4f);
                    break;
                case 4:
                    gp.RandomizePowerupPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z + 4f);
                    break;
                default: // 5 should not move on the z axis
                    // Here the target equals the current position, so the piece counts as reached
                    // on the first frame.
                    gp.RandomizePowerupPosition = gp.Piece.position;
                    break;
            }
            gp.RandomizePowerupPositionReached = false;
            gp.StartPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y,gp.Piece.position.z);
            gps.Add(gp);
        }
        // Lerp runs from target to start with t = time / originalTime. As time falls from 0.2 to
        // 0, the piece moves from its start to its target, and after 0.1 s it is halfway. Lerp
        // clamps t at 0, so the piece ends exactly on target.
        float time = 0.2f;
        float originalTime = time;

        while (gps.Count > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece gp in gps)
            {
                if (Vector3.Distance(gp.Piece.position, gp.RandomizePowerupPosition) > 0.1f)
                {
                    gp.Piece.position = Vector3.Lerp(gp.RandomizePowerupPosition, gp.StartPosition, time / originalTime);                
                }
                else
                {
                    gp.Piece.position = gp.RandomizePowerupPosition;
                    gp.RandomizePowerupPositionReached = true;
                }
            }
            gps.RemoveAll(g => g.RandomizePowerupPositionReached == true);            
            yield return null;
        }

        // Second Stage
        foreach (GamePiece gp in _randomizedGamePieces)
        {
            // Keeps the z reached in stage one and takes only x and y from the new box. gps was
            // emptied by stage one and is refilled here.
            gp.RandomizePowerupPosition = new Vector3(gp.SnappingBox.Position.x, gp.SnappingBox.Position.y, gp.Piece.position.z);
            gp.RandomizePowerupPositionReached = false;
            gp.StartPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z);
            gps.Add(gp);
        }
        time = 0.3f;
        originalTime = time;

        while (gps.Count > 0) 
        {
            time -= Time.deltaTime;
            foreach (GamePiece gp in gps)
            {
                if (Vector3.Distance(gp.Piece.position, gp.RandomizePowerupPosition) > 0.075f)
                {
                    gp.Piece.position = Vector3.Lerp(gp.RandomizePowerupPosition, gp.StartPosition, time / originalTime);
                }
                else
                {
                    gp.Piece.position = gp.RandomizePowerupPosition;
                    gp.RandomizePowerupPositionReached = true;
                }
            }
            gps.RemoveAll(g => g.RandomizePowerupPositionReached == true);
            yield return null;
        }
        
        foreach (GamePiece gp in _randomizedGamePieces)
        {
            gp.RandomizePowerupPositionReached = false;
            gp.StartPosition = new Vector3(gp.Piece.position.x, gp.Piece.position.y, gp.Piece.position.z);
        }

        // Stage 3
        time = 0.2f;
        originalTime = time;
        while (_randomizedGamePieces.Count > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece gp in _randomizedGamePieces)
            {
                if (Vector3.Distance(gp.Piece.position, gp.SnappingBox.Position) > 0.1f)
                {
                    gp.Piece.position = Vector3.Lerp(gp.SnappingBox.Position, gp.StartPosition, time / originalTime);
                }
                else
                {
                    gp.Piece.position = gp.SnappingBox.Position;
                    gp.RandomizePowerupPositionReached = true;
                    // Each piece is re-added to GamePieces only once, because RemoveAll drops it
                    // from this list at the end of the same frame.
                    RunGameBoardObjects.GamePieces.Add(gp);
                }
                if (gp.Piece.rotation != RunGameBoardObjects.DefaultBlockRotation)
                {
                    // Slerp with a fixed factor closes part of the remaining angle each frame. It
                    // only runs while the piece is still in the list.
                    gp.Piece.rotation = Quaternion.Slerp(gp.Piece.rotation, RunGameBoardObjects.DefaultBlockRotation, RunGameBoardObjects.BlockMovementSpeed);
                }
            }
            _randomizedGamePieces.RemoveAll(g => g.RandomizePowerupPositionReached == true);
            yield return null;
        }
        // Reopens the guard at the top of PowerUp_Randomize, which rejects calls while the
        // situation is None.
        GameState.CurrentMovementSituation = GameState.MovementSituation.Down;
    }
}
