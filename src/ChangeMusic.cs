using UnityEngine;
using System.Collections;

public class ChangeMusic : MonoBehaviour
{
	public AudioSource mainMenuMusic;
	public AudioSource gameMusicIntro;
	public AudioSource gameMusicLoop;
	public AudioSource puzzleMusicLoop;
	public bool quitButton = false;

	private float _fTimeCounter;
	private bool _startMusicLoop;

	// Use this for initialization
	public void Start () 
	{
		//Play and pause the loop so that the music is ready to go
		gameMusicLoop.Play();
		gameMusicLoop.Pause();
		_startMusicLoop = true;
		quitButton = false;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
	}

	public void MainMenuToGameMusic()
	{
		StartCoroutine(FadeOutMusic(mainMenuMusic));
		// FadeInMusic plays the intro before its first yield, so SwitchIntroToLoop, started after
		// it, waits for the intro instead of starting the loop at once.
		StartCoroutine(FadeInMusic(gameMusicIntro));
		StartCoroutine(SwitchIntroToLoop());
		
	}
	
	public void GameLoopToMainMenuMusic()
	{

		// Both branches fade out intro and loop; only this one clears _startMusicLoop.
		if(gameMusicIntro.isPlaying)
		{
			StartCoroutine(FadeOutMusic(gameMusicIntro));
			StartCoroutine(FadeOutMusic(gameMusicLoop));
			_startMusicLoop = false;
		}
		else{

			StartCoroutine(FadeOutMusic(gameMusicLoop));
			StartCoroutine(FadeOutMusic(gameMusicIntro));

		}

		StartCoroutine(FadeInMusic(mainMenuMusic));
		

	}

	public void StartMusicLoop()
	{
		gameMusicLoop.volume = .15f;
		gameMusicLoop.Play();
	}

	public void MainMenuToPuzzleMusic()
	{
		StartCoroutine(FadeOutMusic(mainMenuMusic));
		StartCoroutine(FadeInMusic(puzzleMusicLoop));
	}

	public void PuzzleMusicToMainMenu()
	{
		StartCoroutine(FadeOutMusic(puzzleMusicLoop));
		StartCoroutine(FadeInMusic(mainMenuMusic));
	}

	IEnumerator SwitchIntroToLoop()
	{
		// Cleared on each start; setting it true elsewhere abandons the wait, so the loop never
		// starts.
		quitButton = false;

		//If the intro música isn't done yet
		while (gameMusicIntro.isPlaying == true)
		{
			if(quitButton == true)
			{
				yield break;
			}

			//Keep waiting note: we only want to check if this is true or false every Update, we don't want to hold up Unity!
			yield return null;
		}

		gameMusicIntro.volume = 0;
		//Fade in the song by playing the looping version
		StartMusicLoop();
	}

	/// <summary>
	/// Fade Out the Music.  And be sure to click the music you wish to fade out!
	/// (and not the normal music controller!).
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name="musicToFadeOut">Music to fade out.</param>
 	IEnumerator FadeOutMusic(AudioSource musicToFadeOut)
	{
		// i drops by 2 per pass, so there are three steps of 0.05 over 1.5 s, a 0.15 drop, before
		// the forced zero and Stop.
		float i = 5.0f;
		
		//Whittle our timer away until it is below zero.
		while (i > 0.0f)
		{
			musicToFadeOut.audio.volume -= .05f;
			i = i-1;
			//Wait in increments of 1/2 second.
			yield return new WaitForSeconds(.5f);
			i = i - 1;
		}
		
		//Well, that was just to be sure our music actually HAS faded out.  It may not have since we're waiting
		//in such int-based increments.
		musicToFadeOut.audio.volume = 0;
		
		//And completely stop the music to conserve some resources.
		musicToFadeOut.Stop ();
	}
	
	IEnumerator FadeInMusic(AudioSource musicToFadeIn)
	{
		
		//First, turn on the music!
		musicToFadeIn.Play ();
		
		// Five steps of 0.03 reach 0.15 over 2.5 s, the level the loop also starts at.
		for (float i = 0.0f; i < 5.0f; i++)
		{
			musicToFadeIn.audio.volume += .03f;

			//in increments of 1/2 second.
			yield return new WaitForSeconds(.5f);
		}
			//If for whatever reason the increments aren't going to reach the same place after
			//a certain duration, be nice and adjust the music to be there anyway.
			musicToFadeIn.audio.volume = .15f;
	}

}
