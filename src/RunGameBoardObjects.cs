/*
 * Holds the board's shared state in static fields, so any script can reach it without a reference.
 * Awake copies the prefab references set in the inspector on this component into matching static
 * fields. That copy must happen before other scripts read them, as RunGameBoardFunctions.Start
 * does when it lays out boxes. The remaining members are static lists of boxes and pieces, tuning
 * values and game counters, exposed through properties. Because they are static, the values
 * outlive this component and scene reloads unless code resets them.
 */
using UnityEngine;
using System.Collections.Generic;
using DataContracts;

public class RunGameBoardObjects : MonoBehaviour
{ 
    public static GameObject snappingBoxCollider;                               //Used to place snapping boxes along the game board
    /// <summary>
    /// Inspector slot; each field ending in P is copied to its static counterpart in Awake.
    /// </summary>
    public GameObject snappingBoxColliderP;
    public static GameObject edgeOfBoundingBox;                                 //used to mark the edges of the game board as hit areas for game control
    public GameObject edgeOfBoundingBoxP;

    public static GameObject gamePiecePrefab;                                      //Prefab of the Game Piece
    private static List<SnappingBoxCollider> _snappingBoxColliders = new List<SnappingBoxCollider>();       //All of the snapping boxes
    private static List<SnappingBoxCollider> _emptyBoxColliders = new List<SnappingBoxCollider>();          //Snapping Boxes with no game piece assigned

    private static int _level = 1;
    private static bool _bombBlock_Explode = false;
    private static int _blocksInCurrentChain = 0;
    private static Color _lightningBoltColour = Color.green;

    /// <summary>
    /// Every piece on the board or waiting to enter, in creation order. That order decides which
    /// piece moves first in AssignGamePieceToSnappingBox and which picks first in
    /// PostExplosionSnappingBoxAssignment.
    /// </summary>
    private static List<GamePiece> _gamePieces = new List<GamePiece>();
    private static List<GamePiece> _litGamePieces = new List<GamePiece>();

    /// <summary>
    /// Identity rotation; MoveGamePieces turns pieces back toward it each frame.
    /// </summary>
    private static Quaternion _defaultBlockRotation = Quaternion.Euler(Vector3.zero);
    /// <summary>
    /// Fixed Slerp fraction applied per frame, not scaled by frame time.
    /// </summary>
    private static float _blockMovementSpeed = .10f;

    public GameObject gamePiecePrefabP;
    public static GameObject anchorPointPrefab;
    public GameObject anchorPointPrefabP;
    public static GameObject deadGamePiecePrefab;
    public GameObject deadGamePiecePrefabP;
    public static GameObject burntGamePiecePrefab;
    public GameObject burntGamePiecePrefabP;
    public static GameObject bombGamePiecePrefab1;
    public GameObject bombGamePiecePrefab1P;
    public static GameObject bombGamePiecePrefab2;
    public GameObject bombGamePiecePrefab2P;
    public static GameObject bombGamePiecePrefab3;
    public GameObject bombGamePiecePrefab3P;
    public static GameObject mysteryGamePiecePrefab;
    public GameObject mysteryGamePiecePrefabP;
    
    
    public static GameObject twoXExplosionPrefab;
    public GameObject twoXExplosionPrefabP;

    public static GameObject explosionPrefab;
    public GameObject explosionPrefabP;

    public static GameObject bombBlockExplosionPrefab;
    public GameObject bombBlockExplosionPrefabP;

    public static GameObject blackHolePrefab;
    public GameObject blackHolePrefabP;


    /// <summary>
    /// 5 columns by 8 rows over a 20 by 32 board gives 4-unit boxes. The row count can become 9
    /// through NumberOfRows, but the column count cannot be changed through its property.
    /// </summary>
    static int numberOfColumns = 5;
    static int numberOfRows = 8;

    private static GamePiece _powerup_PickOneColourGP;
    private static GamePiece _powerup_XblocksGP;
    private static GamePiece _powerup_BombBlockGP;
    private static GamePiece _powerup_FireBlockGP;

    private static bool _powerup_PickOneColour = false;
    private static bool _powerup_Xblocks = false;
    private static bool _powerup_BombBlock = false;
    private static bool _powerup_FireBlock = false;

    static int _connectionsBeforeChainDestroys = 4;           //The max # of connections in a chain of the same type before they all explode in one game move
    static int _connectionsBeforeExplosion = 10;               //the max number of blocks of the same colour in surrounding boxes before blamo!

