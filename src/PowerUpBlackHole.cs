/*
 * Runs the black hole power-up: pieces around column 3, rows 4 and 5, are pulled into a black hole
 * effect and destroyed, ending in an explosion. Start caches the board and sound components and
 * runs SpinUpParticles, which briefly enables the black hole object so its four pull points can be
 * found by name. PowerUp_BlackHole starts Run_PowerUp_BlackHole. That coroutine waits until
 * movement is not None, then sets None itself, gathers the target pieces in three rings and starts
 * one falling coroutine per piece. Each falling coroutine moves its piece to a random pull point
 * and then passes it to DestroyGamePiece.
 */
using UnityEngine;
using System;
using DataContracts;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RunGameBoard))]
public class PowerUpBlackHole : MonoBehaviour {
	
	//Public Members
	public GameObject blackHolePrefab;
	
	//Private Members
	private RunGameBoardUserFunctions _runGameBoardUserFunctions;
	private SoundController _soundController;
	private Camera _camera;
	private Transform _blackHolePHome;
	private Transform _blackHolePFace;
	private DisplayAccomplishmentText _displayText;
	private List<Transform> _blackHolePoints = new List<Transform>();
	
	public void Start()
	{
		_runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();
		_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		_soundController = _camera.GetComponent<SoundController>();
		_displayText = _camera.GetComponentInChildren<DisplayAccomplishmentText>();
		StartCoroutine(SpinUpParticles());
	}
	
	public void PowerUp_BlackHole()
	{	
		if(GameState.CurrentMovementSituation != GameState.MovementSituation.None)
		{
			_soundController.SoundVoiceBlackHole();
			_displayText.ShowPUpTextBlackHole();
			StartCoroutine(Run_PowerUp_BlackHole());
		}
	}
	
	//Coroutine
	private IEnumerator SpinUpParticles()
	{
		// GameObject.Find only returns active objects, so the prefab is enabled while its points
		// are looked up and hidden again after 3 seconds.
		blackHolePrefab.SetActiveRecursively(true);
		_blackHolePHome = GameObject.Find("BlackHole/PHome").transform;
		// i runs from 1 to 4, giving four points, P1 to P4; the falling coroutine picks index 0 to
		// 3 from this list.
		for(int i = 1; i < 5;i++)
		{
			_blackHolePoints.Add(GameObject.Find("BlackHole/PHome/P" + i).transform);
		}
		yield return new WaitForSeconds(3f);
		blackHolePrefab.SetActiveRecursively(false);
	}
	
