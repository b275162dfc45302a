/*
 * Manages the row of power-up slots in the HUD. OnEnable builds one HUDPowerUp per slot from
 * GameState.SelectedConsumableItems and puts a pooled, spinning piece in each filled slot;
 * OnDisable returns the pieces and resets the selection. A slot's button click runs
 * ExecutePowerUp, which sets the shared GameState.ConsumePowerUp to Waiting and fires a board
 * effect. ConsumePowerUp then polls that state until the effect reports Consume or Cancel. The
 * state works as a lock, because clicks only go ahead while it is Complete. The remaining
 * coroutines and FillEmptyPowerUpSpots move blocks into free slots or down toward the score.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using DataContracts;
using System.Collections.Generic;

public partial class HUDPowerUpController : MonoBehaviour 
{
	#region Private Member Variables
	/// <summary>
	/// One entry per HUD slot, in slot order, so index 0 is the slot Powerup1_Click uses. It is
	/// rebuilt in OnEnable and cleared in OnDisable.
	/// </summary>
	private List<HUDPowerUp> _HUDPowerUps = new List<HUDPowerUp>();
	private PopulatePowerUpList _populatePowerUpList;
	private Transform _gameBoard;
	/// <summary>
	/// Target point that MysteryBlockFlyout moves a block to.
	/// </summary>
	private Transform _mysteryBlockFlyoutSpot;
	/// <summary>
	/// Single shared holder that AddExtraMysteryBlocksToScore moves each listed block on; it is
	/// hidden whenever no block is being animated.
	/// </summary>
	private Transform _powerUpBlock;
	private DisplayAccomplishmentText _displayText;
	private Camera _camera;
	private SoundController _soundController;
	private Score _score;
	#endregion
	#region Public Member Variables
	/// <summary>
	/// Scene slots in order. OnEnable indexes these up to GameState.MaxPowerUpCount, so the array
	/// needs at least that many entries, and the click handlers assume at least three slots.
	/// </summary>
	public GameObject[] powerUpSpots;
	#endregion

	#region Unity MonoBehaviour Methods
	public void Start()
	{
		// Needs an object tagged MainCamera that carries a Camera; the display text and sound
		// controller are looked up on that camera.
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
		_soundController = _camera.GetComponent<SoundController>();
	}

	public void FixedUpdate() 
	{
		// The flag is cleared before the coroutine starts, so one detection starts the handling
		// once instead of on every physics step.
		if(GameState.MysteryBlocksFound)
		{
			GameState.MysteryBlocksFound = false;
			StartCoroutine(DealWithMistryBlocksAndBombBlocks());
		}
	}

	public void OnEnable()
	{
		// Lookups are cached across enable cycles, so only the first enable pays for
		// GameObject.Find. Each named object must exist at that point, or the following .transform
		// or GetComponent call throws on the null result.
		if(_populatePowerUpList == null)
		{
			_populatePowerUpList = GameObject.Find("Panel (PowerUps)").GetComponent<PopulatePowerUpList>();
		}
		if(_gameBoard == null)
		{
			_gameBoard = GameObject.Find("Game Board").transform;
		}
		if(_mysteryBlockFlyoutSpot == null)
		{
			_mysteryBlockFlyoutSpot = GameObject.Find("MysteryBlockFlyoutSpot").transform;
		}
		if(_powerUpBlock == null)
		{
			_powerUpBlock = GameObject.Find("HUD/Powerups/PowerUpBlockMysteryFlyInHolder").transform;
		}
		// The shared holder stays hidden until AddExtraMysteryBlocksToScore shows it.
		_powerUpBlock.gameObject.active = false;

		if(GameState.CurrentGameMode != GameState.GameMode.Puzzle || GameState.CurrentGameMode != GameState.GameMode.MainMenu)
		{
			if(_score == null)
			{
				_score = GameObject.Find("HUD/Score").GetComponent<Score>();

			}
		}

		// Slot meshes are hidden, so only the spawned pieces are visible.
		foreach(GameObject powerUpSpot in powerUpSpots)
		{
			powerUpSpot.GetComponent<MeshRenderer>().enabled = false;
		}

		// Example with MaxPowerUpCount 3 and two selected items: slots 0 and 1 get the items and
		// the handlers Powerup1_Click and Powerup2_Click, and slot 2 gets no consumable and an
		// empty method name.
		_HUDPowerUps.Clear();
		for(int index = 0; index < GameState.MaxPowerUpCount; index++)
		{
			HUDPowerUp hudPowerUp = new HUDPowerUp();
			hudPowerUp.PowerUpSpot = powerUpSpots[index].transform;
			hudPowerUp.PowerUpBlock = powerUpSpots[index].transform.FindChild("PowerUpBlock");
			hudPowerUp.AtSpot = true;
			if(index < GameState.SelectedConsumableItems.Count)
			{
				hudPowerUp.Consumable = GameState.SelectedConsumableItems[index];
				hudPowerUp.PowerUpSpot.GetComponent<UIActionBtn>().methodToInvoke = "Powerup" + (index + 1) + "_Click";
			}
			else
			{
				hudPowerUp.Consumable = null;
				hudPowerUp.PowerUpSpot.GetComponent<UIActionBtn>().methodToInvoke = string.Empty;
			}
			_HUDPowerUps.Add(hudPowerUp);
		}

		foreach(HUDPowerUp hudPowerUp in _HUDPowerUps)
		{
			if(hudPowerUp.Consumable != null)
			{
				Vector3 randomRotation = new Vector3(UnityEngine.Random.Range(0.1f,0.5f),
				                                     UnityEngine.Random.Range(-0.1f,-0.5f),
				                                     UnityEngine.Random.Range(0.1f,0.5f));

				// Each filled slot's block gets a random constant torque, so the pieces spin out
				// of step with each other.
				hudPowerUp.PowerUpBlock.GetComponent<ConstantForce>().torque = randomRotation;
				// The piece prefab is matched to the consumable by name. A name with no match
				// leaves powerUpPiece null, and the next line then throws.
				PowerUpPiece powerUpPiece = _populatePowerUpList.powerUpPieces.Find(p => p.name == hudPowerUp.Consumable.Name);
				GameObject createdPowerUpPiece = ObjectPoolManager.CreatePooled(powerUpPiece.transform.gameObject, 
				                                                              hudPowerUp.PowerUpBlock.transform.position,
				                                                              hudPowerUp.PowerUpBlock.transform.rotation);
				// Parenting to the block makes the piece spin with it. Scale is reset to 1 after
				// parenting.
				createdPowerUpPiece.transform.parent = hudPowerUp.PowerUpBlock.transform;
				createdPowerUpPiece.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

				//Used to display the power in the correct layer
				Transform[] childrenTransforms = createdPowerUpPiece.GetComponentsInChildren<Transform>();
				foreach (Transform childTransform in childrenTransforms)
				{
					childTransform.gameObject.layer = 14;
				}
				hudPowerUp.PowerUpPiece = createdPowerUpPiece.transform;
			}
		}
		// Complete is the state the click handlers require, so power-ups become usable only after
		// setup finishes.
		GameState.ConsumePowerUp = ConsumePowerUpState.Complete;
	}


	public void OnDisable()
	{
		// Pieces go back to the pool instead of being destroyed, so they can be reused on the next
		// enable.
		foreach(HUDPowerUp hudPowerUp in _HUDPowerUps)
		{
			if(hudPowerUp.PowerUpPiece != null)
			{
				ObjectPoolManager.DestroyPooled(hudPowerUp.PowerUpPiece.gameObject);
			}
		}

		_HUDPowerUps.Clear();
		// Clearing the selection and setting Waiting means clicks are refused until the next
		// OnEnable sets Complete again.
		GameState.SelectedConsumableItems.Clear();
		GameState.ConsumePowerUp = ConsumePowerUpState.Waiting;
	}
	#endregion

	#region calls from UI shit
	/// <summary>
	/// Runs only while a movement situation is active and no other power-up is pending. The effect
	/// fires at once, and ConsumePowerUp then waits for its outcome.
	/// </summary>
	public void Powerup1_Click()
	{
		if(GameState.CurrentMovementSituation != GameState.MovementSituation.None
			&& GameState.ConsumePowerUp == ConsumePowerUpState.Complete)
		{
			ExecutePowerUp(_HUDPowerUps[0]);
			StartCoroutine(ConsumePowerUp(_HUDPowerUps[0]));
		}
	}

	/// <summary>
	/// Same as Powerup1_Click, for slot index 1.
	/// </summary>
	public void Powerup2_Click()
	{
		if(GameState.CurrentMovementSituation != GameState.MovementSituation.None
			&& GameState.ConsumePowerUp == ConsumePowerUpState.Complete)
		{
			ExecutePowerUp(_HUDPowerUps[1]);
			StartCoroutine(ConsumePowerUp(_HUDPowerUps[1]));
		}
	}

	/// <summary>
	/// Same as Powerup1_Click, for slot index 2.
	/// </summary>
	public void Powerup3_Click()
	{
		if(GameState.CurrentMovementSituation != GameState.MovementSituation.None
			&& GameState.ConsumePowerUp == ConsumePowerUpState.Complete)
		{
			ExecutePowerUp(_HUDPowerUps[2]);
			StartCoroutine(ConsumePowerUp(_HUDPowerUps[2]));
		}
	}
	#endregion

	#region Power Up Moving Methods
	/// <summary>
	/// Sets the state to Waiting before firing the effect. The effect code is then expected to set
	/// Consume or Cancel, which ConsumePowerUp waits for.
	/// </summary>
	private void ExecutePowerUp(HUDPowerUp hudPowerUp)
	{
		// Repeats the click check, so a direct call cannot start a second effect while one is
		// pending. Consumable must not be null, because its Name is read without a guard.
		if(GameState.ConsumePowerUp == ConsumePowerUpState.Complete)
		{
			GameState.ConsumePowerUp = ConsumePowerUpState.Waiting;
			switch(hudPowerUp.Consumable.Name)
			{
			case "mysteryblock":
				_displayText.ShowPUpTextMystery();
                // The mystery counter is raised in every mode, unlike the named counters below,
                // which skip Puzzle mode.
                GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Mystery.Value++;
                GameObject.Find("Achievements").GetComponentInChildren<Stats>()._powerupsUsed++;	// used for quests.   
			if(GameState.CurrentGameMode == GameState.GameMode.Timed)
				{
				// Random.Range with ints excludes the upper bound, so this gives 1 to 9. Case 6 is
				// the time bonus, and every effect after it sits one number higher than in the
				// branch below.
				int mysteryBlockOptions = Random.Range(1,10);
				switch(mysteryBlockOptions)
				{
				case 1:
					_gameBoard.GetComponent<PowerUpRandomize>().PowerUp_Randomize();
					break;
				case 2:
					_gameBoard.GetComponent<PowerUpClearOneColour>().PowerUp_ClearOneColour();
					break;
				case 3:
					_gameBoard.GetComponent<PowerUpScoreMultiplier>().PowerUp_ScoreMultiplier(hudPowerUp);
					break;
				case 4:
					_gameBoard.GetComponent<PowerUpBlackHole>().PowerUp_BlackHole();
					break;
				case 5:
					_gameBoard.GetComponent<PowerUpXBlocks>().PowerUp_Xblocks();
					break;
				case 6:
					_gameBoard.GetComponent<PowerUpTimeBonus>().PowerUp_TimeBonus();
					break;
				case 7:
					_gameBoard.GetComponent<PowerUpFireBlock>().PowerUp_FireBlock();
					break;
				case 8:
					_gameBoard.GetComponent<PowerUpBombBlock>().PowerUp_BombBlock();
					break;
				case 9:
					_gameBoard.GetComponent<PowerUpNuke>().PowerUp_Nuke();
					break;	
				}
				}
				else
				{
					// Gives 1 to 8 because outside Timed mode the time bonus is left out of the
					// list.
					int mysteryBlockOptions = Random.Range(1,9);
					switch(mysteryBlockOptions)
					{
					case 1:
						_gameBoard.GetComponent<PowerUpRandomize>().PowerUp_Randomize();
						break;
					case 2:
						_gameBoard.GetComponent<PowerUpClearOneColour>().PowerUp_ClearOneColour();
						break;
					case 3:
						_gameBoard.GetComponent<PowerUpScoreMultiplier>().PowerUp_ScoreMultiplier(hudPowerUp);
						break;
					case 4:
						_gameBoard.GetComponent<PowerUpBlackHole>().PowerUp_BlackHole();
						break;
					case 5:
						_gameBoard.GetComponent<PowerUpXBlocks>().PowerUp_Xblocks();
						break;
					case 6:
						_gameBoard.GetComponent<PowerUpFireBlock>().PowerUp_FireBlock();
						break;
					case 7:
						_gameBoard.GetComponent<PowerUpBombBlock>().PowerUp_BombBlock();
						break;
					case 8:
						_gameBoard.GetComponent<PowerUpNuke>().PowerUp_Nuke();
						break;
				}
				}
				
				break;
			// Every non-mystery name counts toward the quest stat, even when it matches no case
			// below. An unmatched name fires no effect, so the state stays Waiting until
			// ConsumePowerUp times out and cancels.
			default:
                
				GameObject.Find("Achievements").GetComponentInChildren<Stats>()._powerupsUsed++;	// used for quests.   
                switch(hudPowerUp.Consumable.Name)
				{
				case "randomize":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Random.Value++;
                    }
					_gameBoard.GetComponent<PowerUpRandomize>().PowerUp_Randomize();
					break;
				case "clearonecolor":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Color.Value++;
                    }
					_gameBoard.GetComponent<PowerUpClearOneColour>().PowerUp_ClearOneColour();
					break;
				case "scoremultiplier":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Multiplier.Value++;
                    }
					_gameBoard.GetComponent<PowerUpScoreMultiplier>().PowerUp_ScoreMultiplier(hudPowerUp);
					break;
				case "blackhole":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25BlackHole.Value++;
                    }
					_gameBoard.GetComponent<PowerUpBlackHole>().PowerUp_BlackHole();
					break;
				case "xblock":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25XBlock.Value++;
                    }
					_gameBoard.GetComponent<PowerUpXBlocks>().PowerUp_Xblocks();
					break;
				case "timebonus":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Time.Value++;
                    }
					_gameBoard.GetComponent<PowerUpTimeBonus>().PowerUp_TimeBonus();
					break;
				case "fireblock":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Fire.Value++;
                    }
					_gameBoard.GetComponent<PowerUpFireBlock>().PowerUp_FireBlock();
					break;
				case "bombblock":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Blast.Value++;
                    }
					_gameBoard.GetComponent<PowerUpBombBlock>().PowerUp_BombBlock();
					break;
				case "nuke":
                    if (GameState.CurrentGameMode != GameState.GameMode.Puzzle)
                    {
                        GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach25Nuke.Value++;
                    }
					_gameBoard.GetComponent<PowerUpNuke>().PowerUp_Nuke();
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Waits for the effect to finish, for up to about 10 seconds of game time before it cancels
	/// and turns the effect's block pick off. The item is only spent and removed on Consume.
	/// </summary>
	private IEnumerator ConsumePowerUp(HUDPowerUp hudPowerUp)
	{
		// Time.time is scaled game time, so the timeout does not advance while the time scale is
		// 0.
		var startTime = Time.time;
		while(GameState.ConsumePowerUp == ConsumePowerUpState.Waiting)
		{
			yield return null;
			// After 10 s the wait gives up. Setting Cancel ends the loop, and the four
			// RunGameBoardObjects flags are cleared along with it.
			if(Time.time - startTime > 10f)
			{
				GameState.ConsumePowerUp = ConsumePowerUpState.Cancel;
				RunGameBoardObjects.Powerup_BombBlock = false;
				RunGameBoardObjects.Powerup_PickOneColour = false;
				RunGameBoardObjects.Powerup_Xblocks = false;
				RunGameBoardObjects.Powerup_FireBlock = false;
			}
		}
			
		// Cancel skips this whole block, so the slot keeps its item and its piece.
		if(GameState.ConsumePowerUp == ConsumePowerUpState.Consume)
		{
			// Puzzle mode does not spend from the purchased stock, but the item still leaves this
			// level's selection.
			if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
			{
				PurchaseItems.RemoveConsumable(hudPowerUp.Consumable.Name, 1);
			}
			GameState.SelectedConsumableItems.Remove(hudPowerUp.Consumable);
			ObjectPoolManager.DestroyPooled(hudPowerUp.PowerUpPiece.gameObject);
			hudPowerUp.PowerUpPiece = null;
			//Have to even stuff up
			for(int index = 0; index < _HUDPowerUps.Count - 1; index ++)
			{
				if(_HUDPowerUps[index].PowerUpPiece == null && _HUDPowerUps[index + 1].PowerUpPiece != null)
				{
					_HUDPowerUps[index].PowerUpPiece = _HUDPowerUps[index + 1].PowerUpPiece;
					_HUDPowerUps[index].AtSpot = false;
					_HUDPowerUps[index].StartPosition = _HUDPowerUps[index].PowerUpPiece.position;
					_HUDPowerUps[index].Consumable = _HUDPowerUps[index + 1].Consumable;
					_HUDPowerUps[index].PowerUpPiece.transform.parent = _HUDPowerUps[index].PowerUpBlock;
					_HUDPowerUps[index + 1].PowerUpPiece = null;
					_HUDPowerUps[index + 1].Consumable = null;
				}
			}

			// Empty slots lose their click handler and count as settled, so only moved pieces keep
			// the animation loop running. A filled slot keeps the handler name for its own index,
			// which now acts on whatever item was shifted into it.
			foreach(HUDPowerUp checkHUDPowerUp in _HUDPowerUps)
			{
				if(checkHUDPowerUp.PowerUpPiece == null)
				{
					checkHUDPowerUp.PowerUpSpot.GetComponent<UIActionBtn>().methodToInvoke = string.Empty;
					checkHUDPowerUp.AtSpot = true;
				}
			}

			// The slide lasts 0.5 s. time/originalTime falls from 1 to 0, so Lerp moves the piece
			// from StartPosition to the block; once time goes negative, Lerp clamps to the block
			// position.
			float time = 0.5f;
			float originalTime = time;

			while(_HUDPowerUps.Find(h => h.AtSpot == false) != null)
			{
				time -= Time.deltaTime;

				foreach(HUDPowerUp powerUpSlot in _HUDPowerUps)
				{
					if(powerUpSlot.PowerUpPiece != null)
					{
						if(powerUpSlot.PowerUpPiece.position != powerUpSlot.PowerUpBlock.position)
						{
							// Within 0.1 units the piece snaps onto the block, and the next
							// frame's equality check then marks the slot AtSpot.
							if(Vector3.Distance(powerUpSlot.PowerUpPiece.position, powerUpSlot.PowerUpBlock.position) > 0.1f)
							{
								powerUpSlot.PowerUpPiece.position = Vector3.Lerp(powerUpSlot.PowerUpBlock.position
								                                                 , powerUpSlot.StartPosition
								                                                 ,time/originalTime);
							}
							else
							{
								powerUpSlot.PowerUpPiece.position = powerUpSlot.PowerUpBlock.position;
							}
						}
						else 
						{
							powerUpSlot.AtSpot = true;
						}
					}
				}
				yield return null;
			}
		}
		// Reached after Consume, Cancel or timeout alike, which reopens the click handlers.
		GameState.ConsumePowerUp = ConsumePowerUpState.Complete;
	}
	#endregion
	
	#region RandomShitAddingToHUB

	/// <summary>
	/// Slides a block from its current spot to the flyout spot over about 0.5 s, snapping into
	/// place once within 0.075 units. The loop ends when the two positions match.
	/// </summary>
	private IEnumerator MysteryBlockFlyout(GameObject mysteryBlock)
	{
		float time = 0.5f;
		float originalTime = time;
		Vector3 startPostition = new Vector3(mysteryBlock.transform.position.x, mysteryBlock.transform.position.y, mysteryBlock.transform.position.z);

		while(mysteryBlock.transform.position != _mysteryBlockFlyoutSpot.position)
		{
			time -= Time.deltaTime;

			if(Vector3.Distance(mysteryBlock.transform.position, _mysteryBlockFlyoutSpot.position) > 0.075f)
			{
				mysteryBlock.transform.position = Vector3.Lerp(_mysteryBlockFlyoutSpot.position, startPostition, time/originalTime);
			}
			else
			{
				mysteryBlock.transform.position = _mysteryBlockFlyoutSpot.position;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Moves the slot's piece from its StartPosition onto the slot's block over about 0.3 s, then
	/// marks the slot settled. StartPosition must be set beforehand, as FillEmptyPowerUpSpots does.
	/// </summary>
	private IEnumerator MysteryBlockFlyIntoHUD(HUDPowerUp mysteryBlockPowerUp)
	{
		float time = 0.3f;
		float originalTime = time;

		while(mysteryBlockPowerUp.PowerUpPiece.position != mysteryBlockPowerUp.PowerUpBlock.position)
		{
			time -= Time.deltaTime;

			if(Vector3.Distance(mysteryBlockPowerUp.PowerUpPiece.position, mysteryBlockPowerUp.PowerUpBlock.position) > 0.1f)
			{
				mysteryBlockPowerUp.PowerUpPiece.position = Vector3.Lerp(mysteryBlockPowerUp.PowerUpBlock.position
				                                           , mysteryBlockPowerUp.StartPosition
				                                           ,time/originalTime);
			}
			else
			{
				mysteryBlockPowerUp.PowerUpPiece.position = mysteryBlockPowerUp.PowerUpBlock.position;
			}
			yield return null;
		}
		mysteryBlockPowerUp.AtSpot = true;
	}

	/// <summary>
	/// Puts each given block into the first slot that has no piece. A block that finds a free slot
	/// is added to the delete list, and its consumable is added to stock and to the selection. Its
	/// piece is placed 10 units left of the slot with AtSpot false, ready to slide in. Blocks that
	/// remain once every slot is full are not added to the delete list.
	/// </summary>
	private void FillEmptyPowerUpSpots(List<HUDPowerUp> localMysteryBlocksSurrounded, List<HUDPowerUp> localMysteryBlocksSurroundedToDelete)
	{
		foreach(HUDPowerUp mysteryBlockPowerUp in localMysteryBlocksSurrounded)
		{

			HUDPowerUp emptyPowerUp = this._HUDPowerUps.Find(u => u.PowerUpPiece == null);
			if(emptyPowerUp != null)
			{
				localMysteryBlocksSurroundedToDelete.Add(mysteryBlockPowerUp);
				PurchaseItems.AddConsumable(mysteryBlockPowerUp.Consumable.Name, 1);
				GameState.SelectedConsumableItems.Add(mysteryBlockPowerUp.Consumable);
				emptyPowerUp.PowerUpPiece = mysteryBlockPowerUp.PowerUpPiece;
				emptyPowerUp.AtSpot = false;
				emptyPowerUp.StartPosition = new Vector3(emptyPowerUp.PowerUpSpot.position.x - 10f, 
				                                         emptyPowerUp.PowerUpSpot.position.y,
				                                         emptyPowerUp.PowerUpSpot.position.z);
				emptyPowerUp.Consumable = mysteryBlockPowerUp.Consumable;
				emptyPowerUp.PowerUpPiece.transform.parent = emptyPowerUp.PowerUpBlock;
				emptyPowerUp.PowerUpPiece.position = emptyPowerUp.StartPosition;
				// The handler name follows the slot index, so a free slot at index 1 gets
				// "Powerup2_Click".
				emptyPowerUp.PowerUpSpot.GetComponent<UIActionBtn>().methodToInvoke = "Powerup" + (this._HUDPowerUps.FindIndex(u => u == emptyPowerUp) + 1) + "_Click";

				Vector3 randomRotation = new Vector3(UnityEngine.Random.Range(0.1f,0.5f),
				                                     UnityEngine.Random.Range(-0.1f,-0.5f),
				                                     UnityEngine.Random.Range(0.1f,0.5f));
				
				emptyPowerUp.PowerUpBlock.GetComponent<ConstantForce>().torque = randomRotation;
				Transform[] childrenTransforms = emptyPowerUp.PowerUpPiece.GetComponentsInChildren<Transform>();
				foreach (Transform childTransform in childrenTransforms)
				{
					childTransform.gameObject.layer = 14;
				}
				
				emptyPowerUp.PowerUpPiece.localScale = new Vector3(1.0f,1.0f,1.0f);
			}
		}
	}

	/// <summary>
	/// Handles the given blocks one at a time, because the yields inside the loop hold the next
	/// block back until the previous one finishes. All reference points come from the last slot:
	/// with its block at (3, 2, 0), a block starts at (-7, -3, 0), slides to (3, -3, 0), pauses 1
	/// s, then drops to (3, -13, 0).
	/// </summary>
	private IEnumerator AddExtraMysteryBlocksToScore(List<HUDPowerUp> localMysteryBlocksSurrounded)
	{
		int lastPowerup = this._HUDPowerUps.Count - 1;
		Vector3 scoreAddingPosition = new Vector3(this._HUDPowerUps[lastPowerup].PowerUpBlock.position.x, 
		                                          this._HUDPowerUps[lastPowerup].PowerUpBlock.position.y - 5f,
		                                          this._HUDPowerUps[lastPowerup].PowerUpBlock.position.z);

		Vector3 finalScoreAddingPosition = new Vector3(scoreAddingPosition.x, scoreAddingPosition.y - 10f, scoreAddingPosition.z);

		foreach(HUDPowerUp mysteryBlockPowerUp in localMysteryBlocksSurrounded)
		{
			_powerUpBlock.gameObject.active = true;
			mysteryBlockPowerUp.StartPosition = new Vector3(scoreAddingPosition.x - 10f, scoreAddingPosition.y, scoreAddingPosition.z);
			// Every block is rebound to the single shared holder, so the blocks have to go one
			// after another. The piece is snapped onto the holder and parented to it, so it spins
			// with the holder's torque.
			mysteryBlockPowerUp.PowerUpBlock = _powerUpBlock;
			mysteryBlockPowerUp.PowerUpBlock.position = mysteryBlockPowerUp.StartPosition;
			mysteryBlockPowerUp.PowerUpPiece.position = mysteryBlockPowerUp.PowerUpBlock.position;
			mysteryBlockPowerUp.PowerUpPiece.transform.parent = mysteryBlockPowerUp.PowerUpBlock;

			Transform[] childrenTransforms = mysteryBlockPowerUp.PowerUpPiece.GetComponentsInChildren<Transform>();
			foreach (Transform childTransform in childrenTransforms)
			{
				childTransform.gameObject.layer = 14;
			}
			Vector3 torque = new Vector3(UnityEngine.Random.Range(0.1f,0.5f),
			                             UnityEngine.Random.Range(-0.6f,-0.9f),
			                             UnityEngine.Random.Range(0.1f,0.5f));
			
			mysteryBlockPowerUp.PowerUpBlock.GetComponent<ConstantForce>().torque = torque;
			mysteryBlockPowerUp.PowerUpPiece.localScale = new Vector3(1.0f,1.0f,1.0f);

			float time = 0.25f;
			float originalTime = time;

			// Slides over 0.25 s from StartPosition to the reference point, snapping once within
			// 0.1 units.
			while(mysteryBlockPowerUp.PowerUpBlock.position != scoreAddingPosition)
			{
				time -= Time.deltaTime;
				
				if(Vector3.Distance(mysteryBlockPowerUp.PowerUpBlock.position, scoreAddingPosition) > 0.1f)
				{
					mysteryBlockPowerUp.PowerUpBlock.position = Vector3.Lerp(scoreAddingPosition
					                                                         , mysteryBlockPowerUp.StartPosition
					                                                         ,time/originalTime);
				}
				else
				{
					mysteryBlockPowerUp.PowerUpBlock.position = scoreAddingPosition;
				}
				yield return null;
			}
		
			yield return new WaitForSeconds(1f);
			// The second slide starts from where the first one ended.
			mysteryBlockPowerUp.StartPosition = new Vector3(mysteryBlockPowerUp.PowerUpBlock.position.x,
			                                          mysteryBlockPowerUp.PowerUpBlock.position.y,
			                                          mysteryBlockPowerUp.PowerUpBlock.position.z);
			time = 0.25f;
			originalTime = time;
			while(mysteryBlockPowerUp.PowerUpBlock.position != finalScoreAddingPosition)
			{
				time -= Time.deltaTime;
				
				if(Vector3.Distance(mysteryBlockPowerUp.PowerUpBlock.position, finalScoreAddingPosition) > 0.1f)
				{
					mysteryBlockPowerUp.PowerUpBlock.position = Vector3.Lerp(finalScoreAddingPosition
					                                                         , mysteryBlockPowerUp.StartPosition
					                                                         ,time/originalTime);
				}
				else
				{
					mysteryBlockPowerUp.PowerUpBlock.position = finalScoreAddingPosition;
				}
				yield return null;
			}
			// The piece goes back to the pool once it reaches the final point.
			ObjectPoolManager.DestroyPooled(mysteryBlockPowerUp.PowerUpPiece.gameObject);
			// The holder is reset and hidden after each block, and the next block shows it again.
			_powerUpBlock.position = new Vector3(scoreAddingPosition.x - 10f, scoreAddingPosition.y , scoreAddingPosition.z);

			_powerUpBlock.gameObject.active = false;
			// Any name other than "mysteryblock" is credited as a bomb score.
			if(mysteryBlockPowerUp.PowerUpName == "mysteryblock")
			{
				_score.UpdateMysteryScore();
			}
			else
			{
				_score.UpdateBombScore();
			}
		}
	}
	#endregion
}