    /// <summary>
    /// These are readonly statics, not constants, so they must stay above the fields whose
    /// initializers read them. Static initializers run in text order, and a field read before its
    /// own initializer has run is still 0.
    /// </summary>
    public static readonly float initialTimeBetweenGameSpawns = .35f;
    public static readonly float initialTimeBetweenGameSpawnsTimedMode = .15f;
    /// <summary>
    /// Current gap between spawns, copied into TimeTillNextSpawn whenever a piece is queued to
    /// wait.
    /// </summary>
    private static float _timeBetweenGamePieceSpawns = initialTimeBetweenGameSpawns;
    private static float _timeTillNextSpawn;
    private static float _timer;
    private static float _pitch = 1f;
    private static float _pitchIncreaseAmount = .3f;

    /// <summary>
    /// When true, the next created piece is forced to be a mystery piece; GamePieceSelection clears
    /// it.
    /// </summary>
    private static bool _createMysteryBox = false;

    private static Transform _anchorPoint;
    private static GamePiece _lastSelectedGamePiece;
    private static GamePiece _firstSelectedGamePiece;

    private static Transform _gamePieceContainer;

    private static GamePiece _currentSelectedGamePiece;
    /// <summary>
    /// Read by the spawn chance functions, which count whole 15- or 30-second steps of it.
    /// </summary>
    private static float _totalSecondsElapsed;
    private static int _blocksDestroyed;

    /// <summary>
    /// Base of 15 blocks, which the BlocksNeededToCompleteArcadeLevel setter multiplies.
    /// </summary>
    private static int _startBlocksNeededToCompleteArcadeLevel = 15;
    /// <summary>
    /// Starts equal to the base of 15, which relies on the base being declared above.
    /// </summary>
    private static int _blocksNeededToCompleteArcadeLevel = _startBlocksNeededToCompleteArcadeLevel;

    public static readonly float startTotalTimeBetweenBlockSpawnsArcadeMode = 1;
    private static float _totalTimeBetweenBlockSpawnsArcadeMode = startTotalTimeBetweenBlockSpawnsArcadeMode;
    private static int _startLevelArcadeMode = 1;
    private static int _levelArcadeMode = _startLevelArcadeMode;

    private static bool _arcadeLevelComplete = false;           //used to ensure level is complete


    //end-of-game decision making
    private static List<GamePiece> _gamePiecesEndGameCheck = new List<GamePiece>();
    private static List<GamePiece> _gamePiecesEndGameCheck1 = new List<GamePiece>();
    private static List<GamePiece> _gamePiecesEndGameCheck2 = new List<GamePiece>();
    private static List<GamePiece> _gamePiecesEndGameCheck3 = new List<GamePiece>();
    private static List<GamePiece> _gamePiecesEndGameCheckExclude = new List<GamePiece>();

    private static List<Consumable> _freePlayEOGConsumableItems = new List<Consumable>(); 

    /// <summary>
    /// All boxes, added by CreateSnappingBoxes in row-then-column order and searched by row and
    /// column.
    /// </summary>
    public static List<SnappingBoxCollider> SnappingBoxColliders
    {
        get { return _snappingBoxColliders; }
        set { _snappingBoxColliders = value; }
    }//end property SnappingBoxColliders

    /// <summary>
    /// Boxes free to move into. AssignGamePieceToSnappingBox adds released boxes and removes
    /// claimed ones, and PostExplosionSnappingBoxAssignment refills it with every box.
    /// </summary>
    public static List<SnappingBoxCollider> EmptyBoxColliders
    {
        get { return _emptyBoxColliders; }
        set { _emptyBoxColliders = value; }
    }//end property EmptyBoxColliders

    /// <summary>
    /// The setter body is empty, so assignments leave the level at its initial 1.
    /// </summary>
    public static int Level
    {
        get { return _level;}
        set { ;}
    }//end property Level

    public static bool BombBlock_Explode
    {
        get { return _bombBlock_Explode; }
        set { _bombBlock_Explode = value; }
    }

    public static int BlocksInCurrentChain
    {
        get { return _blocksInCurrentChain; }
        set { _blocksInCurrentChain = value; }
    }//end property BlocksInCurrentChain

    public static Color LightningBoltColour
    {
        get { return _lightningBoltColour; }
        set { _lightningBoltColour = value; }
    }//end property LightningBoltColour

