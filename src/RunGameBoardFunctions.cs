/*
 * Builds a grid of snapping boxes at startup and drives the pieces that fall into it. Start finds
 * scene objects, sizes the board and fills RunGameBoardObjects.SnappingBoxColliders; the board is
 * taller, with one more row, when the adfree item is unlocked. AddGamePiece picks a spawn box on
 * the entry edge for the current orientation and hands it to InstantiateGamePiece, which chooses a
 * prefab by weighted chance and registers a GamePiece. Each call to AssignGamePieceToSnappingBox
 * steps pieces one box onward through EmptyBoxColliders, and MoveGamePieces eases their transforms
 * toward their boxes. PostExplosionSnappingBoxAssignment rebuilds every assignment by nearest
 * distance, and all board state is shared through RunGameBoardObjects statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

public class RunGameBoardFunctions : MonoBehaviour {

    /// <summary>
    /// Suffix for pooled piece names; it starts at 1 and grows by one for each created piece,
    /// giving gp1, gp2 and so on.
    /// </summary>
    int _gamePieceNumber = 1;
    Transform _transform;
    Transform _snappingBoxContainer;
    Camera _camera;
    SoundController _soundController;
    BombBlock _bombBlock;

    int _levelBombMultiplier;
    int _levelDeadMultiplier;
    int _levelMysMultiplier;

    /// <summary>
    /// Width and height of one box, set in CreateSnappingBoxes; z comes from this object's own
    /// scale.
    /// </summary>
    Vector3 _boxColliderSize;

    /// <summary>
    /// Scratch box shared by AddGamePiece and AssignGamePieceToSnappingBox; it holds whatever box
    /// either method found last.
    /// </summary>
    SnappingBoxCollider _emptySnappingBoxCollider;

    RaycastHit _hit = new RaycastHit();
    Ray _ray = new Ray();
    /// <summary>
    /// Set by GamePieceSelection and read right after by InstantiateGamePiece, including the bomb
    /// check at its end.
    /// </summary>
    GameObject _gamePieceToCreate;

    TutorialPopup _tutorialPopup;
    /// <summary>
    /// World size of the area the boxes are laid over; 20 wide by 32 tall gives 4 by 4 boxes with
    /// the default 5 columns and 8 rows. RemoveAds can make it 36 tall.
    /// </summary>
    private Vector3 _boardSize = new Vector3(20, 32, 2);
	
    public void Start()
    {
        _transform = transform;

        // The container is kept in a static, so it is looked up only when no earlier Start has set
        // it.
        if (RunGameBoardObjects.GamePieceContainer == null)
        {
            RunGameBoardObjects.GamePieceContainer = GameObject.Find("GamePieceContainer").transform;
        }

        if(_snappingBoxContainer == null)
        {
            _snappingBoxContainer = GameObject.Find("SnappingBoxContainer").transform;
        }

        _camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

        _soundController = _camera.GetComponent<SoundController>();

        _bombBlock = _transform.GetComponent<BombBlock>();

        _tutorialPopup = GameObject.Find("Achievements").GetComponent<TutorialPopup>();
        
        RunGameBoardObjects.Level = 1;
        RunGameBoardObjects.CreateMysteryBox = false;
       
        // Boxes must exist before any piece is spawned, since AddGamePiece searches
        // SnappingBoxColliders.
        CreateSnappingBoxes();
        StartCoroutine("GameTitleSound");

    }//end function Start

    /// <summary>
    /// Spawns one piece if some box in EmptyBoxColliders is not holding one. That first free box
    /// only chooses the column (portrait) or row (landscape). The piece is created 10 units beyond
    /// the edge box of that line, on the side pieces enter from, and it waits there to claim that
    /// edge box.
    /// </summary>
    public void AddGamePiece()
    {
        _emptySnappingBoxCollider = RunGameBoardObjects.EmptyBoxColliders.Find(b => (!b.HoldingGamePiece ));

        if (_emptySnappingBoxCollider != null)
        {
            Vector3 spawnSpot = Vector3.zero;
            SnappingBoxCollider spawnBox = new SnappingBoxCollider();

            switch (GameState.CurrentGameOrientation)
            {
                // Rows grow upward in y, so in portrait the top row is NumberOfRows; pieces arrive
                // from above and travel toward row 1.
                case GameState.GameOrientation.Portrait:

                    spawnBox = RunGameBoardObjects.SnappingBoxColliders.Find(s => s.Column == _emptySnappingBoxCollider.Column &&
                        s.Row == RunGameBoardObjects.NumberOfRows);

                    spawnSpot = spawnBox.SnappingBox.position;
                    spawnSpot.y += 10;

                    break;
                // Upside down, pieces enter below row 1 and travel toward higher rows.
                case GameState.GameOrientation.PortraitUpsideDown:

                    spawnBox = RunGameBoardObjects.SnappingBoxColliders.Find(s => s.Column == _emptySnappingBoxCollider.Column &&
                        s.Row == 1);

                    spawnSpot = spawnBox.SnappingBox.position;
                    spawnSpot.y -= 10;

                    break;
                // LandscapeRight enters left of column 1 and travels toward higher columns, as
                // AssignGamePieceToSnappingBox expects.
                case GameState.GameOrientation.LandscapeRight:

                    spawnBox = RunGameBoardObjects.SnappingBoxColliders.Find(s => s.Column == 1 &&
                        s.Row == _emptySnappingBoxCollider.Row);

                    spawnSpot = spawnBox.SnappingBox.position;
                    spawnSpot.x -= 10;

                    break;
                // LandscapeLeft enters right of the last column and travels toward column 1.
                case GameState.GameOrientation.LandscapeLeft:

                    spawnBox = RunGameBoardObjects.SnappingBoxColliders.Find(s => s.Column == RunGameBoardObjects.NumberOfColumns &&
                        s.Row == _emptySnappingBoxCollider.Row);

                    spawnSpot = spawnBox.SnappingBox.position;
                    spawnSpot.x += 10;

                    break;
            }

            // Passing true makes the piece wait for the edge box instead of claiming it now.
            InstantiateGamePiece(spawnBox, spawnSpot, true, true);
        }
    }

    /// <summary>
    /// Creates a pooled piece at spawnPosition and appends its GamePiece record to GamePieces. With
    /// waitForSnappingBox, the record is named Wait, s is left unclaimed and the spawn countdown is
    /// reset; AssignGamePieceToSnappingBox claims s later, once no piece holds it. Otherwise s is
    /// marked as holding the piece at once.
    /// </summary>
    public void InstantiateGamePiece(SnappingBoxCollider s, Vector3 spawnPosition, bool waitForSnappingBox, bool playNewBlockSound )
    {
       
        // Must run first: it sets _gamePieceToCreate, which the pool call and the bomb check below
        // both read.
        GamePieceSelection();

        GameObject newPiece = ObjectPoolManager.CreatePooled(_gamePieceToCreate, spawnPosition, Quaternion.identity);
        newPiece.name = "gp" + _gamePieceNumber;
        _gamePieceNumber += 1;
        
        newPiece.transform.parent = RunGameBoardObjects.GamePieceContainer;

        GamePiece gp = new GamePiece();
        gp.AssignedToSnappingBox = true;
        gp.GamePieceName = newPiece.name;
        gp.Piece = newPiece.transform;
        gp.SnappingBox = s;
        
        
        if (waitForSnappingBox == true)
        {
            gp.SnappingBoxName = "Wait";
            // Restarts the countdown to the next spawn from the current spawn interval.
            RunGameBoardObjects.TimeTillNextSpawn = RunGameBoardObjects.TimeBetweenGamePieceSpawns;
        }
        else
        {
            gp.SnappingBoxName = s.Name;
            s.HoldingGamePiece = true;
        }
        
        gp.LightningAnchor = gp.Piece.FindChild("Lightning Anchor");
        gp.InChain = false;
        gp.InSurround = false;
        gp.TheBlock = gp.Piece.GetComponent<Block>();
        gp.PlayNewBlockSound = false;


        RunGameBoardObjects.GamePieces.Add(gp);

        if(playNewBlockSound == true)
        {
            gp.PlayNewBlockSound = true;
        }
        
        // Compares against the prefab reference, so only pieces made from the first bomb prefab
        // start the bomb check.
        if(_gamePieceToCreate == RunGameBoardObjects.bombGamePiecePrefab1)
        {
            StartCoroutine(_bombBlock.CheckForBombBlocks(gp));
        }
        
    }
    
    /// <summary>
    /// Moves each placed piece at most one box per call, into the adjacent box in the direction of
    /// travel, if that box is in EmptyBoxColliders; the old box is released into that list. Pieces
    /// are handled in GamePieces order, so a box released earlier in the same call can be taken by
    /// a later piece. A waiting piece claims its edge box once no piece holds it, for example after
    /// the piece below has moved on.
    /// </summary>
    public void AssignGamePieceToSnappingBox()
    {
        foreach(GamePiece gamePiece in RunGameBoardObjects.GamePieces)
		{
            GamePiece tempgamePiece = gamePiece;
			
			switch (GameState.CurrentGameOrientation)
			{
                case GameState.GameOrientation.Portrait:
					// Portrait travel is toward row 1, so the target is one row lower: a piece in
					// row 5, column 2 looks for row 4, column 2.
					_emptySnappingBoxCollider = RunGameBoardObjects.EmptyBoxColliders.Find(s => s.Row == tempgamePiece.SnappingBox.Row - 1 && s.Column == tempgamePiece.SnappingBox.Column);
					break;
                case GameState.GameOrientation.PortraitUpsideDown:
					// Upside down, the target is one row higher.
					_emptySnappingBoxCollider = RunGameBoardObjects.EmptyBoxColliders.Find(s => s.Row == tempgamePiece.SnappingBox.Row + 1 && s.Column == tempgamePiece.SnappingBox.Column);
					break;
                case GameState.GameOrientation.LandscapeLeft:
					// LandscapeLeft travel is toward column 1, so the target is one column lower.
					_emptySnappingBoxCollider = RunGameBoardObjects.EmptyBoxColliders.Find(s => s.Row == tempgamePiece.SnappingBox.Row && s.Column == tempgamePiece.SnappingBox.Column - 1);
					break;
                case GameState.GameOrientation.LandscapeRight:
					// LandscapeRight travel is toward higher columns.
					_emptySnappingBoxCollider = RunGameBoardObjects.EmptyBoxColliders.Find(s => s.Row == tempgamePiece.SnappingBox.Row && s.Column == tempgamePiece.SnappingBox.Column + 1);
					break;
			}
			
            // The Wait check keeps a piece still queued outside the board from moving before it
            // has claimed its first box.
            if (_emptySnappingBoxCollider != null && tempgamePiece.SnappingBoxName != "Wait")
            {
                tempgamePiece.SnappingBox.HoldingGamePiece = false;
                RunGameBoardObjects.EmptyBoxColliders.Add(tempgamePiece.SnappingBox);

                tempgamePiece.SnappingBoxName = _emptySnappingBoxCollider.Name;
                tempgamePiece.SnappingBox = _emptySnappingBoxCollider;
                tempgamePiece.SnappingBox.HoldingGamePiece = true;

                RunGameBoardObjects.EmptyBoxColliders.Remove(_emptySnappingBoxCollider);
            }
            else if (tempgamePiece.SnappingBoxName == "Wait" && tempgamePiece.SnappingBox.HoldingGamePiece == false)
            {
                tempgamePiece.SnappingBoxName = tempgamePiece.SnappingBox.Name;                    
                tempgamePiece.SnappingBox.HoldingGamePiece = true;

                RunGameBoardObjects.EmptyBoxColliders.Remove(tempgamePiece.SnappingBox);
            }
        }
    }

    /// <summary>
    /// Meant to run every frame. It eases each placed piece toward its box and turns every piece
    /// back toward the default rotation. Waiting pieces keep their spawn position until they claim
    /// a box.
    /// </summary>
    public void MoveGamePieces()
    {
        foreach(GamePiece gamePiece in RunGameBoardObjects.GamePieces)
		{
			// Unity compares Vector3 values approximately, so a piece already sitting on its box
			// is skipped.
			if(gamePiece.Piece.position != gamePiece.SnappingBox.Position && gamePiece.SnappingBoxName != "Wait")
			{
                if (Vector3.Distance(gamePiece.Piece.position, gamePiece.SnappingBox.Position) > .025)
                {
                    // Covers deltaTime * 4 of the remaining distance each frame, about 6.7% at 60
                    // frames per second, so the approach slows as the piece nears the box.
                    gamePiece.Piece.position = Vector3.Lerp(gamePiece.Piece.position, gamePiece.SnappingBox.Position, Time.deltaTime * 4);
                }
                else
                {
                    // Within 0.025 units the piece is placed exactly, which ends the easing.
                    gamePiece.Piece.position = gamePiece.SnappingBox.Position;
                }

                // The sound fires on the first frame a flagged piece is moved; clearing the flag
                // keeps it from repeating.
                if (Vector3.Distance(gamePiece.Piece.position, gamePiece.SnappingBox.Position) >= 0 && gamePiece.PlayNewBlockSound == true)
                {
                    _soundController.SoundNewBlock();
                    gamePiece.PlayNewBlockSound = false;
                }
			}

            // Quaternion inequality in Unity is also approximate, so a piece already at rest is
            // left alone.
            if (gamePiece.Piece.rotation != RunGameBoardObjects.DefaultBlockRotation)
            {
                // Each frame the piece turns a fixed 0.10 of the way back to the default rotation.
                gamePiece.Piece.rotation = Quaternion.Slerp(gamePiece.Piece.rotation, RunGameBoardObjects.DefaultBlockRotation, RunGameBoardObjects.BlockMovementSpeed);
            }
        }
    }//end function MoveGamePieces

    /// <summary>
    /// Rebuilds every assignment from scratch for use after pieces have been removed. All boxes are
    /// first marked empty, then each piece, in GamePieces order, takes the nearest box still free.
    /// The match is greedy: an earlier piece wins a box that is equally near to a later one. Each
    /// piece is measured against every remaining box, so the cost grows with pieces times boxes.
    /// </summary>
    public void PostExplosionSnappingBoxAssignment()
    {
        RunGameBoardObjects.EmptyBoxColliders.Clear();

        foreach (SnappingBoxCollider sbCollider in RunGameBoardObjects.SnappingBoxColliders)
        {
            sbCollider.HoldingGamePiece = false;
            RunGameBoardObjects.EmptyBoxColliders.Add(sbCollider);
        }

        List<GamePieceSnappingBoxRealignment> tempRealignments = new List<GamePieceSnappingBoxRealignment>();

        foreach (GamePiece gp in RunGameBoardObjects.GamePieces)
        {
            tempRealignments.Clear();

            foreach (SnappingBoxCollider sbCollider in RunGameBoardObjects.EmptyBoxColliders)
            {
                GamePieceSnappingBoxRealignment r = new GamePieceSnappingBoxRealignment();
                r.GP = gp;
                r.SB = sbCollider;
                r.Distance = Vector3.Distance(gp.Piece.position, sbCollider.Position);
                tempRealignments.Add(r);
            }

            // Ascending distance, so index 0 is the nearest free box.
            tempRealignments.Sort(CompareGamePieceSnappingboxRealignmentByDistance);

            // Waiting pieces get a real box name here too, so they stop waiting.
            gp.SnappingBoxName = tempRealignments[0].SB.Name;
            gp.AssignedToSnappingBox = true;
            gp.SnappingBox = tempRealignments[0].SB;
            tempRealignments[0].SB.HoldingGamePiece = true;
            RunGameBoardObjects.EmptyBoxColliders.Remove(tempRealignments[0].SB);
            // Cleared so realigned pieces do not play the new-block sound.
            gp.PlayNewBlockSound = false;
        }
    }

    /// <summary>
    /// Creates one box object for each row and column and records a SnappingBoxCollider for each,
    /// starting from the bottom row. Box size is taken before RemoveAds runs, as 32 / 8 rows = 4;
    /// with adfree the board becomes 36 / 9 rows = 4, so the size still fits. RemoveAds must run
    /// before the loops, which read NumberOfRows and the half board size.
    /// </summary>
    void CreateSnappingBoxes()
    {                       
        float boxWidth = _boardSize.x / RunGameBoardObjects.NumberOfColumns;
        float boxHeight = _boardSize.y / RunGameBoardObjects.NumberOfRows;

        _boxColliderSize = new Vector3(boxWidth, boxHeight, _transform.localScale.z);

        RemoveAds();

        for(int i = 1; i <= RunGameBoardObjects.NumberOfRows; i++)
        {
            for(int j = 1; j <= RunGameBoardObjects.NumberOfColumns; j++)
            {
                // Offsets from the board's bottom-left corner: x = centre x - 10 + (j - 1) * 4 +
                // half the prefab's x scale, so j = 3 gives centre x - 2 + half scale; y follows
                // the same pattern with rows.
                GameObject box = (GameObject)Instantiate(RunGameBoardObjects.snappingBoxCollider, new Vector3(_snappingBoxContainer.parent.localPosition.x - _boardSize.x / 2 + (j - 1) * _boxColliderSize.x + RunGameBoardObjects.snappingBoxCollider.transform.localScale.x / 2, _snappingBoxContainer.parent.localPosition.y - _boardSize.y / 2 + (i - 1) * _boxColliderSize.y + RunGameBoardObjects.snappingBoxCollider.transform.localScale.y / 2, _snappingBoxContainer.parent.localPosition.z), Quaternion.identity  );
                box.transform.localScale = _boxColliderSize;
                box.tag = "Snapping Object";
                box.name = "Column " + j + " and Row " + i;
                box.transform.parent = _snappingBoxContainer;

                SnappingBoxCollider scb = new SnappingBoxCollider();
                scb.Row = i;
                scb.Column = j;
                scb.Name = box.transform.name;
                // World position is cached here, and MoveGamePieces and
                // PostExplosionSnappingBoxAssignment read this stored value rather than the
                // transform.
                scb.Position = box.transform.position;
                scb.SnappingBox = box.transform;
                scb.HoldingGamePiece = false;
             
                // Rows are added bottom first, each left to right, so the list is ordered by row,
                // then column.
                RunGameBoardObjects.SnappingBoxColliders.Add(scb);
            }
        }
    }//end function CreateSnappingBoxes

    /// <summary>
    /// Draws all three chances on every call, then picks by priority: bomb, then dead, then
    /// mystery, then a plain piece. A check passes when its draw equals 5, a 1 in n chance for a
    /// draw from 0 to n - 1. A pending CreateMysteryBox overrides the pick and is then cleared.
    /// </summary>
    void GamePieceSelection()
    {        
        _levelBombMultiplier = ChanceToCreateBomb();
        _levelDeadMultiplier = ChanceToCreateDeadBlock();
        _levelMysMultiplier = ChanceToMysteryBlock();

        if (_levelBombMultiplier == 5)
        {
            _gamePieceToCreate = RunGameBoardObjects.bombGamePiecePrefab1;
            
            if(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
            {
                // The tutorial is started only when no movement is in progress.
                _tutorialPopup.StartCoroutine("BombTutorial");
            }
        }
        else if (_levelDeadMultiplier  == 5)
        {
            _gamePieceToCreate = RunGameBoardObjects.deadGamePiecePrefab;
        }
        else if (_levelMysMultiplier == 5)
        {
            _gamePieceToCreate = RunGameBoardObjects.mysteryGamePiecePrefab;
        }
        else
        {
            _gamePieceToCreate = RunGameBoardObjects.gamePiecePrefab;
        }
        
        if(RunGameBoardObjects.CreateMysteryBox == true)
        {
            if(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
            {
                  _tutorialPopup.StartCoroutine("MysteryTutorial");
            }

            _gamePieceToCreate = RunGameBoardObjects.mysteryGamePiecePrefab;
            RunGameBoardObjects.CreateMysteryBox = false;
            _soundController.SoundMysteryBlock();
        }
    }//end function GamePieceSelection

    /// <summary>
    /// When the adfree item is unlocked, makes the board 4 units taller and adds a ninth row. The
    /// holder and the bottom boundary move down 2, the top boundary moves up 2, and the side
    /// boundaries grow 4 in y.
    /// </summary>
    void RemoveAds()
    {
         Unlockable u = PurchaseItems.UnlockableItems.Find(p => p.Name == "adfree");

         if (u != null && u.Unlocked == true)
		 {
             _boardSize = new Vector3(20, 36, 2);
             
             Transform t = GameObject.Find("Game Board Holder").transform;
             Vector3 v = t.position;
             v.y -= 2;
             t.position = v;

             t = GameObject.Find("Boundary Bottom").transform;
             v = t.position;
             v.y -= 2;
             t.position = v;

             t = GameObject.Find("Boundary Top").transform;
             v = t.position;
             v.y += 2;
             t.position = v;

             t = GameObject.Find("Boundary Left").transform;
             v = t.localScale;
             v.y += 4;
             t.localScale = v;

             t = GameObject.Find("Boundary Right").transform;
             v = t.localScale;
             v.y += 4;
             t.localScale = v;

             RunGameBoardObjects.NumberOfRows = 9;
		 }
    }//end function RemoveAds
    
    /// <summary>
    /// Orders realignments by ascending distance for List.Sort.
    /// </summary>
    int CompareGamePieceSnappingboxRealignmentByDistance(GamePieceSnappingBoxRealignment x, GamePieceSnappingBoxRealignment y)
    {
        if (x.Distance < y.Distance)
        {
            return -1;
        }
        else if (x.Distance > y.Distance)
        {
            return 1;
        }
        else
            return 0;
    }//end function CompareGamePieceSnappingboxRealignmentByDistance
    
    /// <summary>
    /// Polls every frame until the web load flag is set, then waits one second before playing the
    /// title voice.
    /// </summary>
    IEnumerator GameTitleSound()
    {
        while (WebInteractions.webLoadComplete == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);

        _soundController.SoundVoiceVexBlocks();
    }//end corotuine GameTitleSound


    /// <summary>
    /// Returns a draw from 0 to currentNumber - 1. The bound drops by one for each whole 15 seconds
    /// of play: at 90 s it is 54, a 1 in 54 chance of drawing 5. It reaches its floor of 20 at 600
    /// s.
    /// </summary>
    int ChanceToCreateBomb()
    {
        //chance is better at the beginning of game allows for bomb blocks to make it easier to get started

        int initialChance = 60;
        int minNumber = 20;


        float numberOfFifteenSecondIncrements = 15;     //for each 15 seconds...
        int numberOfIncrements = (int)RunGameBoardObjects.TotalSecondsElapsed / (int)numberOfFifteenSecondIncrements;  //the quotient is how many 15 second increments 
        int currentNumber = initialChance - numberOfIncrements;      //the range shrinks from 60 to a minimum of 20 as time goes on

        if (currentNumber < minNumber)
        {
            currentNumber = minNumber;
        }

        return Random.Range(0, currentNumber);
    }//end function ChanceToCreateBomb

    /// <summary>
    /// The bound drops by one for each whole 30 seconds, from 120 to its floor of 100 at 600 s; for
    /// example, 150 s gives 115.
    /// </summary>
    int ChanceToMysteryBlock()
    {
        int initialChance = 120;
        int minNumber = 100;


        int numberOfIncrements = (int)RunGameBoardObjects.TotalSecondsElapsed / 30;
        int currentNumber = initialChance - numberOfIncrements;      //the range shrinks from 120 to a minimum of 100 as time goes on

        if (currentNumber < minNumber)
        {
            currentNumber = minNumber;
        }

        return Random.Range(0, currentNumber);
    }//end function ChanceToMysteryBlock

    /// <summary>
    /// The bound drops by one for each whole 15 seconds, from 40 to its floor of 15 at 375 s.
    /// </summary>
    int ChanceToCreateDeadBlock()
    {
        int initialChance = 40;
        int minNumber = 15;


        int numberOfIncrements = (int)RunGameBoardObjects.TotalSecondsElapsed / 15;
        int currentNumber = initialChance - numberOfIncrements;      //the range shrinks from 40 to a minimum of 15 as time goes on

        if (currentNumber < minNumber)
        {
            currentNumber = minNumber;
        }

        return Random.Range(0, currentNumber);
    }//end function ChanceToCreateDeadBlock
	
}//end class RunGameBoardFunctions
