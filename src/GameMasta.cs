/*
 * Shows a random high score from 0 to 1333333336 in a sprite text when the scene starts.
 */
using UnityEngine;

public class GameMasta : MonoBehaviour
{
	
	public int HighScore;

	public SpriteText HighScoreText;

	void Start ()
	{

		HighScore = Random.Range(0, 1333333337);

		HighScoreText.Text = HighScore.ToString();
	
	}

	void Update ()
	{
	
	}

	void Quit()
	{
		Application.Quit();
	}

}
