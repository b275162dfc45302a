/*
 * Measures frame rate in one-second windows of real time and draws a tiny on-screen button that
 * cycles the game orientation from Portrait to LandscapeLeft to PortraitUpsideDown to
 * LandscapeRight and back to Portrait, writing it into the GameState found at start.
 */
using System.Collections;
using UnityEngine;

public class PowerupSample : MonoBehaviour
{
	float updateInterval = 1f;
	//	float fps : current FPS. Updated every updateInterval seconds.
	float fps = 15f;
	float accum = 0f; // FPS accumulated over the interval
	int frames = 0; // Frames drawn over the interval
	float timeleft; // Left time for current interval
	double lastSample;
	int gotIntervals = 0;

	private bool _showStartButton = false;
	private bool _enableStartButton = true;

	private GameState _gameState;

	// Use this for initialization
	void Start()
	{
		timeleft = updateInterval;
		lastSample = Time.realtimeSinceStartup;

		// Needs an object with exactly this name and a GameState component in the scene when Start
		// runs.
		_gameState = GameObject.Find("Game State Object").GetComponent<GameState>();
	}

	// Update is called once per frame
	void Update()
	{
		frames++;

		double newSample = Time.realtimeSinceStartup;

		double deltaTime = newSample - lastSample;

		lastSample = newSample;

		timeleft -= (float)deltaTime;

		// Sums each frame's instantaneous rate, so fps below is their mean; frames of 0.02 s and
		// 0.04 s add 50 and 25, giving 37.5.
		accum += 1.0f / (float)deltaTime;

		if (timeleft <= 0.0)
		{
			fps = accum / frames;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
			gotIntervals++;
		}
	}

	void OnGUI()
	{

		if (GUI.Button(new Rect(5, 5, 10, 5), "."))
		{
			// The next orientation is chosen from the static current value, and any value not
			// listed falls back to Portrait.
			if (GameState.CurrentGameOrientation == GameState.GameOrientation.Portrait)
			{
				_gameState._orientation = GameState.GameOrientation.LandscapeLeft;
			}
			else if (GameState.CurrentGameOrientation == GameState.GameOrientation.LandscapeLeft)
			{
				_gameState._orientation = GameState.GameOrientation.PortraitUpsideDown;
			}
			else if (GameState.CurrentGameOrientation == GameState.GameOrientation.PortraitUpsideDown)
			{
				_gameState._orientation = GameState.GameOrientation.LandscapeRight;
			}
			else
			{
				_gameState._orientation = GameState.GameOrientation.Portrait;
			}
		}
	}


	IEnumerator EnableStartButton()
	{
		yield return new WaitForSeconds(.5f);
		_showStartButton = true;
	}
}
