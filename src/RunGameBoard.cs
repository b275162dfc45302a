using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the board in the Timed, Freeplay and Arcade modes as RunGameBoardPuzzle does in Puzzle
/// mode: the player's chain input, the spawn timer, gravity, seating after an explosion, the
/// Arcade levels and the end of a Freeplay or Arcade game. Timed mode ends in HUDController.
/// </summary>
public class RunGameBoard : MonoBehaviour
{
	private RunGameBoardFunctions _runGameBoardFunctions;
	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private EndOfGameBehaviours _endOfGameBehaviours;
	private HUDController _hudController;
	private DisplayAccomplishmentText _displayText;
	private bool _gameOver = false;

	public void Start ()
	{
		_runGameBoardFunctions = transform.GetComponent<RunGameBoardFunctions>();
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_endOfGameBehaviours = transform.GetComponent<EndOfGameBehaviours>();
		_hudController = GameObject.Find("HUD").GetComponent<HUDController>();
		_displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();
	}

	private bool BoardMode()
	{
		return GameState.CurrentGameMode == GameState.GameMode.Timed || GameState.CurrentGameMode == GameState.GameMode.Freeplay
			|| GameState.CurrentGameMode == GameState.GameMode.Arcade;
	}

	public void Update ()
	{
		if(BoardMode() && !_gameOver && GameState.CurrentMovementSituation == GameState.MovementSituation.Down)
		{
			if(GameState.CurrentPlayState == GameState.PlayState.Waiting)
			{
				if (Input.GetMouseButtonDown(0))
				{
					_runGameBoardUserFunctions.StartChain();
				}
			}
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

	public void FixedUpdate()
	{
		if(!BoardMode())
			return;
		switch(GameState.CurrentMovementSituation)
		{
		case GameState.MovementSituation.Down:
			// Nothing else counts these: the spawn odds read the seconds, the chain input the timer.
			RunGameBoardObjects.TotalSecondsElapsed += Time.fixedDeltaTime;
			RunGameBoardObjects.Timer -= Time.fixedDeltaTime;
			if(!_gameOver)
			{
				RunGameBoardObjects.TimeTillNextSpawn -= Time.fixedDeltaTime;
				if(RunGameBoardObjects.TimeTillNextSpawn <= 0)
					_runGameBoardFunctions.AddGamePiece();
			}
			_runGameBoardFunctions.AssignGamePieceToSnappingBox();
			_runGameBoardFunctions.MoveGamePieces();
			if(GameState.CurrentGameMode == GameState.GameMode.Arcade
				&& RunGameBoardObjects.BlocksDestroyed >= RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel)
				NextArcadeLevel();
			if(GameState.CurrentGameMode != GameState.GameMode.Timed && !_gameOver && GameState.CurrentPlayState == GameState.PlayState.Waiting)
				CheckEndOfGame();
			break;
		case GameState.MovementSituation.None:
			if(GameState.ExplosionOccuring)
			{
				GameState.ExplosionTimer -= Time.fixedDeltaTime;
				if(GameState.ExplosionTimer <= 0)
				{
					GameState.ExplosionOccuring = false;
					GameState.CurrentMovementSituation = GameState.MovementSituation.Down;
					foreach (GamePiece gp in RunGameBoardObjects.GamePieces)
					{
						gp.Piece.rigidbody.isKinematic = true;
					}
					// Pieces a bomb blew apart keep their slots.
					if (!GameState.BombBlockExplosionOccuring)
						_runGameBoardFunctions.PostExplosionSnappingBoxAssignment();

					GameState.BombBlockExplosionOccuring = false;
				}
			}
			break;
		case GameState.MovementSituation.PreGame:
			_runGameBoardFunctions.MoveGamePieces();
			break;
		}
	}

	/// <summary>
	/// Every slot starts free; an Arcade game starts at the level its last game over left
	/// (LevelArcadeMode 1), the goal and spawn interval set from it.
	/// </summary>
	public void MakeBoard()
	{
		_gameOver = false;
		RunGameBoardObjects.GamePieces.Clear();
		RunGameBoardObjects.EmptyBoxColliders.Clear();
		foreach (SnappingBoxCollider snap in RunGameBoardObjects.SnappingBoxColliders)
		{
			snap.HoldingGamePiece = false;
			RunGameBoardObjects.EmptyBoxColliders.Add(snap);
		}
		RunGameBoardObjects.BlocksDestroyed = 0;
		if(GameState.CurrentGameMode == GameState.GameMode.Arcade)
		{
			RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel = RunGameBoardObjects.LevelArcadeMode;
			RunGameBoardObjects.TotalTimeBetweenBlockSpawnsArcadeMode = RunGameBoardObjects.LevelArcadeMode;
			_hudController.ResetArcadeGoalBar();
		}
	}

	/// <summary>
	/// The goal met: one level up, a goal of 15 more blocks, spawns 0.1 s faster, "LEVEL n".
	/// </summary>
	private void NextArcadeLevel()
	{
		RunGameBoardObjects.LevelArcadeMode++;
		RunGameBoardObjects.BlocksNeededToCompleteArcadeLevel = RunGameBoardObjects.LevelArcadeMode;
		RunGameBoardObjects.TotalTimeBetweenBlockSpawnsArcadeMode = RunGameBoardObjects.LevelArcadeMode;
		RunGameBoardObjects.TimeBetweenGamePieceSpawns = RunGameBoardObjects.TotalTimeBetweenBlockSpawnsArcadeMode;
		RunGameBoardObjects.BlocksDestroyed = 0;
		_hudController.ResetArcadeGoalBar();
		_displayText.ShowLevel();
		_displayText.ShowRewardText();
	}

	/// <summary>
	/// On a full board (no slot free, the test AddGamePiece spawns by) the game ends: in Arcade, or
	/// with a piece left waiting off the board, the screen has filled; with no chain left to make,
	/// no moves.
	/// </summary>
	private void CheckEndOfGame()
	{
		if(RunGameBoardObjects.EmptyBoxColliders.Find(b => !b.HoldingGamePiece) != null)
			return;
		if(GameState.CurrentGameMode == GameState.GameMode.Arcade || RunGameBoardObjects.GamePieces.Exists(g => g.SnappingBoxName == "Wait"))
		{
			_gameOver = true;
			StartCoroutine(_endOfGameBehaviours.GameOverEffects());
		}
		else if(!MoveLeft())
		{
			_gameOver = true;
			StartCoroutine(_endOfGameBehaviours.NoMovesEffects());
		}
	}

	/// <summary>
	/// A move is left while ConnectionsBeforeChainDestroys (4) pieces with a lightning anchor can be
	/// chained, each linked to the one before as DetectIfProperMove links them.
	/// </summary>
	private bool MoveLeft()
	{
		RunGameBoardObjects.GamePiecesEndGameCheck = RunGameBoardObjects.GamePieces.FindAll(g => g.LightningAnchor != null);
		foreach (GamePiece a in RunGameBoardObjects.GamePiecesEndGameCheck)
		{
			RunGameBoardObjects.GamePiecesEndGameCheck1 = Links(a);
			foreach (GamePiece b in RunGameBoardObjects.GamePiecesEndGameCheck1)
			{
				RunGameBoardObjects.GamePiecesEndGameCheck2 = Links(a, b);
				foreach (GamePiece c in RunGameBoardObjects.GamePiecesEndGameCheck2)
				{
					RunGameBoardObjects.GamePiecesEndGameCheck3 = Links(a, b, c);
					if(RunGameBoardObjects.GamePiecesEndGameCheck3.Count > 0)
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The pieces the chain's last piece links to: same shape or colour, under 6 apart, not in the chain.
	/// </summary>
	private List<GamePiece> Links(params GamePiece[] chain)
	{
		GamePiece last = chain[chain.Length - 1];
		RunGameBoardObjects.GamePiecesEndGameCheckExclude = new List<GamePiece>(chain);
		return RunGameBoardObjects.GamePiecesEndGameCheck.FindAll(g => !RunGameBoardObjects.GamePiecesEndGameCheckExclude.Contains(g)
			&& (g.TheBlock.TheBlockShape == last.TheBlock.TheBlockShape || g.TheBlock.TheBlockColor == last.TheBlock.TheBlockColor)
			&& Vector3.Distance(g.SnappingBox.Position, last.SnappingBox.Position) < 6);
	}
}