    public static List<GamePiece> GamePieces
    {
        get { return _gamePieces; }
        set { _gamePieces = value; }
    }//end property GamePieces

    public static List<GamePiece> LitGamePieces
    {
        get { return _litGamePieces; }
        set { _litGamePieces = value; }
    }//end property LitGamePieces

    public static Quaternion DefaultBlockRotation
    {
        get { return _defaultBlockRotation; }
        set { ;}
    }//end property DefaultBlockRotation

    public static float BlockMovementSpeed
    {
        get { return _blockMovementSpeed; }
        set { ;}
    }//end property BlockMovementSpeed


    /// <summary>
    /// Assignments are ignored, so the column count stays at 5.
    /// </summary>
    public static int NumberOfColumns
    {
        get { return numberOfColumns; }
        set { ;}
    }

    /// <summary>
    /// Writable; RemoveAds sets 9 before the boxes are created, and the layout loop reads it.
    /// </summary>
    public static int NumberOfRows
    {
        get { return numberOfRows; }
        set { numberOfRows = value;}
    }//end property NumberOfRows

    public static bool Powerup_PickOneColour
    {
        get { return _powerup_PickOneColour; }
        set { _powerup_PickOneColour = value; }
    }
    public static GamePiece Powerup_PickOneColourGP
    {
        get { return _powerup_PickOneColourGP; }
        set { _powerup_PickOneColourGP = value; }
    }

    public static bool Powerup_Xblocks
    {
        get { return _powerup_Xblocks; }
        set { _powerup_Xblocks = value; }
    }

    public static GamePiece Powerup_XblocksGP
    {
        get { return _powerup_XblocksGP; }
        set { _powerup_XblocksGP = value; }
    }

    public static bool Powerup_BombBlock
    {
        get { return _powerup_BombBlock; }
        set { _powerup_BombBlock = value; }
    }

    public static GamePiece Powerup_BombBlockGP
    {
        get { return _powerup_BombBlockGP; }
        set { _powerup_BombBlockGP = value; }
    }

    public static bool Powerup_FireBlock
    {
        get { return _powerup_FireBlock; }
        set { _powerup_FireBlock = value; }
    }

    public static GamePiece Powerup_FireBlockGP
    {
        get { return _powerup_FireBlockGP; }
        set { _powerup_FireBlockGP = value; }
    }

    /// <summary>
    /// As with the next property, the setter discards its value, so the initial count stays.
    /// </summary>
    public static int ConnectionsBeforeChainDestroys
    {
        get { return _connectionsBeforeChainDestroys; }
        set { ; }
    }

    public static int ConnectionsBeforeExplosion
    {
        get { return _connectionsBeforeExplosion; }
        set { ; }
    }

    /// <summary>
    /// Starts at initialTimeBetweenGameSpawns; the readonly timed-mode value is the shorter
    /// alternative.
    /// </summary>
    public static float TimeBetweenGamePieceSpawns
    {
        get { return _timeBetweenGamePieceSpawns; }
        set { _timeBetweenGamePieceSpawns = value; }
    }

    /// <summary>
    /// Reset to TimeBetweenGamePieceSpawns by InstantiateGamePiece when a piece is queued to wait.
    /// </summary>
    public static float TimeTillNextSpawn
    {
        get { return _timeTillNextSpawn; }
        set { _timeTillNextSpawn = value; }
    }

    public static float Timer
    {
        get { return _timer; }
        set { _timer = value; }
    }

    public static Transform AnchorPoint
    {
        get { return _anchorPoint; }
        set { _anchorPoint = value; }
    }

    public static GamePiece LastSelectedGamePiece
    {
        get { return _lastSelectedGamePiece; }
        set { _lastSelectedGamePiece = value; }
    }

    public static GamePiece FirstSelectedGamePiece
    {
        get { return _firstSelectedGamePiece; }
        set { _firstSelectedGamePiece = value; }
    }

    public static Transform GamePieceContainer
    {
        get { return _gamePieceContainer; }
        set { _gamePieceContainer = value; }
    }

    public static float Pitch
    {
        get { return _pitch; }
        set { _pitch = value; }

    }

    public static float PitchIncreaseAmount
    {
        get { return _pitchIncreaseAmount; }
        set { _pitchIncreaseAmount = value; }
    }

    public static GamePiece CurrentSelectedGamePiece
    {
        get { return _currentSelectedGamePiece; }
        set { _currentSelectedGamePiece = value; }
    }

