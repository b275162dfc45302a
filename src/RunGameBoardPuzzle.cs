/*
 * Runs the puzzle mode of the game board. MakeBoard builds the level from a named PuzzleSetup
 * scene object, placing one pooled piece, an empty marker or nothing in each snapping box. Update
 * sends taps and selection to RunGameBoardUserFunctions. FixedUpdate applies gravity, counts down
 * explosions and checks for the end of the puzzle. At the end, a coroutine shows the win or loss,
 * records a completed puzzle, releases metal blocks and hands off to EndOfGameBehaviours. Board
 * state is shared through static GameState and RunGameBoardObjects members, and the static Load*
 * values must be set before MakeBoard because they form the puzzle's object name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Run game board puzzle.
/// </summary>
public class RunGameBoardPuzzle : MonoBehaviour
{
	/// <summary>
	/// Counter for piece names ("gp1", "gp2", …); it goes up once per created piece and MakeBoard
	/// does not reset it.
	/// </summary>
	private int _gamePieceNumber = 1;
	private bool _blocksFall = true;
	private bool _blocksCanBeReassigned = false;
	private RunGameBoardFunctions _runGameBoardFunctions;
	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private PuzzleSetup _puzzleSetup;
	private BombBlock _bombBlock;
	private GameObject _gamePieceToCreate;
	public GameObject gamePiecePrefabPuzzle;
	public GameObject metalGamePiecePrefab;
	public DisplayAccomplishmentText displayText;
	public GameSummaryLoad gameSummaryLoad;
	// The puzzle list: one Hashtable per puzzle with "name", "moves" and "pname".
	public List<object> puzzle = new List<object>();
	
	//these aer the real game pieces (not metal blocks)
	private List<GamePiece> _realGamePieces;
	private PuzzleMoves _puzzleMoves;
	private bool _gameOver = false;
	
	/// <summary>
	/// With these defaults MakeBoard looks for the puzzle object named "30_3_1004".
	/// </summary>
	private static string _loadPuzzlePack = "30";
	private static int _loadPuzzleNumberOfMoves = 3;
	private static int _loadPuzzlePuzzleNumber = 1004;
	private static int _numberOfTurns = 1;
	/// <summary>
	/// Static, so it is shared by every instance; MakeBoard clears it and the end-of-game coroutine
	/// returns its objects to the pool.
	/// </summary>
	private static List<GamePiece> _metalBlocks = new List<GamePiece>();
	
	public static string LoadPuzzlePack
	{
		get { return _loadPuzzlePack; }
		set { _loadPuzzlePack = value; }
	}
	public static int LoadPuzzleNumberOfMoves
	{
		get { return _loadPuzzleNumberOfMoves; }
		set { _loadPuzzleNumberOfMoves = value; }
	}
	public static int LoadPuzzlePuzzleNumber
	{
		get { return _loadPuzzlePuzzleNumber; }
		set { _loadPuzzlePuzzleNumber = value; }
	}
	public static int NumberOfTurns
	{
		get { return _numberOfTurns; }
		set { _numberOfTurns = value; }
	}
	
	public bool BlocksFall
	{
		get { return _blocksFall; }
		set { _blocksFall = value; }
	}
	public bool BlocksCanBeReassigned
	{
		get { return _blocksCanBeReassigned; }
		set { _blocksCanBeReassigned = value; }
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start ()
	{
		_runGameBoardFunctions = transform.GetComponent<RunGameBoardFunctions>();
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_bombBlock = transform.GetComponent<BombBlock>();
		// These lookups need the tagged camera and the named scene paths to exist when Start runs;
		// GameObject.Find returning null would make the GetComponent call throw.
		displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();
		gameSummaryLoad = GameObject.Find("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)").GetComponent<GameSummaryLoad>();
		_puzzleMoves = GameObject.Find("HUD/PuzzleMoves").GetComponent<PuzzleMoves>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update ()
	{
		// Input is handled only while pieces are settling under gravity (Down), not during
		// explosions or the PreGame state.
		if(GameState.CurrentGameMode == GameState.GameMode.Puzzle && !_gameOver && GameState.CurrentMovementSituation == GameState.MovementSituation.Down)
		{
			if(GameState.CurrentPlayState == GameState.PlayState.Waiting)
			{
				if (Input.GetMouseButtonDown(0))
				{
					// While waiting, a left-button press or tap starts a chain; otherwise the
					// current selection mode decides between draw and tap handling.
					_runGameBoardUserFunctions.StartChain();
				}
			}		//start playing again if screen is tapped
			else
			{
				if(GameState.ModeForSelection == GameState.SelectionAbility.Draw)
					_runGameBoardUserFunctions.PlayerSelectionDrawMode();
				else
					_runGameBoardUserFunctions.PlayerSelectionTapMode();
				
				_runGameBoardUserFunctions.CheckLightningColor();
			}
		}
	}
	/// <summary>
	/// Fixes the update.
	/// </summary>
	public void FixedUpdate()
	{
		if(GameState.CurrentGameMode == GameState.GameMode.Puzzle)
		{
			switch(GameState.CurrentMovementSituation)
			{
			case GameState.MovementSituation.Down:	//gravity
				if(GameState.CurrentPlayState == GameState.PlayState.Waiting && !_gameOver)
				{
					// A "real" piece has a lightning anchor or a None or Bomb shape; metal blocks
					// are never in GamePieces, so they never keep the puzzle alive.
					_realGamePieces = RunGameBoardObjects.GamePieces.FindAll( delegate(GamePiece g) { return (
					                                                                           g.LightningAnchor != null 
					                                                                           || g.TheBlock.TheBlockShape == Block.BlockShape.None
					                                                                           || g.TheBlock.TheBlockShape == Block.BlockShape.Bomb); } );
					// The empty check comes first, so clearing the last piece with the last move
					// counts as a win, because PuzzleEOG also decides by this count.
					if(_realGamePieces.Count <= 0)
					{
						EndPuzzleGame();
					}
					else if (NumberOfTurns <= 0)	//need this in case the player had no possible moves (shouldn't happen, but still should check)
					{
						EndPuzzleGame();
					}
				}
				// Snapping and movement carry on after _gameOver is set, so pieces still settle
				// while the end text shows.
				if(GameState.CurrentGameMode == GameState.GameMode.Puzzle && BlocksFall)
				{
						_runGameBoardFunctions.AssignGamePieceToSnappingBox();
						_runGameBoardFunctions.MoveGamePieces();
				}
				RunGameBoardObjects.Timer -= Time.fixedDeltaTime;
				break;
			case GameState.MovementSituation.None:
				if(GameState.ExplosionOccuring)
				{
					// When the explosion timer runs out, play returns to gravity and every piece
					// is made kinematic again so physics no longer pushes it.
					GameState.ExplosionTimer -= Time.fixedDeltaTime;
					if(GameState.ExplosionTimer <= 0)
					{
						GameState.ExplosionOccuring = false;
						GameState.CurrentMovementSituation = GameState.MovementSituation.Down;
						foreach (GamePiece gp in RunGameBoardObjects.GamePieces)
						{
							gp.Piece.rigidbody.isKinematic = true;
						}
						// Only non-bomb explosions trigger box reassignment, and only when the
						// puzzle allows it; the bomb flag is then reset for the next explosion.
						if (!GameState.BombBlockExplosionOccuring && BlocksCanBeReassigned)	//need to find new box for block
							_runGameBoardFunctions.PostExplosionSnappingBoxAssignment();
						
						GameState.BombBlockExplosionOccuring = false;
					}
				}
				break;
			case GameState.MovementSituation.PreGame:
				// PreGame only moves pieces, with no snapping or end checks; PuzzleEOG switches to
				// this state after the result is shown.
				_runGameBoardFunctions.MoveGamePieces();
				break;
			}
		}
	}
	
	/// <summary>
	/// Makes the board.
	/// </summary>
	public void MakeBoard()
	{
		if(GameState.CurrentGameMode == GameState.GameMode.Puzzle)
		{
			//initial values
			_gameOver = false;
			// The old pieces are gone, so stale entries would point at destroyed objects.
			RunGameBoardObjects.GamePieces.Clear();	//need to clear out these lists (since we destroyed the old pieces)
			RunGameBoardObjects.EmptyBoxColliders.Clear();
			RunGameBoardPuzzle._metalBlocks.Clear();
			
			//find the puzzle setup object and get the rows in it
			string puzzleName = LoadPuzzlePack + "_" + LoadPuzzleNumberOfMoves + "_" + LoadPuzzlePuzzleNumber;
			// Example: pack "30", 3 moves, puzzle 1004 gives "Game Board Holder/Puzzle/30_3_1004".
			_puzzleSetup = GameObject.Find("Game Board Holder/Puzzle/" + puzzleName).GetComponent<PuzzleSetup>();
			List<Row> rows = _puzzleSetup.puzzleRows;
			Transform objType = null;
			
			foreach (SnappingBoxCollider snap in RunGameBoardObjects.SnappingBoxColliders)	//snap contains the row and col
			{
				snap.HoldingGamePiece = false;
				// Rows are listed top-down, but snap.Row counts from the bottom: with 8 rows,
				// snap.Row 1 reads rows[7] and snap.Row 8 reads rows[0]. Rows above the setup get
				// no piece.
				if( (rows.Count - snap.Row) >= 0)	//need to find the correct row in the puzzle setup object
				{
					// Columns 1–5 map to C1–C5; any other column gets no piece.
					switch (snap.Column)
					{
					case 1:
						objType = rows[rows.Count - snap.Row].C1;
						break;
					case 2:
						objType = rows[rows.Count - snap.Row].C2;
						break;
					case 3:
						objType = rows[rows.Count - snap.Row].C3;
						break;
					case 4:
						objType = rows[rows.Count - snap.Row].C4;
						break;
					case 5:
						objType = rows[rows.Count - snap.Row].C5;
						break;
					default:
						objType = null;
						break;
					}
				}
				else
				{
					objType = null;
				}
				
				// A "PuzzleNoBlock" cell stays empty but is listed; any other transform creates a
				// piece; a null cell, row or column is marked as holding.
				if(objType != null)
				{
					if(string.Compare(objType.name, "PuzzleNoBlock") == 0)
					{
						//leave this location empty but add this box collider to the empty list
						RunGameBoardObjects.EmptyBoxColliders.Add(snap);
					}
					else
					{
						//create a block
						InstantiateGamePiecePuzzle(snap, snap.SnappingBox.position, objType);
					}
				}
				else
				{
					snap.HoldingGamePiece = true;	//this is so the boxes can be reassigned after explosions!!!
				}
			}
			
			// These puzzle settings drive FixedUpdate's gravity, box reassignment and turn checks.
			BlocksCanBeReassigned = _puzzleSetup.blocksCanBeReassigned;
			BlocksFall = _puzzleSetup.blocksFall;
			NumberOfTurns = _puzzleSetup.numberOfMoves;
			PurchaseItems pItems = GameObject.Find("Game State Object").GetComponent<PurchaseItems>();
			foreach (Transform t in _puzzleSetup.puzzleConsumableItems)
			{
				// The array pairs names: index 0 is the consumable name and index 1 is the prefab
				// name matched against the setup's transforms.
				for (int i=0;i<pItems.AllConsumablesWithPrefabNames.GetLength(0);i++)
				{
					if(string.Compare(pItems.AllConsumablesWithPrefabNames[i,1], t.name) == 0)
					{
						// The delegate reads the loop variable i; Find runs at once, so it sees
						// the current match.
						DataContracts.Consumable c = PurchaseItems.ConsumableItems.Find( delegate(DataContracts.Consumable p) { return (p.Name == pItems.AllConsumablesWithPrefabNames[i, 0] ); } );
						GameState.SelectedConsumableItems.Add(c);
						// Length counts every element and so is at least GetLength(0); the loop
						// ends after the first match.
						i = pItems.AllConsumablesWithPrefabNames.Length;
					}
				}
			}
			// Switching to Down turns on gravity, the end checks and input handling.
			GameState.CurrentMovementSituation = GameState.MovementSituation.Down;
			
			//clear these
			RunGameBoardObjects.TotalSecondsElapsed = 0;
			RunGameBoardObjects.BlocksDestroyed = 0;
			displayText.ShowPuzzleMoves();
			// The move display starts from the puzzle's allowed moves, with none used yet.
			_puzzleMoves.startMoves = NumberOfTurns;
			_puzzleMoves._currentMoves = 0;
		}
	}
	
	public void ClearMetalBlocks()
	{
		// Returns the metal objects to the pool but leaves the list itself for MakeBoard to clear.
		foreach (GamePiece gp in RunGameBoardPuzzle._metalBlocks)
		{
			ObjectPoolManager.DestroyPooled(gp.Piece.gameObject);
		}
	}
	/// <summary>
	/// Instantiate game piece.
	/// </summary>
	private void InstantiateGamePiecePuzzle(SnappingBoxCollider s, Vector3 spawnPosition, Transform blockType)		//gets called in MakeBoard()
	{
		// The cell transform's name picks the prefab; any name other than the three special ones
		// makes a coloured puzzle piece.
		if(string.Compare(blockType.name,"bombBlock1") == 0)	
			_gamePieceToCreate = RunGameBoardObjects.bombGamePiecePrefab1;
		else if(string.Compare(blockType.name, "deadBlock") == 0)
			_gamePieceToCreate = RunGameBoardObjects.deadGamePiecePrefab;
		else if(string.Compare(blockType.name, "MetalBlock") == 0)
			_gamePieceToCreate = this.metalGamePiecePrefab;
		else
			_gamePieceToCreate = gamePiecePrefabPuzzle;
		
		GameObject gotAPiece = ObjectPoolManager.CreatePooled(_gamePieceToCreate, spawnPosition, Quaternion.identity);
		gotAPiece.name = "gp" + _gamePieceNumber;	//create the game object name
		
		// Bomb and dead pieces keep their prefab look; other pieces, including metal, get the cell
		// transform as their first block prefab and rebuild from it.
		if(string.Compare(blockType.name, "bombBlock1") != 0 
		   && string.Compare(blockType.name, "deadBlock") != 0)		//don't set a colour to the bomb block
		{
			gotAPiece.GetComponent<Block>().BlockPrefabs[0] = blockType;	//the prefab is a child object inside Block
			gotAPiece.GetComponent<Block>().CreateNewBlock();
		}
		
		_gamePieceNumber++;
		
		gotAPiece.transform.parent = RunGameBoardObjects.GamePieceContainer;
		
		// Metal blocks go only into _metalBlocks and get no lightning anchor, so the end check
		// never counts them.
		if(string.Compare(blockType.name, "MetalBlock") != 0)
		{
			GamePiece gp = new GamePiece();
			gp.AssignedToSnappingBox = true;
			gp.GamePieceName = gotAPiece.name;
			gp.Piece = gotAPiece.transform;
			gp.SnappingBox = s;
			gp.SnappingBoxName = s.Name;
			s.HoldingGamePiece = true;
			gp.LightningAnchor = gp.Piece.FindChild("Lightning Anchor");
			gp.InChain = false;
			gp.InSurround = false;
			gp.TheBlock = gp.Piece.GetComponent<Block>();
			gp.PlayNewBlockSound = false;
			RunGameBoardObjects.GamePieces.Add(gp);
			
			// Bomb pieces start their bomb-checking coroutine as soon as they are registered.
			if(string.Compare(blockType.name,"bombBlock1") == 0)	//run the bomb block code
				StartCoroutine(_bombBlock.CheckForBombBlocks(gp));
		}
		else
		{
			GamePiece gp = new GamePiece();
			gp.AssignedToSnappingBox = true;
			gp.GamePieceName = gotAPiece.name;
			gp.Piece = gotAPiece.transform;
			gp.SnappingBox = s;
			gp.SnappingBoxName = s.Name;
			s.HoldingGamePiece = true;
			gp.InChain = false;
			gp.InSurround = false;
			gp.TheBlock = gp.Piece.GetComponent<Block>();
			gp.PlayNewBlockSound = false;
			RunGameBoardPuzzle._metalBlocks.Add(gp);
		}
	}
	/// <summary>
	/// Ends the game.
	/// </summary>
	private void EndPuzzleGame()
	{
		// Setting the flag before the coroutine starts stops FixedUpdate and Update from ending
		// the puzzle a second time on later steps.
		_gameOver = true;
		StartCoroutine(PuzzleEOG());
	}
	/// <summary>
	/// Ends the game.
	/// </summary>
	private IEnumerator PuzzleEOG()
	{
		// The count comes from the filter FixedUpdate ran just before; pieces left over mean the
		// moves ran out, which is a loss.
		if(_realGamePieces.Count == 0)
		{
			displayText.ShowPuzzleWinText();
			gameSummaryLoad.SetPuzzleWin(true);
			PopulatePuzzle.UpdateCompletedPuzzle(RunGameBoardPuzzle.LoadPuzzlePack + "_" 
                                                 + RunGameBoardPuzzle.LoadPuzzleNumberOfMoves + "_"
                                                 + RunGameBoardPuzzle.LoadPuzzlePuzzleNumber );
		}
		else
		{
			displayText.ShowPuzzleLossText();
			gameSummaryLoad.SetPuzzleWin(false);
		}
		GameState.CurrentMovementSituation = GameState.MovementSituation.PreGame;//set to not game over so blocks move for certain (faster)
		// Waits one second before releasing the metal blocks and handing over to the end-of-game
		// screen.
		yield return new WaitForSeconds (1.0f);
		
		foreach (GamePiece gp in RunGameBoardPuzzle._metalBlocks)
		{
			ObjectPoolManager.DestroyPooled(gp.Piece.gameObject);
		}
		
		transform.GetComponent<EndOfGameBehaviours>().EndGamePuzzle();
	}
}
/// <summary>
/// One puzzle row of five cells; each cell's transform name selects what MakeBoard places there,
/// and a null cell places nothing.
/// </summary>
[System.Serializable]
public class Row
{
	public Transform C1;
	public Transform C2;
	public Transform C3;
	public Transform C4;
	public Transform C5;
}
