/*
 * Keeps the displayed score. Each scoring call starts a coroutine that adds its points to
 * GameState.CurrentScore in steps and refreshes the attached SpriteText as it goes. Chain scores
 * scale ScorePerBlock by the chain tier and the power-up multiplier, while bomb and mystery events
 * add a flat 5000. When a count-up finishes, the total is checked against per-mode thresholds that
 * set achievement values once, and the arcade methods raise or restore ScorePerBlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Score : MonoBehaviour
{
    /// <summary>
    /// Each multiplier tier counts double: tier 1 shows and scores x2, tier 2 scores x4.
    /// </summary>
    private const int _multiplyingValue = 2;
    public int ScorePerBlock = 250;   
    public static int NumberOfBlocksPerMultiplier = 5;
    public Material lightningEffectMaterial;
	
	private int _currentMultiplier;
    private int _arcadeLevelMultipler;
    private int _level;
	private SpriteText _spriteText;
    private int _scoreIncrease;
	private bool _scoreCheck150Free = false;
	private bool _scoreCheck250Free = false;
	private bool _scoreCheck500Free = false;
	private bool _scoreCheck50Time = false;
	private bool _scoreCheck100Time = false;
	private bool _scoreCheck150Time = false;
	
	// Use this for initialization
	public void Start ()
	{
		_spriteText = GetComponent<SpriteText>();
		_scoreCheck150Free = false;
		_scoreCheck250Free = false;
		_scoreCheck500Free = false;
		_scoreCheck50Time = false;
		_scoreCheck100Time = false;
		_scoreCheck150Time = false;
		_arcadeLevelMultipler = 0;
        ScorePerBlock = 250;
	}
    
    private void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so _spriteText can still be null here,
        // which ScoreReset checks for.
        ScoreReset();
    }
	
	// Update the score
	public void UpdateScore(int numberOfBlocksInChain)
	{
		// Puzzle mode awards nothing for chains. Example: with 12 blocks in the chain the tier is
		// 12/5 = 2, so chainScore = 250 * (2 * 2) * 12 = 12000, then times the power-up
		// multiplier.
		if(GameState.CurrentGameMode != GameState.GameMode.Puzzle)
		{
			MultiplierCheck();
			int chainScore;
			if (_currentMultiplier == 0)
			{
				chainScore = ScorePerBlock * numberOfBlocksInChain;
			}
			else
			{
				chainScore = (ScorePerBlock * (_currentMultiplier * _multiplyingValue)) * numberOfBlocksInChain;
			}

			chainScore *= GameState.ScoreMultiplierPowerUp;
			StartCoroutine(CountUpScore(chainScore));
		}
	}
	
	// Update the score for when the block is destroyed
	public void UpdateBombScore()
	{
        StartCoroutine(CountUpScore(5000));
	}
	
	// Update the score for mystery blocks
	public void UpdateMysteryScore()
	{
		StartCoroutine(CountUpScore(5000));
	}

    // Randomize bonus
    public void AddToScore(int amount)
    {
        StartCoroutine(CountUpScore(amount));
    }
	
	// Check at what levels the multipliers are
	#region Multipliers
	public void MultiplierCheck()
	{	
		// Integer division: chains of 0-4 blocks give tier 0 (shown as x1), 5-9 give tier 1 (x2),
		// and 10-14 give tier 2 (x4).
		_currentMultiplier = RunGameBoardObjects.BlocksInCurrentChain/NumberOfBlocksPerMultiplier;		
		if(_currentMultiplier == 0)
		{
			GameObject.Find("Multiplier").GetComponent<SpriteText>().Text = "x" + (_currentMultiplier + 1).ToString();
		}
		else
		{
			GameObject.Find("Multiplier").GetComponent<SpriteText>().Text = "x" + (_currentMultiplier * _multiplyingValue).ToString();
		}
	}
	#endregion
    
	// Coutn up the score for level effect
    #region Coroutines   
	private IEnumerator CountUpScore(int scoreIncrease)
	{
		int incrementalIncrease = 0;
		
		// Adds 10000 per frame while more than 10000 remains, then 100 per frame, and the last
		// step is trimmed. Example 10250: +10000, +100, +100, then 100 - 50 = +50. Zero or
		// negative input adds nothing.
		while(scoreIncrease > 0)
		{
			if(scoreIncrease > 10000)
			{
				scoreIncrease -= 10000;
				incrementalIncrease = 10000;
			}
			else
			{
				scoreIncrease -=100;
				incrementalIncrease = 100;
			}
			
			if(scoreIncrease < 0)
			{
				incrementalIncrease += scoreIncrease;
			}
			
			GameState.CurrentScore += incrementalIncrease;

            _spriteText.Text = GameState.CurrentScore.ToString();			
			yield return new WaitForSeconds(0.0001f);
		}

		// Runs only after the whole amount is counted, using the total at that moment.
		CheckScoreGoals(GameState.CurrentScore);
	}
	
	// Update peosudo goals for achievements
	private void CheckScoreGoals(int currentScore)
	{
		// The else-if chains unlock at most one tier per mode per call, and only in order, so a
		// jump past 250000 sets the 150000 goal now and the 250000 goal on a later call.
		// ScoreReset leaves these flags set; only Start clears them.
		if(GameState.CurrentGameMode == GameState.GameMode.Freeplay)
		{
			// Check score achievements
			if(!_scoreCheck150Free)
			{
				if(currentScore >= 150000)
				{
					_scoreCheck150Free = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach150Free.Value = true;
				}
			}
			else if(!_scoreCheck250Free)
			{
				if(currentScore >= 250000)
				{
					_scoreCheck250Free = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach250Free.Value = true;
				}
			}
			else if(!_scoreCheck500Free)
			{
				if(currentScore >= 500000)
				{
					_scoreCheck500Free = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach500Free.Value = true;
				}
			}
		}
		
		if(GameState.CurrentGameMode == GameState.GameMode.Timed)
		{
			// Check score achievements
			if(!_scoreCheck50Time)
			{
				if(currentScore >= 50000)
				{
					_scoreCheck50Time = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Time.Value = true;
						
				}
			}
			else if(!_scoreCheck100Time)
			{
				if(currentScore >= 100000)
				{
					_scoreCheck100Time = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach100Time.Value = true;
					
				}
			}
			else if(!_scoreCheck150Time)
			{
				if(currentScore >= 150000)
				{
					_scoreCheck150Time = true;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach150Time.Value = true;
				}
			}		
		}
	}
	#endregion

    public void ArcadeLevelMultiplier()
    {
        _level = RunGameBoardObjects.LevelArcadeMode;
        // Adds to the current value rather than to 250, so repeated calls stack; level 3 adds (3 -
        // 1) * 10 = 20, giving 270 from the base.
        _arcadeLevelMultipler = (_level - 1) * 10;
        ScorePerBlock = ScorePerBlock + _arcadeLevelMultipler;
    }

    public void ArcadeLevelMultiplierReset()
    {
        _arcadeLevelMultipler = 0;
        ScorePerBlock = 250;
    }

    public void ScoreReset()
    {
        _arcadeLevelMultipler = 0;
        _scoreIncrease = 0;
        _currentMultiplier = 0;
        // Set the score to default if we can find it
        if (_spriteText != null)
        {
            _spriteText.Text = "0";
        }
    }
}
