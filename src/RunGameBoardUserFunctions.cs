/*
 * Turns pointer input on the game board into chains of linked blocks, then resolves each chain
 * into scoring, explosions and replaced pieces. StartChain anchors a chain on the block under the
 * pointer, unless a power-up pick is armed. PlayerSelectionDrawMode or PlayerSelectionTapMode then
 * extend the chain through DetectIfProperMove, while CheckTime and CheckDistance end it when the
 * pointer stalls or strays too far. DestroyChain clears the chain, scoring or exploding it, or
 * turning the offending block dead. State is shared through static RunGameBoardObjects fields, so
 * StartChain must set AnchorPoint and LastSelectedGamePiece before either selection method runs.
 */
using UnityEngine;

public class RunGameBoardUserFunctions : MonoBehaviour {
	
	private Camera _camera;
	private Transform _rayStartPointTransform;
	private SoundController _soundController;
	
	private Vector3 _curPosition;
	private Vector3 _rayStartPoint;
	private RaycastHit _hit;
	private Vector3 _previousCurPosition;
	
	/// <summary>
	/// Bitmask for physics layer 12 (2^12 = 4096). The first raycast uses it to pick the piece
	/// under the pointer; the layer 13 mask is used only to confirm a mismatch before the chain is
	/// failed.
	/// </summary>
	private LayerMask _layerMaskGenerous = (int)Mathf.Pow(2, 12);
	private LayerMask _layerMaskSmall = (int)Mathf.Pow(2, 13);
	
	/// <summary>
	/// Seconds granted after each link and after each check that finds the anchor still moving;
	/// CheckTime acts only once Timer drops below zero.
	/// </summary>
	private float _maximumPauseTime = 0.5f;
	private float _minDistanceToMoveFinger = 1.0f;
	/// <summary>
	/// World-unit distance from the last chained piece beyond which the pointer ends the chain as a
	/// good chain.
	/// </summary>
	private float _cutOffRadius = 7.0f;
	
	private bool _fingerStillDown = false;
	/// <summary>
	/// Multiplier tier last applied by CheckLightningColor; the colour is rewritten only when the
	/// tier changes.
	/// </summary>
	private int _currentMultiplier = 0;
	
	/// <summary>
	/// Suffix for dead block names, giving deadBlock1, deadBlock2 and so on. Pieces are found by
	/// matching GamePieceName to the hit transform's name, so each name must be distinct.
	/// </summary>
	private int _deadBlockCount = 1;
	
	private HumSoundEffect _humEffect;
	
	private Score _score;
	private SurroundedBlocks _surroundedBlocks;
	private HUDController _hudController;
	
	/// <summary>
	/// Screen depth of the anchor and its offset from the pointer, captured in StartChain so draw
	/// mode can move the anchor without it jumping to the pointer.
	/// </summary>
	private Vector3 _screenSpace;
	private Vector3 _offset;
	private Vector3 _curScreenSpace; 
	
	private bool _ignoreChainCount = false;
	
	private Stats Stats;
	
	private TutorialPopup _tutorialPopup;
	
	/// <summary>
	/// Scene objects are found by tag, name and path; a missing one surfaces as a
	/// NullReferenceException on the GetComponent call.
	/// </summary>
	public void Start()
	{
		_camera 					= GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_rayStartPointTransform 	= GameObject.Find("RayStartPoint").transform;
		
		_soundController 			= _camera.GetComponent<SoundController>();
		_humEffect 					= _camera.transform.FindChild("BlockHumEffect").GetComponent<HumSoundEffect>();
		
		_score 						= GameObject.Find("HUD/Score").GetComponent<Score>();
		_surroundedBlocks 			= GameObject.Find("Game Board").GetComponent<SurroundedBlocks>();
		_hudController				= GameObject.Find("HUD").GetComponent<HUDController>();
		
		Stats						= GameObject.Find("Achievements").GetComponentInChildren<Stats>();
		
		_tutorialPopup				= GameObject.Find("Achievements").GetComponent<TutorialPopup>();
		
		// Cyan matches multiplier tier 0 in CheckLightningColor.
		RunGameBoardObjects.LightningBoltColour = Color.cyan;
	}
	
