/*
 * Starts the attached audio at half pitch if idle, and stops it if playing.
 */
using UnityEngine;

public class HumSoundEffect : MonoBehaviour {

	public void HumPlay()
	{
		if (!audio.isPlaying)
		{
			audio.pitch = 0.5f;
			audio.volume = 0.75f;
			audio.Play();
		}
	}

	public void HumStop()
	{
		if (audio.isPlaying)
			audio.Stop();
	}
}
