using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(RunGameBoard))]

public class BombBlock : MonoBehaviour
{
	//private
	private RunGameBoardUserFunctions	_runGameBoardUserFunctions;
	private Transform                   _gamePieceContainer;
	private SoundController             _soundController;
	private BombTimer                   _bombTimerScript;
		
	public void Start()
	{
		//Create a reference to the BlockFunctions script component
		_runGameBoardUserFunctions		     = transform.GetComponent<RunGameBoardUserFunctions>();
		// Bomb pieces are parented under this child so they sit with the other pieces.
		_gamePieceContainer                  = transform.FindChild("GamePieceContainer");
		_soundController                     = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().GetComponent<SoundController>();
	}
	
	// Replace the current game piece with the bomb game piece
    public void ReplaceWithBombBlock2(GamePiece gp)
    {
		// Destroy current gamepiece object and rigidbody component (no longer needed)
		ObjectPoolManager.DestroyPooled(gp.Piece.gameObject);
		
		// Create gamepiece tile at the same row/col and the same position as the destroyed gamepiece tile
		GameObject newGamepiece = ObjectPoolManager.CreatePooled(RunGameBoardObjects.bombGamePiecePrefab2, gp.Piece.position, Quaternion.identity);
		
		// Set the parent transform of the new gamepiece tile same as the parent transform of the gamepiece tile that was destroyed (keep it clean)
		newGamepiece.transform.parent = _gamePieceContainer;
		
		// Cut and Paste the new tile info into the gamepiece info
		gp.Piece = newGamepiece.transform;
		
		// The name, block and lightning anchor are reset so the GamePiece entry describes the bomb
		// and not the pooled piece it replaced.
		gp.GamePieceName = newGamepiece.transform.name;
		gp.TheBlock = gp.Piece.GetComponent<Block>();
		gp.LightningAnchor = null;
		
		// Begin the ticking down of the turns for this bomb
		StartCoroutine(CheckForBombBlocks2(gp));
    }

    public void ReplaceWithBombBlock3(GamePiece gp)
    {
		// Destroy current gamepiece object and rigidbody component (no longer needed)
		ObjectPoolManager.DestroyPooled(gp.Piece.gameObject);
		
		// Create gamepiece tile at the same row/col and the same position as the destroyed gamepiece tile
		GameObject newGamepiece = ObjectPoolManager.CreatePooled(RunGameBoardObjects.bombGamePiecePrefab3, gp.Piece.position, Quaternion.identity);
		
		// Set the parent transform of the new gamepiece tile same as the parent transform of the gamepiece tile that was destroyed (keep it clean)
		newGamepiece.transform.parent = _gamePieceContainer;
		
		// Cut and Paste the new tile info into the gamepiece info
		gp.Piece = newGamepiece.transform;
		
		gp.GamePieceName = newGamepiece.transform.name;
		gp.TheBlock = gp.Piece.GetComponent<Block>();
		gp.LightningAnchor = null;
		
		// Begin the ticking down of the turns for this bomb
		StartCoroutine(CheckForBombBlocks3(gp));
    }
	
	//Spawn the bomb and start the timer (runs after the replacement function)
	public System.Collections.IEnumerator CheckForBombBlocks(GamePiece gp)
	{
		//firstly wait for a moment
		yield return new WaitForSeconds(.1f);
		   
		//check the bomb block
		if(gp.TheBlock.TheBlockShape == Block.BlockShape.Bomb){

			//get script
			_bombTimerScript = gp.Piece.GetComponentInChildren<BombTimer>();
			
			//set a ref of me
            _bombTimerScript.BombBlockLocationSet(gp);	
			
			//play sound
			_soundController.SoundBombIgnite();
			
			//send off a countdown
			_bombTimerScript.StartCoroutine("BombBlockTimer1");
		}
	}
	
	//Spawn the bomb and start the timer (runs after the replacement function)
	private System.Collections.IEnumerator CheckForBombBlocks2(GamePiece gp)
	{
		//firstly wait for a moment
		yield return new WaitForSeconds(0.1f);
		   
		//get script
		_bombTimerScript = gp.Piece.GetComponentInChildren<BombTimer>();
		
		//set a ref of me
        _bombTimerScript.BombBlockLocationSet(gp);	
		
		//play sound
		_soundController.SoundBombSwitch1();
		
		//send off a countdown
		_bombTimerScript.StartCoroutine("BombBlockTimer2");
	}

