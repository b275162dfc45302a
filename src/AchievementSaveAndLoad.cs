/*
 * Copies achievement completion and progress between PlayerPrefs and AchievementManager. On start,
 * CreateAchList loads each defined achievement. A stored 1 under its name marks it completed in
 * the manager, and the int under its name plus "Progress" is written into its state's
 * progressValue. SaveAchList first rebuilds the list from the manager's current state through
 * UpdateAchList, then writes both keys and flushes. _achList is cleared and rebuilt on every load
 * or save.
 */
using UnityEngine;
using System.Collections.Generic;
using System; 

using Achievement;

public class AchievementSaveAndLoad : MonoBehaviour {

	private AchievementManager _achManager;
	private List<TempAchievements> _achList = new List<TempAchievements>();
	// Use this for initialization
	void Start () {
		// Must be assigned before CreateAchList, whose second loop reads each state through it.
		_achManager = AchievementManager.Instance;
		CreateAchList();
	}
	
	public class TempAchievements {
		public string AchName { get; set; }
		public int AchProgress { get; set; }
		public int AchComplete { get; set; }
	}
	
	public void CreateAchList() {
		_achList.Clear();
		foreach(AchievementDefinition ach in AchievementManager.Instance.Definitions) {
			TempAchievements _tempAch = new TempAchievements();
			
			// Example: keys "X" = 1 and "XProgress" = 7 mark X completed and give it progress 7.
			if(PlayerPrefs.GetInt(ach.name, 0) == 1) {
				AchievementManager.Instance.MarkCompleted(ach.name);
				_tempAch.AchComplete = 1;
			} else {
				_tempAch.AchComplete = 0;
			}
			
			_tempAch.AchName = ach.name;
			
			_achList.Add(_tempAch);
		}
		foreach(TempAchievements _tempAch in _achList) {
			AchievementManager.AchievementState _achstate = _achManager.GetAchievementState(_tempAch.AchName);
			
			_tempAch.AchProgress = PlayerPrefs.GetInt(_tempAch.AchName + "Progress", 0);
			_achstate.progressValue = _tempAch.AchProgress;
		}
	}
	
	public void UpdateAchList() {
		_achList.Clear();
		foreach(AchievementDefinition ach in AchievementManager.Instance.Definitions) {
			TempAchievements _tempAch = new TempAchievements();
			_tempAch.AchName = ach.name;
			
			_achList.Add(_tempAch);
		}
		foreach(TempAchievements _tempAch in _achList) {
			AchievementManager.AchievementState _achstate = _achManager.GetAchievementState(_tempAch.AchName);
			if(_achstate.completed) {
				_tempAch.AchComplete = 1;
			} else {
				_tempAch.AchComplete = 0;
			}
			_tempAch.AchProgress = _achstate.progressValue;
		}
	}
	
	public void SaveAchList() {
		UpdateAchList();
		foreach(TempAchievements _tempAch in _achList) {
			// Only completed entries get the name key, and only the value 1 is ever written, so
			// this method never clears a saved completion.
			if(_tempAch.AchComplete == 1) {
				PlayerPrefs.SetInt(_tempAch.AchName, 1);
			}
			
			PlayerPrefs.SetInt(_tempAch.AchName + "Progress", _tempAch.AchProgress);
		}
		PlayerPrefs.Save();
		
	}
}
