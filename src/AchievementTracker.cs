/*
 * Connects achievement events from AchievementManager to an on-screen popup and restores saved
 * counters into this tracker's AchievementVariable fields. Start attaches both event handlers,
 * looks up the popup under the scene object named "Achievements", and then loads progress through
 * SetProgressValues. A completion event queues the achievement's title and description on that
 * popup, while an int progress event is only logged. Saved progress is read from PlayerPrefs keys
 * built as a variable's key plus "Progress", the same name-plus-"Progress" form that
 * AchievementSaveAndLoad writes.
 */
using UnityEngine;
using Achievement;

public class AchievementTracker : MonoBehaviour {

	/// <summary>
	/// Any value set in the inspector is replaced in Start by the UIAchievementPopup found under
	/// the "Achievements" object.
	/// </summary>
	public UIAchievementPopup popup;
	/// <summary>
	/// Holds only the most recent completion text; each completion event overwrites it before
	/// queuing.
	/// </summary>
	private string _achText;
	
	
	/// <summary>
	/// Bool-valued variables, each built with a string key equal to its field name without the
	/// leading underscore; SetProgressValues restores none of them.
	/// </summary>
	public AchievementVariable<bool> _ach150Free = new AchievementVariable<bool>("Ach150Free");
	public AchievementVariable<bool> _ach250Free = new AchievementVariable<bool>("Ach250Free");
	public AchievementVariable<bool> _ach500Free = new AchievementVariable<bool>("Ach500Free");
	public AchievementVariable<bool> _ach50Time = new AchievementVariable<bool>("Ach50Time");
	public AchievementVariable<bool> _ach100Time = new AchievementVariable<bool>("Ach100Time");
	public AchievementVariable<bool> _ach150Time = new AchievementVariable<bool>("Ach150Time");
	public AchievementVariable<bool> _ach3Time = new AchievementVariable<bool>("Ach3Time");
	public AchievementVariable<bool> _ach5Time = new AchievementVariable<bool>("Ach5Time");
	public AchievementVariable<bool> _ach10MinFree = new AchievementVariable<bool>("Ach10MinFree");
	public AchievementVariable<bool> _ach20MinFree = new AchievementVariable<bool>("Ach20MinFree");
	
	/// <summary>
	/// Int-valued counters; each has a matching key-plus-"Progress" entry read back in
	/// SetProgressValues.
	/// </summary>
	public AchievementVariable<int> _ach200Coins = new AchievementVariable<int>("Ach200Coins");
	public AchievementVariable<int> _ach500Coins = new AchievementVariable<int>("Ach500Coins");
	public AchievementVariable<int> _ach1000Coins = new AchievementVariable<int>("Ach1000Coins");
	public AchievementVariable<int> _ach10Puzz = new AchievementVariable<int>("Ach10Puzz");
	public AchievementVariable<int> _ach20Puzz = new AchievementVariable<int>("Ach20Puzz");
	public AchievementVariable<int> _ach50Puzz = new AchievementVariable<int>("Ach50Puzz");
	public AchievementVariable<int> _ach80Puzz = new AchievementVariable<int>("Ach80Puzz");
	public AchievementVariable<int> _ach10Bomb = new AchievementVariable<int>("Ach10Bomb");
	public AchievementVariable<int> _ach50Bomb = new AchievementVariable<int>("Ach50Bomb");
	public AchievementVariable<int> _ach25Dead = new AchievementVariable<int>("Ach25Dead");
	public AchievementVariable<int> _ach100Dead = new AchievementVariable<int>("Ach100Dead");
	public AchievementVariable<int> _ach10Mys = new AchievementVariable<int>("Ach10Mys");
	public AchievementVariable<int> _ach50Mys = new AchievementVariable<int>("Ach50Mys");
	public AchievementVariable<int> _ach25BlackHole = new AchievementVariable<int>("Ach25BlackHole");
	public AchievementVariable<int> _ach25Blast = new AchievementVariable<int>("Ach25Blast");
	public AchievementVariable<int> _ach25Time = new AchievementVariable<int>("Ach25Time");
	public AchievementVariable<int> _ach25XBlock = new AchievementVariable<int>("Ach25XBlock");
	public AchievementVariable<int> _ach25Color = new AchievementVariable<int>("Ach25Color");
	public AchievementVariable<int> _ach25Multiplier = new AchievementVariable<int>("Ach25Multiplier");
	public AchievementVariable<int> _ach25Random = new AchievementVariable<int>("Ach25Random");
	public AchievementVariable<int> _ach25Fire = new AchievementVariable<int>("Ach25Fire");
	public AchievementVariable<int> _ach25Mystery = new AchievementVariable<int>("Ach25Mystery");
	public AchievementVariable<int> _ach25Nuke = new AchievementVariable<int>("Ach25Nuke");
	public AchievementVariable<int> _ach10Chains = new AchievementVariable<int>("Ach10Chains");
	public AchievementVariable<int> _ach20Chains = new AchievementVariable<int>("Ach20Chains");
	public AchievementVariable<int> _ach30Chains = new AchievementVariable<int>("Ach30Chains");
	
	/// <summary>
	/// A second bool group, also left out of SetProgressValues.
	/// </summary>
	public AchievementVariable<bool> _achArc5 = new AchievementVariable<bool>("AchArc5");
	public AchievementVariable<bool> _achArc10 = new AchievementVariable<bool>("AchArc10");
	public AchievementVariable<bool> _achArc15 = new AchievementVariable<bool>("AchArc15");
	public AchievementVariable<bool> _achArc25 = new AchievementVariable<bool>("AchArc25");
	
