using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

/// <summary>
/// Finds the pieces enclosed by the current chain, marks them for popping, and runs the pop
/// animation that hands the chain to DestroyChain.
/// </summary>
[RequireComponent(typeof(RunGameBoard))]
public class SurroundedBlocks : MonoBehaviour
{
    public Stats Stats;

    private RunGameBoardUserFunctions _runGameBoardUserFunctions;
    private	SoundController _soundController;
    private Score _score;

    // Use this for initialization
    public void Start ()
    {
        _runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().GetComponent<SoundController>(); 
        _score = GameObject.Find("HUD/Score").GetComponent<Score>();
        Stats = GameObject.Find("Achievements").GetComponentInChildren<Stats>();
	}

    /// <summary>
    /// Only acts once the chain has at least ConnectionsBeforeChainDestroys pieces. A piece is
    /// enclosed when chain pieces lie to its left and right in its row, and above and below it in
    /// its column.
    /// </summary>
    public void SelectSurroundedBlocks()
    {	
		// Select the shredded blocks for popping. These are the blocks that make up the chain
        RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain == true;});

        if(RunGameBoardObjects.LitGamePieces.Count >= RunGameBoardObjects.ConnectionsBeforeChainDestroys)
        {
            // Make a list of the existing rows that we have in game.
            List<int> rows = new List<int>();
            foreach(GamePiece currentSquare in RunGameBoardObjects.LitGamePieces)
            {
                int row = currentSquare.SnappingBox.Row;

				// Find returns default(int), 0, when nothing matches. A row is added only when
				// this lookup returns 0.
				int discoverRow = rows.Find(delegate(int r){ return r == row; }); // Find a row with the row index else Default is 0
				if(discoverRow == 0)
                {
                    rows.Add(row);
                }
            }

            // This query is used over and over
            List<GamePiece> rowGamePieces = new List<GamePiece>();

            // This is what we use in general for the inital query of the ShreddedBlocks before we draw a mark.
            List<GamePiece> columnGamePieces = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain == true; });

            // Query that we will use to see if we are in a area with a wall.
            List<GamePiece> originalColumnGamePieces = new List<GamePiece>();
			
			// We first need to pick out the row that we want.
			foreach(int row in rows)
			{
			    rowGamePieces = RunGameBoardObjects.LitGamePieces.FindAll(delegate(GamePiece g){ return g.SnappingBox.Row == row; });
			    // A row needs at least two chain pieces to bound anything between them.
			    if(rowGamePieces.Count > 1)
			    {
    			    rowGamePieces.Sort(SortGamePiecesByColumnPosition);

                    // We need to iterate through the squares that are between the right most square and the most left square.
    			
    				// Collect the row pieces between the columns
    				List<GamePiece> rowSquares = new List<GamePiece>();
                    // The bounds are strict, so the end pieces themselves are excluded. Index 0
                    // and Count-1 are the leftmost and rightmost after the sort.
                    rowSquares = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.SnappingBox.Row == row && g.SnappingBox.Column > rowGamePieces[0].SnappingBox.Column && g.SnappingBox.Column < rowGamePieces[rowGamePieces.Count-1].SnappingBox.Column; });
    			    
    			    //Right now we have the pieces that we need to check for surrounds
    			    // We now iterate through each of these to check if we have a wall. A wall only needs to be a minimum length check we can just do this.	
    			
    			    // We first need to sort through the original column list to get the ones for the column of the row square.
    				foreach(GamePiece rowSquare in rowSquares)
    				{
    			        // columnGamePieces was taken before any marking. Pieces marked in this
    			        // loop never widen a column's bounds.
    			        originalColumnGamePieces = columnGamePieces.FindAll(delegate(GamePiece p){ return p.SnappingBox.Column == rowSquare.SnappingBox.Column; });
    			        // At least two chain pieces are needed in the column, one above and one
    			        // below the candidate.
    			        if(originalColumnGamePieces.Count > 1)
    			        {
    			            // Sort the column pieces
    			            originalColumnGamePieces.Sort(SortGamePiecesByRowPosition);

    			            // If a column piece that we are querying is between the upper and lower bound then it is part of the wall
                            if(rowSquare.SnappingBox.Row > originalColumnGamePieces[0].SnappingBox.Row && rowSquare.SnappingBox.Row < originalColumnGamePieces[originalColumnGamePieces.Count - 1].SnappingBox.Row)
                            {
                                // From here the enclosed piece counts as chain, so the animation
                                // pops it and DestroyChain removes it.
                                rowSquare.InChain = true;
                            }
    			        }
    				}
			    }
			}

            // Select the shredded blocks for popping. These are the blocks that make up the chain
            if(RunGameBoardObjects.LitGamePieces.Count > 0)
            {
                // LitGamePieces was built before the marking above. Only the original chain pieces
                // get InSurround.
                foreach(GamePiece g in RunGameBoardObjects.LitGamePieces)
                {
                    g.InSurround = true;
                }
            }

            // Run the surrounded blocks animation
            StartCoroutine(Run_SurroundedBlocksAnimation());
        }
    }

    // Coroutine for the popping animation of the surrounded GamePieces
    private IEnumerator Run_SurroundedBlocksAnimation()
    {
        // Waits until some movement situation is set, then claims it by resetting it to None.
        while(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
        {
            yield return null;
        }

        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        // Re-queried so the newly enclosed pieces are included in the bonus and the animation.
        RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain == true; });

        if(RunGameBoardObjects.LitGamePieces.Count > 0)
        {
            int scoreBonus = 0;
            foreach(GamePiece piece in RunGameBoardObjects.LitGamePieces)
            {
                Stats._blocksCircled++;
                // Flat 100 per piece. For example, 12 pieces give a bonus of 1200.
                scoreBonus += 100;
                // Each piece's target is 4 units toward -z from where it starts.
                piece.RandomizePowerupPosition = new Vector3(piece.Piece.position.x, piece.Piece.position.y, piece.Piece.position.z - 4f);
                piece.RandomizePowerupPositionReached = false;
                piece.StartPosition = new Vector3(piece.Piece.position.x, piece.Piece.position.y, piece.Piece.position.z);
            }

            _score.AddToScore(scoreBonus);

            // time counts down from 0.2. The Lerp factor runs from 1 to 0, moving each piece from
            // StartPosition to its target in about 0.2 s. Once time goes negative, Lerp clamps at
            // the target, so the distance check always ends.
            float time = 0.2f;
            float originalTime = time;
            _soundController.SoundBlockPopOut();

            while(RunGameBoardObjects.LitGamePieces.Count > 0)
            {
                time -= Time.deltaTime;
                foreach(GamePiece piece in RunGameBoardObjects.LitGamePieces)
                {
                    if(Vector3.Distance(piece.Piece.position, piece.RandomizePowerupPosition) > 0.1f)
                    {
                        piece.Piece.position = Vector3.Lerp(piece.RandomizePowerupPosition, piece.StartPosition, time / originalTime);
                    }
                    else
                    {
                        piece.Piece.position = piece.RandomizePowerupPosition;
                        piece.RandomizePowerupPositionReached = true;
                    }
                }

                // Pieces that have arrived drop out. The loop ends when none are left.
                RunGameBoardObjects.LitGamePieces.RemoveAll(delegate(GamePiece g){ return g.RandomizePowerupPositionReached == true; });
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            // Special blocks go before DestroyChain. Mystery and bomb pieces are taken out of the
            // chain and destroyed one by one. Dead blocks are only counted and stay in the chain.
            FindSurroundedMysteryBlocks();
            FindSurroundedBombBlocks();
            FindSurroundedDeadBlocks();

            GameState.CurrentMovementSituation = GameState.MovementSituation.None;
            GameState.ExplosionOccuring = true;
            GameState.ExplosionTimer = 0.1f;
            _runGameBoardUserFunctions.DestroyChain(true, false);
        }
    }

    /// <summary>
    /// Ascending order. Ties keep no defined order.
    /// </summary>
    private int SortGamePiecesByColumnPosition(GamePiece x, GamePiece y)
    {
        if(x.SnappingBox.Column < y.SnappingBox.Column)
        {
            return -1;
        }
        if(x.SnappingBox.Column > y.SnappingBox.Column)
        {
            return 1;
        }
        return 0;
    }

    private int SortGamePiecesByRowPosition(GamePiece x, GamePiece y)
    {
        if(x.SnappingBox.Row < y.SnappingBox.Row)
        {
            return -1;
        }
        if(x.SnappingBox.Row > y.SnappingBox.Row)
        {
            return 1;
        }
        return 0;
    }

    // Collect the mystery blocks that are inside the surround
    private void FindSurroundedMysteryBlocks()
    {
        List<GamePiece> mysteryBlocks = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain && g.TheBlock.TheBlockColor == Block.BlockColor.Mystery; });

        // Each mystery block bumps stats and two achievement counters. It is queued for the HUD
        // with the name "mysteryblock".
        foreach(GamePiece mysteryBlock in mysteryBlocks)
        {
            Stats._mysteryBlocksCollected++;
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach10Mys.Value++;
            GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Mys.Value++;
            mysteryBlock.InChain = false;
            GameState.MysteryBlocksFound = true;

            HUDPowerUp hudPowerUp = new HUDPowerUp();
            hudPowerUp.AtSpot = false;
            hudPowerUp.StartPosition = mysteryBlock.Piece.position;
            hudPowerUp.PowerUpName = "mysteryblock";
            GameState.MysteryBlocksSurrounded.Add(hudPowerUp);

            _soundController.SoundMysteryBlock();
            _runGameBoardUserFunctions.DestroyGamePiece(mysteryBlock);
        }
    }

    // Collect the bomb blocks that are inside the surround
    private void FindSurroundedBombBlocks()
    {
        List<GamePiece> bombBlocks = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain && g.TheBlock.TheBlockColor == Block.BlockColor.Bomb; });

        if(bombBlocks.Count > 0)
        {
            foreach(GamePiece bombBlock in bombBlocks)
            {
                bombBlock.InChain = false;
                Stats._bombsDestroyed++;
                // Bomb achievements are skipped in Puzzle mode. The stat is still counted.
                if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                {
                    GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach10Bomb.Value++;
                    GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Bomb.Value++;
                }
                // Each bomb adds 5000 on its own count-up.
                _score.UpdateBombScore();
                GameState.MysteryBlocksFound = true;

                HUDPowerUp hudPowerUp = new HUDPowerUp();
                hudPowerUp.AtSpot = false;
                hudPowerUp.StartPosition = bombBlock.Piece.position;
                hudPowerUp.PowerUpName = "bombblock";
                GameState.MysteryBlocksSurrounded.Add(hudPowerUp);

                _runGameBoardUserFunctions.DestroyGamePiece(bombBlock);
            }

            // Played once for the whole batch of bombs, unlike mystery blocks, which play one
            // sound each.
            _soundController.SoundMysteryBlock();
            bombBlocks.Clear();
        }
    }

    // Count the dead blocks that are inside the surround
    private void FindSurroundedDeadBlocks()
    {
        List<GamePiece> deadBlocks = RunGameBoardObjects.GamePieces.FindAll(delegate(GamePiece g){ return g.InChain && g.TheBlock.TheBlockColor == Block.BlockColor.Dead; });

        if(deadBlocks.Count > 0)
        {
            for(int i = 0; i < deadBlocks.Count; i++)
            {
                Stats._deadBlocksDestroyed++;
                // Puzzle mode counts dead blocks in stats but not in achievements.
                if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                {
                    GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Dead.Value++;
                    GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach100Dead.Value++;
                }
            }

            deadBlocks.Clear();
        }
    }
}
