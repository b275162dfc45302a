/*
 * Slides the camera along z between a menu position and a game position whenever
 * GameState.CurrentGameMode changes, and switches groups of scene objects on or off to match.
 * Update polls the mode each frame; on a change it sets goalPos, starts an activate or deactivate
 * coroutine, and restarts the MoveCamera slide. Both toggle coroutines wait until _timer, armed by
 * StartTimer and counted down in Update, reaches zero, so object switching can lag behind the
 * camera move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CammeraMover : MonoBehaviour {

    public float SnapThreshold = 0.2f;
    public float LerpMoveInterval = 0.02f;
    public float TurnOffItemsAfter = 3.0f;
    /// <summary>
    /// MenuPos and GamePos are z coordinates only; MoveCamera keeps x and y as they are when the
    /// slide starts.
    /// </summary>
    public float MenuPos, GamePos;

    /// <summary>
    /// The game-start list is switched off when a play mode begins and back on at the main menu;
    /// the game-end list is only switched off, at the main menu.
    /// </summary>
    private List<GameObject> _itemsToTurnOffAtGameStart = new List<GameObject>();
    private List<GameObject> _itemsToTurnOffAtGameEnd = new List<GameObject>();
    private float _timer;
    private float goalPos;     
    private GameState.GameMode _lastGameMode;    
    private bool _cameraAtPosition;
    
    void Start() {
        // The goal starts at the current z, so the first Update's slide (_cameraAtPosition starts
        // false) finds the camera already there and ends at once.
        goalPos = transform.position.z;
        
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("GUICam"));        
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("MainMenu_BG"));        
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("GameCamPrefab/ColliderFront"));        
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("Point light"));                
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("MainMenu_BG"));        
        _itemsToTurnOffAtGameStart.Add(GameObject.Find("nGUIHome"));

        _itemsToTurnOffAtGameEnd.Add(GameObject.Find("Button (FaceBookLogin)"));
  
        // Starting from MainMenu means a scene that opens in the menu does no mode-change work on
        // its first frame.
        _lastGameMode = GameState.GameMode.MainMenu;
        
    }

    void Update() {
        
        if (_timer > 0) {
            _timer -= Time.deltaTime;                        
        }

        if(_lastGameMode != GameState.CurrentGameMode) {
            _lastGameMode = GameState.CurrentGameMode;

            
            switch (GameState.CurrentGameMode) {
                case GameState.GameMode.MainMenu:
                    goalPos = MenuPos;
                    _cameraAtPosition = false;
                    StartCoroutine(ActivateItems());                    
                    break;
                // Pause changes nothing, so the camera and objects stay put; leaving Pause for a
                // play mode reruns that mode's case.
                case GameState.GameMode.Pause:
                    
                    break;
                case GameState.GameMode.Timed:
                case GameState.GameMode.Freeplay:
                case GameState.GameMode.Arcade:
                case GameState.GameMode.Puzzle:
                    goalPos = GamePos;
                    _cameraAtPosition = false;
                    StartCoroutine(DeactivateItems());
                    break;
            }
        }


        // Each mode change starts one new slide and stops an earlier one still running.
        if(!_cameraAtPosition) {
            // Started by name so that StopCoroutine by name can stop it; Unity's string overload
            // only stops coroutines started with a string.
            StopCoroutine("MoveCamera");
            StartCoroutine("MoveCamera");
            _cameraAtPosition = true;
        }        
    }

    /// <summary>
    /// With TurnOffItemsAfter at 3.0, toggles queued by a mode change wait about 3 s; if this is
    /// never called, _timer is 0 and they run in the frame they start.
    /// </summary>
    public void StartTimer() {

        _timer = TurnOffItemsAfter;
    }


    IEnumerator DeactivateItems() {
        while(_timer > 0) {
            yield return null;
        }

        // Only the first entry's state is checked, as a sign of whether the group is still on;
        // Puzzle mode leaves nGUIHome on.
        if(_itemsToTurnOffAtGameStart[0].active) {
            if(GameState.CurrentGameMode == GameState.GameMode.Puzzle) {
                foreach(GameObject go in _itemsToTurnOffAtGameStart)
                    if(go != null && go.name != "nGUIHome")
                        go.SetActiveRecursively(false);
            } else {
                foreach(GameObject go in _itemsToTurnOffAtGameStart)
                    if(go != null)
                        go.SetActiveRecursively(false);
            }
        }
    }

    IEnumerator ActivateItems() {
        while(_timer > 0) {
            yield return null;            
        }

        foreach(GameObject go in _itemsToTurnOffAtGameStart)
            if(go != null)
                go.SetActiveRecursively(true);


        foreach(GameObject go in _itemsToTurnOffAtGameEnd)
            go.SetActiveRecursively(false);
    }

    /// <summary>
    /// t = time / 0.75 falls from 1 to 0, and Lerp(goal, start, t) goes from start to goal; after
    /// 0.375 s t is 0.5, the midpoint. Once time goes negative Lerp clamps t to 0, landing exactly
    /// on the goal and ending the loop.
    /// </summary>
    IEnumerator MoveCamera() {

        var time = 0.75f;
        var originalTime = time;
        Vector3 startPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        Vector3 goalPosition = new Vector3(transform.position.x, transform.position.y, goalPos);
                
        while (transform.position != goalPosition) {            
            time -= Time.deltaTime;            
            transform.position = Vector3.Lerp(goalPosition, startPosition, time / originalTime);
            yield return null;
		}
    }
}