    public static bool CreateMysteryBox
    {
        get { return _createMysteryBox; }
        set { _createMysteryBox = value; }
    }

    /// <summary>
    /// The spawn chance functions read this, and their random bounds shrink as it grows.
    /// </summary>
    public static float TotalSecondsElapsed
    {
        get { return _totalSecondsElapsed; }
        set { _totalSecondsElapsed = value; }
    }

    public static int BlocksDestroyed
    {
        get { return _blocksDestroyed; }
        set { _blocksDestroyed = value; }
    }

    /// <summary>
    /// The setter takes a level count, not a block count: setting 3 stores 3 * 15 = 45.
    /// </summary>
    public static int BlocksNeededToCompleteArcadeLevel
    {
        get { return _blocksNeededToCompleteArcadeLevel; }
        set { _blocksNeededToCompleteArcadeLevel = value * _startBlocksNeededToCompleteArcadeLevel ; }
    }

    /// <summary>
    /// The setter takes a step count and stores 1 - value / 10, so setting 4 stores 0.6 and setting
    /// 10 stores 0.
    /// </summary>
    public static float TotalTimeBetweenBlockSpawnsArcadeMode
    {
        get { return _totalTimeBetweenBlockSpawnsArcadeMode; }
        set { _totalTimeBetweenBlockSpawnsArcadeMode = startTotalTimeBetweenBlockSpawnsArcadeMode - (value / 10) ; }
    }

    public static int LevelArcadeMode
    {
        get { return _levelArcadeMode; }
        set { _levelArcadeMode = value; }
    }

    public static bool ArcadeLevelComplete
    {
        get { return _arcadeLevelComplete; }
        set { _arcadeLevelComplete = value; }
    }

    public static List<GamePiece> GamePiecesEndGameCheck
    {
        get { return _gamePiecesEndGameCheck; }
        set { _gamePiecesEndGameCheck = value; }
    }

    public static List<GamePiece> GamePiecesEndGameCheck1
    {
        get { return _gamePiecesEndGameCheck1; }
        set { _gamePiecesEndGameCheck1 = value; }
    }

    public static List<GamePiece> GamePiecesEndGameCheck2
    {
        get { return _gamePiecesEndGameCheck2; }
        set { _gamePiecesEndGameCheck2 = value; }
    }

    public static List<GamePiece> GamePiecesEndGameCheck3
    {
        get { return _gamePiecesEndGameCheck3; }
        set { _gamePiecesEndGameCheck3 = value; }
    }

    public static List<GamePiece> GamePiecesEndGameCheckExclude
    {
        get { return _gamePiecesEndGameCheckExclude; }
        set { _gamePiecesEndGameCheckExclude = value; }
    }

    public static List<Consumable> FreePlayEOGConsumableItems
    {
        get { return _freePlayEOGConsumableItems; }
        set { _freePlayEOGConsumableItems = value; }
    }

    /// <summary>
    /// Copies each inspector reference into its static field. Unity runs Awake before Start for
    /// objects active when the scene loads, so RunGameBoardFunctions.Start can use
    /// snappingBoxCollider. Any later Awake on another instance overwrites all of these fields.
    /// </summary>
    public void Awake()
    {
        snappingBoxCollider = snappingBoxColliderP;
        edgeOfBoundingBox = edgeOfBoundingBoxP;
        gamePiecePrefab = gamePiecePrefabP;
        anchorPointPrefab = anchorPointPrefabP;
        deadGamePiecePrefab = deadGamePiecePrefabP;
        burntGamePiecePrefab = burntGamePiecePrefabP;

        // InstantiateGamePiece recognises bomb pieces by comparing the chosen prefab with this
        // reference; the other two bomb prefabs are not checked there.
        bombGamePiecePrefab1 = bombGamePiecePrefab1P;
        bombGamePiecePrefab2 = bombGamePiecePrefab2P;
        bombGamePiecePrefab3 = bombGamePiecePrefab3P;
        mysteryGamePiecePrefab = mysteryGamePiecePrefabP;

        twoXExplosionPrefab = twoXExplosionPrefabP;
        explosionPrefab = explosionPrefabP;
        bombBlockExplosionPrefab = bombBlockExplosionPrefabP;

        blackHolePrefab = blackHolePrefabP;
    }
	
}//end class RunGameBoardObjects