	public void StartChain()
	{		
		// The pointer is projected to the depth of RayStartPoint, and the ray goes along +Z for up
		// to 20 units into the board.
		_rayStartPoint = _camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
		_rayStartPointTransform.position.z - _camera.transform.position.z));
		
		if(Physics.Raycast(_rayStartPoint, Vector3.forward, out _hit, 20, _layerMaskGenerous))
		{		
			// When a power-up pick is armed, the touch only records the target piece and no chain
			// starts.
			if(RunBlockSelectPowerUp())
			{}
			else
			{
				// Anchor spawned 2.5 units toward the camera from the hit piece, so the bolt is
				// drawn in front of the blocks.
				RunGameBoardObjects.AnchorPoint = ObjectPoolManager.CreatePooled
					(RunGameBoardObjects.anchorPointPrefab, _hit.transform.position + new Vector3(0,0,-2.5f), Quaternion.identity).transform;
				
				RunGameBoardObjects.LastSelectedGamePiece 
					= RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name); 
				
				RunGameBoardObjects.FirstSelectedGamePiece = RunGameBoardObjects.LastSelectedGamePiece;

				RunGameBoardObjects.LastSelectedGamePiece.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = RunGameBoardObjects.AnchorPoint;
			
				RunGameBoardObjects.LastSelectedGamePiece.InChain = true;	
				RunGameBoardObjects.AnchorPoint.parent = RunGameBoardObjects.GamePieceContainer;
				// The first link gets 1.8 seconds, against the 0.5 granted after later links.
				RunGameBoardObjects.Timer = 1.8f;
				_previousCurPosition = RunGameBoardObjects.AnchorPoint.position;
				
				GameState.CurrentPlayState = GameState.PlayState.Playing;			
			
				_screenSpace = Camera.main.WorldToScreenPoint(RunGameBoardObjects.AnchorPoint.position);
				_offset = RunGameBoardObjects.AnchorPoint.position - 
					Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenSpace.z));
			
				_soundController.SoundBlockSelect(RunGameBoardObjects.Pitch);
				// Pitch climbs with each block and is reset to 1 in DestroyChain.
				RunGameBoardObjects.Pitch = RunGameBoardObjects.Pitch + RunGameBoardObjects.PitchIncreaseAmount;
			
				RunGameBoardObjects.BlocksInCurrentChain++;
			}
		}
	}
	
	public void PlayerSelectionDrawMode()
	{
		// Runs each frame; releasing the button ends the chain as good, and DestroyChain then
		// decides whether it is long enough to count.
		if(Input.GetMouseButton(0))
		{
			_rayStartPoint = _camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
			_rayStartPointTransform.position.z - _camera.transform.position.z));

			if(Physics.Raycast(_rayStartPoint, Vector3.forward, out _hit, 20, _layerMaskGenerous))
			{
				RunGameBoardObjects.CurrentSelectedGamePiece
					= RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
				
				// The first pass returns true only for an unchained piece that fails the match or
				// distance test. The layer 13 raycast then decides whether that mismatch fails the
				// chain, so brushing only the layer 12 collider of a wrong piece does no harm.
				// CurrentSelectedGamePiece stays as found by the first raycast.
				bool continueRun = DetectIfProperMove(false);
				
				if(continueRun)
				{
					if(Physics.Raycast(_rayStartPoint, Vector3.forward, out _hit, 20, _layerMaskSmall))
					{
						DetectIfProperMove(true);
					}
				}
			}
			// CheckTime or CheckDistance may end the chain and set AnchorPoint to null.
			if(RunGameBoardObjects.AnchorPoint != null)
			{
				_curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenSpace.z);
				_curPosition = Camera.main.ScreenToWorldPoint(_curScreenSpace) + _offset;
			
				RunGameBoardObjects.AnchorPoint.position = _curPosition;
			
				CheckTime();
				CheckDistance();
			}
		}
		else
		{
			DestroyChain(true, false);
		}
	}
	
	public void PlayerSelectionTapMode()
	{
		// _fingerStillDown makes each tap act once; holding the finger down links nothing more
		// until it lifts, while the pause timer still runs.
		if(Input.GetMouseButton(0))
		{
			if(!_fingerStillDown)
			{
				_fingerStillDown = true;
				
				_rayStartPoint = _camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
				_rayStartPointTransform.position.z - _camera.transform.position.z));

				if(Physics.Raycast(_rayStartPoint, Vector3.forward, out _hit, 20, _layerMaskGenerous))
				{
					RunGameBoardObjects.CurrentSelectedGamePiece 
						= RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
					
					if(CheckDistance(RunGameBoardObjects.CurrentSelectedGamePiece.Piece.position))
					{
						bool continueRun = DetectIfProperMove(false);
				
						if(continueRun)
						{
							if(Physics.Raycast(_rayStartPoint, Vector3.forward, out _hit, 20, _layerMaskSmall))
							{
								DetectIfProperMove(true);
							}
						}
					}
				}
			}
			else
			{
				CheckTime();
			}
		}
		else
		{
			_fingerStillDown = false;
			
			if(RunGameBoardObjects.AnchorPoint != null)
			{			
				// Once released, the anchor snaps back to the last piece so the bolt rests on the
				// end of the chain.
				RunGameBoardObjects.AnchorPoint.position = RunGameBoardObjects.LastSelectedGamePiece.LightningAnchor.position;
				
				CheckTime();
			}
		}
	}
	
	public void CheckLightningColor()
	{
		int previousMultiplier = _currentMultiplier;
		// Integer division: if NumberOfBlocksPerMultiplier were 5, a 12-block chain gives 12 / 5 =
		// 2, which is yellow. Tiers 4 and above are all red.
		_currentMultiplier = RunGameBoardObjects.BlocksInCurrentChain / Score.NumberOfBlocksPerMultiplier;
		
		if(_currentMultiplier != previousMultiplier)
		{
			switch(_currentMultiplier)
			{
			case 0 : 
				RunGameBoardObjects.LightningBoltColour = Color.cyan;
				break;
			case 1 :
				RunGameBoardObjects.LightningBoltColour = Color.green;
				break;
			case 2 :
				RunGameBoardObjects.LightningBoltColour = Color.yellow;
				break;
			case 3 :
				RunGameBoardObjects.LightningBoltColour = Color.magenta;
				break;
			default :
				RunGameBoardObjects.LightningBoltColour = Color.red;
				break;
			}
		}
	}
	
	public void DestroyChain(bool goodChain, bool bombExploded)
	{
		DestroyChain(goodChain, bombExploded, false);
	}
	
	/// <summary>
	/// goodChain false means a mismatched block was linked. bombExploded skips the dead block
	/// penalty and the puzzle turn. ignoreChainCount makes any length count.
	/// </summary>
	public void DestroyChain(bool goodChain, bool bombExploded, bool ignoreChainCount)
	{
		
		bool chainCountEnough = false;
		bool explodeEnough = false;
		bool onlyDeadBlock = false;
		
		// Lit pieces are taken from the InChain flags rather than a stored list.
		RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.InChain == true);
		
		// Only the first lit piece is checked; if it is Burnt, the chain counts whatever its
		// length.
		if(RunGameBoardObjects.LitGamePieces.Count > 0 && RunGameBoardObjects.LitGamePieces[0].TheBlock.TheBlockShape == Block.BlockShape.Burnt)
		{
			onlyDeadBlock = true;	
		}		
		
		if(RunGameBoardObjects.LitGamePieces.Count >= RunGameBoardObjects.ConnectionsBeforeChainDestroys 
			|| onlyDeadBlock || ignoreChainCount)
		{
			chainCountEnough = true;
			
			if(goodChain && RunGameBoardObjects.LitGamePieces.Count >= RunGameBoardObjects.ConnectionsBeforeExplosion)
			{
				explodeEnough = true;
			
				// Thresholds are cumulative: a 25-block chain raises both the over-10 and the
				// over-20 counts. Achievements are skipped in Puzzle mode.
				if(RunGameBoardObjects.LitGamePieces.Count >= 10)
				{
					Stats._chainsOver10++;
					
					if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
					{
						GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach10Chains.Value++;
					}
				}
				if(RunGameBoardObjects.LitGamePieces.Count >= 20)
				{
					Stats._chainsOver20++;
					
					if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
					{
						GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach20Chains.Value++;
					}
				}
				if(RunGameBoardObjects.LitGamePieces.Count >= 30)
				{
					Stats._chainsOver30++;
					
					if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
					{
						GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach30Chains.Value++;
					}
				}
			}
		}

		if(explodeEnough && goodChain)
		{
			bool deadBlockFound = false;
		
			// A Dead block joins the chain when a lit piece lies within one row and one column of
			// it, diagonals included. Only the first such lit piece Find returns is tested for
			// InSurround, so the block is skipped if that one is in a surround.
			foreach(GamePiece gp in RunGameBoardObjects.GamePieces)
			{
				if(gp.TheBlock.TheBlockShape == Block.BlockShape.Dead)
				{	
					GamePiece litNeighbour = RunGameBoardObjects.LitGamePieces.Find(g => (g.SnappingBox.Row >= gp.SnappingBox.Row - 1 && g.SnappingBox.Row <= gp.SnappingBox.Row + 1 &&
						g.SnappingBox.Column <= gp.SnappingBox.Column + 1 && g.SnappingBox.Column >= gp.SnappingBox.Column - 1));
					
					if(litNeighbour != null && !litNeighbour.InSurround)
					{
						if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
						{
							// 25 Dead block destruction achievement
							GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Dead.Value++;
							//100-block destruction achievement
							GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach100Dead.Value++;
						}
							
						Stats._deadBlocksDestroyed++;
						gp.InChain = true;
						deadBlockFound = true;
						
					}
				}
					// Runs for every piece on the board, whatever its shape.
					gp.Piece.rigidbody.isKinematic = false;
			}
			
			if(deadBlockFound)
			{
				// Rebuilt so the absorbed dead blocks are exploded and destroyed below; they are
				// not added to BlocksInCurrentChain.
				RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.InChain == true);
			}
			
		}
		// Every lit piece loses its bolt target and InChain flag, but only counting good chains
		// destroy pieces.
		foreach(GamePiece gp in RunGameBoardObjects.LitGamePieces)
		{		
			if(gp.LightningAnchor)
			{
				gp.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
			}
			
			if(goodChain)
			{
				if(chainCountEnough)
				{
					//play block explosion with a smaller size if not enough in chain for multiplier explosion
					if(RunGameBoardObjects.LitGamePieces.Count >= RunGameBoardObjects.ConnectionsBeforeExplosion)
					{
						ObjectPoolManager.CreatePooled(RunGameBoardObjects.twoXExplosionPrefab, gp.Piece.position, Quaternion.identity);
					}
					else
					{
						ObjectPoolManager.CreatePooled(RunGameBoardObjects.explosionPrefab, gp.Piece.position, Quaternion.identity);
					}
						
					if(explodeEnough)
					{
						gp.Piece.rigidbody.isKinematic = true;
						
						gp.Piece.GetComponent<ForceApplication>().Explode();
					}
						
					// LitGamePieces is a separate list built by FindAll, so removing the piece
					// from GamePieces does not disturb this loop.
					DestroyGamePiece(gp);
				}
					
				
			}
			
			gp.InChain = false;
		}
		
		if(!goodChain && !bombExploded)
		{
			// The block whose link failed becomes dead, and Arcade mode loses 10 seconds.
			ReplaceWithDeadBlock(RunGameBoardObjects.CurrentSelectedGamePiece, false);
			
			if(GameState.CurrentGameMode == GameState.GameMode.Arcade)
			{
				_hudController.AddToTimer(-10.0f);
			}
		}
		
		if(RunGameBoardObjects.AnchorPoint != null)
		{
			ObjectPoolManager.DestroyPooled(RunGameBoardObjects.AnchorPoint.gameObject);
			RunGameBoardObjects.AnchorPoint = null;
		}
		
		_humEffect.HumStop();
		
		RunGameBoardObjects.Pitch = 1.0f;
		
		if(goodChain && chainCountEnough)
		{
			// Score and time use BlocksInCurrentChain, so dead blocks pulled in above add nothing
			// here.
			_score.UpdateScore(RunGameBoardObjects.BlocksInCurrentChain);
			_hudController.AddToTimer((float)RunGameBoardObjects.BlocksInCurrentChain);
			
			//play the chain and the explosion
			if(RunGameBoardObjects.BlocksInCurrentChain < 6)
			{
				_soundController.SoundChainComplete1();
				_soundController.SoundChainExplodeSmall();
			}
			if(RunGameBoardObjects.BlocksInCurrentChain >= 6 && RunGameBoardObjects.BlocksInCurrentChain < 11)
			{
				_soundController.SoundChainComplete2();
				_soundController.SoundChainExplodeSmall();
			}
			if(RunGameBoardObjects.BlocksInCurrentChain >= 11 && RunGameBoardObjects.BlocksInCurrentChain < 15)
			{
				_soundController.SoundChainComplete3();
				_soundController.SoundChainExplode();
			}
			if(RunGameBoardObjects.BlocksInCurrentChain >= 15)
			{
				_soundController.SoundChainComplete4();
				_soundController.SoundChainExplode();
			}
			
			// Chains of 20 or more outside Puzzle mode flag a mystery box.
			if(RunGameBoardObjects.BlocksInCurrentChain >= 20 && GameState.CurrentGameMode != GameState.GameMode.Puzzle)
			{
				RunGameBoardObjects.CreateMysteryBox = true;
				_soundController.SoundVoiceMystery();
			}
			
			DisplayAccomplishmentText.ShowAccomplishmentText(RunGameBoardObjects.BlocksInCurrentChain);
		}
		
		// Reset on every call, whether or not the chain counted.
		RunGameBoardObjects.BlocksInCurrentChain = 0;
		
		GameState.CurrentPlayState = GameState.PlayState.Waiting;
		
		//counts down the puzzle turns
		if(GameState.CurrentGameMode == GameState.GameMode.Puzzle && chainCountEnough && goodChain && !bombExploded)
		{
			RunGameBoardPuzzle.NumberOfTurns--;
		}
			
	}
	
	/// <summary>
	/// Frees the piece's snapping box and queues it in EmptyBoxColliders so the slot can be
	/// refilled.
	/// </summary>
	public void DestroyGamePiece(GamePiece gamePiece)
	{
		RunGameBoardObjects.GamePieces.Remove(gamePiece);
				
		gamePiece.SnappingBox.HoldingGamePiece = false;		
				
		RunGameBoardObjects.EmptyBoxColliders.Add(gamePiece.SnappingBox);
				
		ObjectPoolManager.DestroyPooled(gamePiece.Piece.gameObject);
		
		RunGameBoardObjects.BlocksDestroyed++;
		
		if(GameState.CurrentGameMode == GameState.GameMode.Arcade)
		{
			_hudController.UpdateArcadeGoalBar();
		}
	}
	
	/// <summary>
	/// Keeps the same GamePiece record and swaps in a dead block at the old position. Its
	/// LightningAnchor is cleared because the new block has none assigned here.
	/// </summary>
	public void ReplaceWithDeadBlock(GamePiece gamePiece, bool fromBombBlock)
	{
		_tutorialPopup.StartCoroutine("DeadTutorial");
		
		ObjectPoolManager.DestroyPooled(gamePiece.Piece.gameObject);
		
		GameObject newBlock = ObjectPoolManager.CreatePooled(RunGameBoardObjects.deadGamePiecePrefab, gamePiece.Piece.position, Quaternion.identity);
		newBlock.name = "deadBlock" + _deadBlockCount;
		_deadBlockCount++;
				
		newBlock.transform.parent = RunGameBoardObjects.GamePieceContainer;
				
		gamePiece.Piece = newBlock.transform;
		gamePiece.GamePieceName = gamePiece.Piece.name;
		gamePiece.TheBlock = gamePiece.Piece.GetComponent<Block>();
		gamePiece.LightningAnchor = null;
		
		//play the sound
		_soundController.SoundDeadBlock();
				
		// Bomb-made dead blocks cost no puzzle turn; other dead blocks, like those from failed
		// chains, cost one.
		if(GameState.CurrentGameMode == GameState.GameMode.Puzzle && !fromBombBlock)
		{
			RunGameBoardPuzzle.NumberOfTurns--;
		}
		
	}
	
	/// <summary>
	/// Same swap as ReplaceWithDeadBlock, but with no renaming, sound, tutorial or turn change;
	/// GamePieceName takes the new instance's name.
	/// </summary>
	public void ReplaceWithBurntBlock(GamePiece gamePiece)
	{
		ObjectPoolManager.DestroyPooled(gamePiece.Piece.gameObject);
		
		GameObject newBlock = ObjectPoolManager.CreatePooled(RunGameBoardObjects.burntGamePiecePrefab, gamePiece.Piece.position, Quaternion.identity);
				
		newBlock.transform.parent = RunGameBoardObjects.GamePieceContainer;
				
		gamePiece.Piece = newBlock.transform;
		gamePiece.GamePieceName = gamePiece.Piece.name;
		gamePiece.TheBlock = gamePiece.Piece.GetComponent<Block>();
		gamePiece.LightningAnchor = null;
	}
	
	/// <summary>
	/// Flags are tested in a fixed order, and the first one set wins. Returning true stops
	/// StartChain from opening a chain.
	/// </summary>
	private bool RunBlockSelectPowerUp()
	{
		if(RunGameBoardObjects.Powerup_PickOneColour)
		{
			RunGameBoardObjects.Powerup_PickOneColourGP = RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
			return true;
		}
		else if(RunGameBoardObjects.Powerup_Xblocks)
		{
			RunGameBoardObjects.Powerup_XblocksGP = RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
			return true;
		}
		else if(RunGameBoardObjects.Powerup_BombBlock)
		{
			RunGameBoardObjects.Powerup_BombBlockGP = RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
			return true;
		}
		else if(RunGameBoardObjects.Powerup_FireBlock)
		{
			RunGameBoardObjects.Powerup_FireBlockGP = RunGameBoardObjects.GamePieces.Find(g => g.GamePieceName == _hit.transform.name);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Once Timer is below zero, an anchor that moved less than 1 unit since the last check ends
	/// the chain as good. Moving 0.4 units ends it; moving 2 units grants another 0.5 seconds and
	/// records the new position.
	/// </summary>
	private void CheckTime()
	{
		if(RunGameBoardObjects.Timer < 0)
		{		
			if(Vector3.Distance(RunGameBoardObjects.AnchorPoint.position, _previousCurPosition) < _minDistanceToMoveFinger)
			{
				DestroyChain(true, false);
			}
			else
			{
				RunGameBoardObjects.Timer = _maximumPauseTime;
				_previousCurPosition = RunGameBoardObjects.AnchorPoint.position;
			}
		}
	}
	
	private void CheckDistance()
	{
		// Draw mode measures from the last chained piece to the anchor's new position.
		if(Vector3.Distance(RunGameBoardObjects.LastSelectedGamePiece.Piece.position,
			_curPosition) > _cutOffRadius)
		{
			DestroyChain(true, false);
		}
	}
	
	/// <summary>
	/// Tap version: returns false when it ended the chain, so the caller skips linking.
	/// </summary>
	private bool CheckDistance(Vector3 currentPosition)
	{
		if(Vector3.Distance(RunGameBoardObjects.LastSelectedGamePiece.Piece.position,
			currentPosition) > _cutOffRadius)
		{
			DestroyChain(true, false);
			return false;
		}
		
		return true;
	}
	
	private bool DetectIfProperMove(bool smallTrigger)
	{
		//if its not the same as the last one, and not already in the chain..
		if(RunGameBoardObjects.CurrentSelectedGamePiece != RunGameBoardObjects.LastSelectedGamePiece 
			&& !RunGameBoardObjects.CurrentSelectedGamePiece.InChain)
		{
			// A link needs a matching shape or colour, and centres less than 6 units apart: a red
			// square after a blue square links by shape, but a red circle after a blue square does
			// not.
			if((RunGameBoardObjects.LastSelectedGamePiece.Piece.GetComponent<Block>().TheBlockShape 
				== RunGameBoardObjects.CurrentSelectedGamePiece.Piece.GetComponent<Block>().TheBlockShape
				|| RunGameBoardObjects.LastSelectedGamePiece.Piece.GetComponent<Block>().TheBlockColor 
				== RunGameBoardObjects.CurrentSelectedGamePiece.Piece.GetComponent<Block>().TheBlockColor)
				&& Vector3.Distance(RunGameBoardObjects.LastSelectedGamePiece.Piece.position, 
					RunGameBoardObjects.CurrentSelectedGamePiece.Piece.position) < 6)
			{
				// The new piece's bolt goes to the anchor, and the previous piece's bolt is
				// redirected to the new piece, drawing the chain segment by segment.
				RunGameBoardObjects.CurrentSelectedGamePiece.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target =
					RunGameBoardObjects.AnchorPoint;
			
				RunGameBoardObjects.CurrentSelectedGamePiece.InChain = true;
				
				RunGameBoardObjects.LastSelectedGamePiece.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target =
					RunGameBoardObjects.CurrentSelectedGamePiece.LightningAnchor;
				
				RunGameBoardObjects.LastSelectedGamePiece = RunGameBoardObjects.CurrentSelectedGamePiece;
				
				_humEffect.HumPlay();

				_soundController.SoundBlockSelect(RunGameBoardObjects.Pitch);
				RunGameBoardObjects.Pitch = RunGameBoardObjects.Pitch + RunGameBoardObjects.PitchIncreaseAmount;
		
				RunGameBoardObjects.Timer = _maximumPauseTime;
		
				_score.MultiplierCheck();
				RunGameBoardObjects.BlocksInCurrentChain++;
			}		
			else
			{
				// On the confirming pass a mismatch fails the chain; on the first pass it returns
				// true to request that confirmation.
				if(smallTrigger)
				{
					DestroyChain(false, false);
				}
				else
				{
					return true;
				}
			}
		}
		else if(RunGameBoardObjects.CurrentSelectedGamePiece == RunGameBoardObjects.FirstSelectedGamePiece 
			&& RunGameBoardObjects.CurrentSelectedGamePiece != RunGameBoardObjects.LastSelectedGamePiece)
		{
			RunGameBoardObjects.LastSelectedGamePiece.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target =
						RunGameBoardObjects.CurrentSelectedGamePiece.LightningAnchor;
			
			_surroundedBlocks.SelectSurroundedBlocks();
		}
		
		return false;
	}
}
