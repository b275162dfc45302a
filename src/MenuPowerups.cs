/*
 * Records up to three chosen power-ups in slot order, both in the currentPowerups array and in
 * PlayerPrefs under the keys powerup1 to powerup3. Each Set…Powerup method claims the next free
 * slot with its own fixed name; once all three slots are taken, further calls are ignored.
 */
using UnityEngine;

public class MenuPowerups : MonoBehaviour 
{
	/// <summary>
	/// Returns the backing array itself, so a caller holding it sees slot writes that the Set
	/// methods make later.
	/// </summary>
	public string[] CurrentPowerups 
	{
		get
		{
			return currentPowerups;
		}
		set
		{
			currentPowerups = value;
		}
	}
	/// <summary>
	/// Number of filled slots, from 0 to 3; the CurrentPowerups setter replaces the array but
	/// leaves this count unchanged.
	/// </summary>
	private int powerupCount = 0;
	private string[] currentPowerups = new string[3];
	
	public void Start () 
	{
	
	}
	
	public void Update () 
	{
	
	}
	
	/// <summary>
	/// Example: on a fresh object, the first call raises powerupCount to 1 and stores "randomize"
	/// under powerup1 and at index 0. A fourth call to any Set method takes the empty else branch
	/// and changes nothing. The other Set methods follow the same steps.
	/// </summary>
	public void SetRandomizePowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			// Keys are 1-based while array indices are 0-based, hence the powerupCount - 1 below.
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "randomize");
			currentPowerups[powerupCount - 1] = "randomize";
		}
		else 
		{
			
		}
	}
	
	public void SetClearOneColorPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "clearonecolor");	
			currentPowerups[powerupCount - 1] = "clearonecolor";
		}
		else 
		{
			
		}
	}
	
	public void SetScoreMultiplierPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "scoremultiplier");
			currentPowerups[powerupCount - 1] = "scoremultiplier";
		}
		else 
		{
			
		}
	}
	
	public void SetBlackHolePowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "blackhole");
			currentPowerups[powerupCount - 1] = "blackhole";
		}
		else 
		{
			
		}
	}
	
	public void SetExplosionPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "2xexplosion");
			currentPowerups[powerupCount - 1] = "2xexplosion";
		}
		else 
		{
			
		}
	}
	
	public void SetXBlockPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "x-block");
			currentPowerups[powerupCount - 1] = "x-block";
		}
		else 
		{
			
		}
	}
	
	public void SetMysteryBlockPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "mysteryblock");
			currentPowerups[powerupCount - 1] = "mysteryblock";
		}
		else 
		{
			
		}
	}
	
	public void SetTimeBonusPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "timebonus");
			currentPowerups[powerupCount - 1] = "timebonus";
		}
		else 
		{
			
		}
	}
	
	public void SetFireBlockPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "fireblock");
			currentPowerups[powerupCount - 1] = "fireblock";
		}
		else 
		{
			
		}
	}
	
	public void SetBombBlockPowerup()
	{
		if (powerupCount < 3)
		{
			powerupCount += 1;
			string powerup = "powerup" + powerupCount.ToString();
			PlayerPrefs.SetString(powerup, "bombblock");
			currentPowerups[powerupCount - 1] = "bombblock";
		}
		else 
		{
			
		}
	}

	public void PopulatePowerupList()
	{
	
	}
}
