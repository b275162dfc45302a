using UnityEngine;

/// <summary>
/// Shows the HUD's elapsed time as minutes and seconds.
/// </summary>
public class PuzzleTime : MonoBehaviour
{
	// we need to assign these in the inspecto;
	public Material lightningEffectMaterial;
	private SpriteText _spriteText;
	private HUDController _hudController;

	private int    _minutes;
	private int    _seconds;
	private string _displayTime;
	
	// Use this for initialization
	public void Start()
	{
		// we want to take the sprite text out of this object and store separately so when we assign text to it later we don't need to call GetComponent again:
		_spriteText = GetComponent<SpriteText>();
		// Needs an object named "HUD" carrying a HUDController when the scene starts.
		_hudController = GameObject.Find("HUD").GetComponent<HUDController>();
	}
	
	// Update is called once per frame
	public void Update()
	{
		// The cast binds before the division, so fractions of a second are dropped first: 125.7
		// seconds gives 2 minutes and 5 seconds.
		_minutes = (int) _hudController._totalSecondsElapsed / 60;
		_seconds = (int) _hudController._totalSecondsElapsed % 60;
		
		// Both parts are padded to two digits, so 2 minutes 5 seconds shows as "02-05".
		_displayTime = string.Format("{0:00}-{1:00}", _minutes, _seconds);

		_spriteText.Text = "Time " + _displayTime;
	}
}