	//Coroutine
	//Black hole power-up coroutine
	private IEnumerator Run_PowerUp_BlackHole()
	{
		// Waits while something else holds movement at None, then sets None itself so the other
		// power-up scripts wait while this one runs.
		while(GameState.CurrentMovementSituation == GameState.MovementSituation.None)
		{
			yield return null;
		}
		_camera.animation.Play("CameraFishEye");
		GameState.CurrentMovementSituation = GameState.MovementSituation.None;
		GameState.ConsumePowerUp = ConsumePowerUpState.Consume;
		// Three rings by distance from the centre cells: 2 centre cells, 6 neighbours and 10 outer
		// cells, 18 pieces at most.
		List<GamePiece> blackHoleGamePieces1 = new List<GamePiece>();
		List<GamePiece> blackHoleGamePieces2 = new List<GamePiece>();
		List<GamePiece> blackHoleGamePieces3 = new List<GamePiece>();
		blackHoleGamePieces1.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 4));
		blackHoleGamePieces1.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 5));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 3));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 6));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 4));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 5));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 4));
		blackHoleGamePieces2.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 5));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 2));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 3 && g.SnappingBox.Row == 7));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 3));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 4));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 1 && g.SnappingBox.Row == 5));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 3));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 4));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 5 && g.SnappingBox.Row == 5));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 4 && g.SnappingBox.Row == 6));
		blackHoleGamePieces3.Add(RunGameBoardObjects.GamePieces.Find(g => g.SnappingBox.Column == 2 && g.SnappingBox.Row == 6));
		// List.Find returns null for an empty cell, so those entries are removed before the loops
		// use them.
		blackHoleGamePieces1.RemoveAll(g => g == null);
		blackHoleGamePieces2.RemoveAll(g => g == null);
		blackHoleGamePieces3.RemoveAll(g => g == null);
		// Fixed world position of the black hole; the final explosion is spawned here.
		Vector3 blackHolePosition = new Vector3(-7.74f,-1.63f,151f);
		blackHolePrefab.SetActiveRecursively(true);
		Vector3 blackHoleHiddenPosition = new Vector3(blackHolePosition.x, blackHolePosition.y, blackHolePosition.z);
		// Each piece is marked as in a chain, its current position is copied as the start of its
		// pull, and its reached flag is cleared. The falling coroutine loops until that flag is
		// set.
		foreach(GamePiece g in blackHoleGamePieces1)
		{
			g.InChain = true;
			g.StartPosition = new Vector3(g.Piece.position.x,g.Piece.position.y,g.Piece.position.z);
			g.RandomizePowerupPosition = blackHoleHiddenPosition;
			g.RandomizePowerupPositionReached = false;
		}
		foreach(GamePiece g in blackHoleGamePieces2)
		{
			g.InChain = true;
			g.StartPosition = new Vector3(g.Piece.position.x,g.Piece.position.y,g.Piece.position.z);
			g.RandomizePowerupPosition = blackHoleHiddenPosition;
			g.RandomizePowerupPositionReached = false;
		}
		foreach(GamePiece g in blackHoleGamePieces3)
		{
			g.InChain = true;
			g.StartPosition = new Vector3(g.Piece.position.x,g.Piece.position.y,g.Piece.position.z);
			g.RandomizePowerupPosition = blackHoleHiddenPosition;
			g.RandomizePowerupPositionReached = false;
		}
		_soundController.SoundBlackHole();
		// Pieces are released ring by ring, .05 seconds apart; with all 18 present, the last one
		// starts .85 seconds after the first.
		foreach(GamePiece g in blackHoleGamePieces1)
		{
			StartCoroutine(Run_PowerUp_BlackHole_FallingBlock(g));
			yield return new WaitForSeconds(.05f);
		}
		foreach(GamePiece g in blackHoleGamePieces2)
		{
			StartCoroutine(Run_PowerUp_BlackHole_FallingBlock(g));
			yield return new WaitForSeconds(.05f);
		}
		foreach(GamePiece g in blackHoleGamePieces3)
		{
			StartCoroutine(Run_PowerUp_BlackHole_FallingBlock(g));
			yield return new WaitForSeconds(.05f);
		}
		// Two seconds after the last piece starts, an explosion is spawned at the black hole, a .1
		// second explosion timer is set and the black hole is hidden.
		yield return new WaitForSeconds(2);
		ObjectPoolManager.CreatePooled(RunGameBoardObjects.twoXExplosionPrefab, blackHolePosition, Quaternion.identity);
		GameState.ExplosionOccuring = true;
		GameState.ExplosionTimer = .1f;
		blackHolePrefab.SetActiveRecursively(false);
	}
	
	//Coroutine
	//User function that is called by the power up above. 
	//Pulls the block towards one of the black hole points, then destroys it.
	private IEnumerator Run_PowerUp_BlackHole_FallingBlock(GamePiece g)
	{
		// time counts down from 2 and sets the Lerp fraction. At 2 the piece is at StartPosition,
		// at 1 it is halfway to the point, and at 0 it is on the point; below 0, Vector3.Lerp
		// clamps the fraction and keeps the piece there.
		float time = 2f;
		float originalTime = time;
		// Constraints are lifted while the piece is moved and turned, and set back to frozen Z
		// position and rotation afterwards.
		g.Piece.rigidbody.constraints = RigidbodyConstraints.None;
		int i = UnityEngine.Random.Range(0,4);
		// The vector from the home point to the piece; the piece turns slowly to face along it.
		Vector3 direction = (_blackHolePHome.position - g.Piece.position) * -1;
		while(!g.RandomizePowerupPositionReached)
		{
			g.Piece.rotation = Quaternion.Slerp(g.Piece.rotation,Quaternion.LookRotation(direction,g.Piece.up),1 * Time.deltaTime);
			// The pull ends once the piece is within .2 units of the point along z. It ends at
			// once if the point is not more than .2 ahead of the piece in z.
			if((_blackHolePoints[i].position.z - g.Piece.position.z) > .2f)
			{
				g.Piece.position = Vector3.Lerp(_blackHolePoints[i].position,g.StartPosition,time/originalTime);
			}
			else
			{
				g.RandomizePowerupPositionReached = true;
			}
			time -= Time.deltaTime;
			yield return null;
		}
		g.Piece.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		// The lightning component's target is cleared before the piece is destroyed.
		if(g.LightningAnchor)
		{
			g.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
		}
		_runGameBoardUserFunctions.DestroyGamePiece(g);
	}
}