	//Spawn the bomb and start the timer (runs after the replacement function)
	private System.Collections.IEnumerator CheckForBombBlocks3(GamePiece gp)
	{
		//firstly wait for a moment
		yield return new WaitForSeconds(0.1f);
		   
		//get script
		_bombTimerScript = gp.Piece.GetComponentInChildren<BombTimer>();
		
		//set a ref of me
        _bombTimerScript.BombBlockLocationSet(gp);	
		
		//play sound
		_soundController.SoundBombSwitch2();
		
		//send off a countdown
		_bombTimerScript.StartCoroutine("BombBlockTimer3");
	}
	
	
	// bomb has exploded, run destroys/replcaements
    public void Run_BombBlock_Explode(GamePiece gamePiece)
    {
        StartCoroutine(Run_BombBlock_Explode_I(gamePiece));
    }

    /// <summary>
    /// Waits until some movement situation has been set, then destroys the 3x3 area around the bomb
    /// unless the puzzle is resetting.
    /// </summary>
    private System.Collections.IEnumerator Run_BombBlock_Explode_I(GamePiece gamePiece)
    {
        // While the situation is None the board is idle, so the blast holds off until a move or
        // reset has been started.
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None)
            yield return null;

        // only destroy if puzzle is not resetting (on a 3/3 or 2/2 get it has already destroyed everything
        if (GameState.CurrentMovementSituation != GameState.MovementSituation.PuzzleModeReset)
        {
            // Clearing the situation here means a reset that arrives later is seen by the check in
            // the second stage.
            GameState.CurrentMovementSituation = GameState.MovementSituation.None;
            // this will cause an explosion in puzzle mode but on with no chain pushes to second ring and no pushes
            _runGameBoardUserFunctions.DestroyChain(false, true, true);
            
			//do not re-call explode function
			RunGameBoardObjects.BombBlock_Explode = false;
			
			//find the gp that we've replaced with dead blocks
			// this returns a list of gps from runGameBoardObjects' list gamepieces. We're looking for any gamepiece from:
			//	one row above the bomb row to one row below the bomb row, and
			// one column left of the bomb column to one column right of the bomb column.
			List<GamePiece> bombGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.SnappingBox.Row >= gamePiece.SnappingBox.Row - 1
				&& g.SnappingBox.Row <= gamePiece.SnappingBox.Row + 1
				&& g.SnappingBox.Column <= gamePiece.SnappingBox.Column + 1
				&& g.SnappingBox.Column >= gamePiece.SnappingBox.Column - 1); //to make a 3x3 grid around the bomb's center gamepiece

            // Every piece found in the 3x3 area, the bomb included, becomes a dead piece; at an
            // edge or corner fewer pieces fall inside the bounds.
            foreach (GamePiece g in bombGamePieces)
            {
                _runGameBoardUserFunctions.ReplaceWithDeadBlock(g, true);
            }

            // The push-apart stage runs separately so it can wait out any explosion that is
            // already playing.
            StartCoroutine(Run_BombBlock_Explode_II(gamePiece));
        }
    }

    /// <summary>
    /// Plays the blast sound, waits for any running explosion to end, then frees every piece and
    /// applies the explosion force at the bomb.
    /// </summary>
    private System.Collections.IEnumerator Run_BombBlock_Explode_II(GamePiece gamePiece)
    {
		// play sound
		_soundController.SoundBombExplode();
		// The sound always plays, even if the reset check below then skips the push.
		yield return new WaitForSeconds(.1f);

        // wait for any existing explosion to finish
        while (GameState.ExplosionOccuring)
            yield return new WaitForSeconds(.1f);

        // only cause the explosion if the player did not reset the puzzle
        if (GameState.CurrentMovementSituation != GameState.MovementSituation.PuzzleModeReset)
        {
			// Unssnap all game pieces
			foreach (GamePiece g in RunGameBoardObjects.GamePieces)
			{
			    // Pieces must be non-kinematic or the explosion force would not move them.
			    g.Piece.rigidbody.isKinematic = false;
			}
			
			// These flags and the 0.3 second timer mark a bomb explosion as in progress for the
			// rest of the game loop.
			GameState.CurrentMovementSituation = GameState.MovementSituation.None;
	        GameState.BombBlockExplosionOccuring = true; 
	        GameState.ExplosionTimer = 0.3f;
	
	        // The explosion object is created at the bomb's position, so the force pushes outward
	        // from the bomb's cell.
	        GameObject explosion = ObjectPoolManager.CreatePooled(RunGameBoardObjects.bombBlockExplosionPrefab, gamePiece.Piece.position, Quaternion.identity);
	        // explode already does an AddForce, there is no need to sets it's velocity and create a new AddForce
	        explosion.GetComponent<ForceApplication>().Explode();
		}
    }
}
