/*
 * Holds per-game counters that other components increment directly through the public fields,
 * while Start and ResetStats set them back to zero.
 */
using UnityEngine;

public class Stats : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector to log the counters once; DebugStats clears it again.
	/// </summary>
	public bool x;
    public SpriteText stats;
	
	public int _chainsOver10;
	public int _chainsOver20;
	public int _chainsOver30;
	public int _deadBlocksDestroyed;
	public string _timePlayed;
	public int _bombsDestroyed;
	public int _mysteryBlocksCollected;
	public int _powerupsUsed;
    public int _arcadeLevel;

    public int _score;
	public int _coinsEarned;
	public int _blocksCircled;
	
	public string _puzzleTimeGoal;

    // Use this for initialization
    public void Start()
    {
        ResetStats();
    }
	
	// Update is called once per frame
	public void Update ()
	{
		if(x)	
		{
			DebugStats();
		}
	}
	
	// When we need to reset the stats
	public void ResetStats()
	{
		_chainsOver10 = 0;
		_chainsOver20 = 0;
		_chainsOver30 = 0;
		_deadBlocksDestroyed = 0;
		// Set to an empty string rather than zero, since time played is stored as text.
		_timePlayed = string.Empty;
		_bombsDestroyed = 0;
		_mysteryBlocksCollected = 0;
		_powerupsUsed = 0;
        _score = 0;
        _arcadeLevel = 0;
		_coinsEarned = 0;
		_blocksCircled = 0;
	}
	
	// Calculate the coins
	public void CalculateCoins()
	{
		_coinsEarned = 0;
	}
	
	// Debugging code to test the player
	private void DebugStats()
	{
		Debug.Log(_chainsOver10);
		Debug.Log(_chainsOver20);
		Debug.Log(_chainsOver30);
		Debug.Log(_deadBlocksDestroyed);
		Debug.Log(_timePlayed);
		Debug.Log(_bombsDestroyed);
		Debug.Log(_mysteryBlocksCollected);
		Debug.Log(_powerupsUsed);
		Debug.Log(_coinsEarned);
		Debug.Log(_blocksCircled);
		
		// Clearing the flag keeps the dump to a single frame.
		x = false;
	}
}