	/// <summary>
	/// Int counters restored from PlayerPrefs in the same way as the group above.
	/// </summary>
	public AchievementVariable<int> _ach20Coop = new AchievementVariable<int>("Ach20Coop");
	public AchievementVariable<int> _ach50Coop = new AchievementVariable<int>("Ach50Coop");
	public AchievementVariable<int> _ach100Coop = new AchievementVariable<int>("Ach100Coop");
	public AchievementVariable<int> _ach20Chall = new AchievementVariable<int>("Ach20Chall");
	public AchievementVariable<int> _ach50Chall = new AchievementVariable<int>("Ach50Chall");
	public AchievementVariable<int> _ach100Chall = new AchievementVariable<int>("Ach100Chall");
	
	
	
	// Use this for initialization
	public void Start () {
		
		
		
		// The handlers attach to the manager's static Instance, so completions raised through that
		// instance anywhere reach this tracker.
		AchievementManager.Instance.onComplete += Instance_onComplete;
		AchievementManager.Instance.onIntProgress += Instance_onIntProgress;
		
		// GameObject.Find returns null when no active object has this name, and this line then
		// throws; GetComponentInChildren also checks the object itself.
		popup = GameObject.Find("Achievements").GetComponentInChildren<UIAchievementPopup>();
		// Runs only after the handlers are attached and the popup is found.
		SetProgressValues();
	}
	
	/// <summary>
	/// Only logs. For example, progress of 120 against a condition of 200 prints "...: 120/200".
	/// </summary>
	public void Instance_onIntProgress(AchievementDefinition definition, int previousProgress, int progress)
	{
		Debug.Log("Made progress with the achievement " + definition.title + ": " + progress + "/" + definition.conditionIntValue);
	}

	public void Instance_onComplete(AchievementDefinition definition) {
		
		// The title goes on the first line and the description on the second.
		_achText = definition.title+"\n"+definition.description;
	
		// Passes the tracker's own world position as the popup's position argument.
		popup.AddToQueue(_achText, transform.position);
		
		
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt without a default returns 0 for a missing key, so with no saved data
	/// every int counter is set to 0.
	/// </summary>
	public void SetProgressValues() {
		// Example: a stored "Ach200CoinsProgress" of 120 sets _ach200Coins.Value to 120.
		_ach200Coins.Value = PlayerPrefs.GetInt("Ach200CoinsProgress");
		_ach500Coins.Value = PlayerPrefs.GetInt("Ach500CoinsProgress");
		_ach1000Coins.Value = PlayerPrefs.GetInt("Ach1000CoinsProgress");
		_ach10Puzz.Value = PlayerPrefs.GetInt("Ach10PuzzProgress");
		_ach20Puzz.Value = PlayerPrefs.GetInt("Ach20PuzzProgress");
		_ach50Puzz.Value = PlayerPrefs.GetInt("Ach50PuzzProgress");
		_ach80Puzz.Value = PlayerPrefs.GetInt("Ach80PuzzProgress");
		_ach10Bomb.Value = PlayerPrefs.GetInt("Ach10BombProgress");
		_ach50Bomb.Value = PlayerPrefs.GetInt("Ach50BombProgress");
		_ach25Dead.Value = PlayerPrefs.GetInt("Ach25DeadProgress");
		_ach100Dead.Value = PlayerPrefs.GetInt("Ach100DeadProgress");
		_ach10Mys.Value = PlayerPrefs.GetInt("Ach10MysProgress");
		_ach50Mys.Value = PlayerPrefs.GetInt("Ach50MysProgress");
		_ach25BlackHole.Value = PlayerPrefs.GetInt("Ach25BlackHoleProgress");
		_ach25Blast.Value = PlayerPrefs.GetInt("Ach25BlastProgress");
		_ach25Time.Value = PlayerPrefs.GetInt("Ach25TimeProgress");
		_ach25XBlock.Value = PlayerPrefs.GetInt("Ach25XBlockProgress");
		_ach25Color.Value = PlayerPrefs.GetInt("Ach25ColorProgress");
		_ach25Multiplier.Value = PlayerPrefs.GetInt("Ach25MultiplierProgress");
		_ach25Random.Value = PlayerPrefs.GetInt("Ach25RandomProgress");
		_ach25Fire.Value = PlayerPrefs.GetInt("Ach25FireProgress");
		_ach25Mystery.Value = PlayerPrefs.GetInt("Ach25MysteryProgress");
		_ach25Nuke.Value = PlayerPrefs.GetInt("Ach25NukeProgress");
		_ach10Chains.Value = PlayerPrefs.GetInt("Ach10ChainsProgress");
		_ach20Chains.Value = PlayerPrefs.GetInt("Ach20ChainsProgress");
		_ach30Chains.Value = PlayerPrefs.GetInt("Ach30ChainsProgress");
		
		_ach20Coop.Value = PlayerPrefs.GetInt("Ach20CoopProgress");
		_ach50Coop.Value = PlayerPrefs.GetInt("Ach50CoopProgress");
		_ach100Coop.Value = PlayerPrefs.GetInt("Ach100CoopProgress");
		
		_ach20Chall.Value = PlayerPrefs.GetInt("Ach20ChallProgress");
		_ach50Chall.Value = PlayerPrefs.GetInt("Ach50ChallProgress");
		_ach100Chall.Value = PlayerPrefs.GetInt("Ach100ChallProgress");
	}
}
