/*
 * Builds the scrolling list of puzzles for one pack while its panel is visible, and removes it
 * when the panel hides. Update uses the _createList flag to start CreateListItems once per
 * showing. CreateListItems reads puzzle descriptors from RunGameBoardPuzzle, merges saved
 * completion flags from PlayerPrefs into the static _puzzleList and hands it to BuildListItems,
 * which spawns pooled rows. UpdateCompletedPuzzle edits that same static list, so the played
 * puzzle must already be in it. It then saves the list and raises the pack's count in
 * PopulatePuzzlePack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopulatePuzzle : MonoBehaviour
{
	public class Puzzle
	{
		public string PuzzlePack { get; set; }
		public string PuzzleNumber { get; set; }
		public int PuzzleMoves { get; set; }
		public bool PuzzleComplete { get; set; }
		public string PuzzleName { get; set; }
	}
	
	/// <summary>
	/// Static, so UpdateCompletedPuzzle can reach it without an instance. It is cleared and
	/// refilled, then sorted by name, on every showing.
	/// </summary>
	public static List<Puzzle> _puzzleList = new List<Puzzle>();
	
	public GameObject puzzleListObject;
	public GameObject puzzleList;
	
	private UIButtonScaleOnEnablePanel uiBS;
	private Transform _gameBoardPuzzleHolder;
	/// <summary>
	/// True while no list is built. Update sets it false when a build starts and true again after
	/// teardown, so only one build runs per showing.
	/// </summary>
	private bool _createList = true;
	private string _lastPuzzlePack = string.Empty;
	
	
	public void Start()
	{
		// This object's RunGameBoardPuzzle supplies the descriptors. Its children are looked up by
		// puzzle name.
		_gameBoardPuzzleHolder = GameObject.Find("Game Board Holder/Puzzle").transform;
		uiBS = transform.GetComponent<UIButtonScaleOnEnablePanel>();
	}
	
	private void Update()
	{
		if(uiBS.visible)
		{
			if(_createList)
			{
				StartCoroutine("CreateListItems");
				_createList = false;
			}
		}
		else
		{
			if(!_createList)
			{
				// The coroutine was started by name, so it can be stopped by name, which halts a
				// build that is still yielding.
				StopCoroutine("CreateListItems");
				foreach(Transform t in puzzleList.transform) 
				{
					// Each row goes back to the pool 0.28 seconds later rather than at once.
					StartCoroutine(RemoveListItems(t, 0.28f));
				}		
				
				// Consumable selections are cleared every time the list hides.
				GameState.SelectedConsumableItems.Clear();
				
				_createList = true;
				
			}
		}
	}
	
	/// <summary>
	/// Only the first completion of a puzzle counts: later calls find PuzzleComplete already set
	/// and do nothing. As a result, the four achievement counters and the pack total each rise once
	/// per puzzle.
	/// </summary>
	public static void UpdateCompletedPuzzle(string puzzleName)
	{
		Puzzle puzzle = _puzzleList.Find(p => p.PuzzleName == puzzleName);
		if(!puzzle.PuzzleComplete)
		{
			puzzle.PuzzleComplete = true;
			
			GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach10Puzz.Value++;
			GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach20Puzz.Value++;
			GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Puzz.Value++;
			GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach80Puzz.Value++;
			
			// The key is "PuzzleList" plus the current pack id, the same key CreateListItems reads
			// back.
			PlayerPrefs.SetString("PuzzleList"+GameState.PuzzlePack, JsonSerializer.SerializeToString<List<Puzzle>>(_puzzleList));
			
			PopulatePuzzlePack.AddCompletedPuzzleToPack(RunGameBoardPuzzle.LoadPuzzlePack);
		}
				
		
		
	}
	
	/// <summary>
	/// Yields once per puzzle, so the list is spread over several frames. Each name must have the
	/// form pack_moves_number, for example "002_3_1007", which gives pack "002" and number "1007";
	/// a name with fewer than two underscores throws.
	/// </summary>
	private IEnumerator CreateListItems()
	{
		_puzzleList.Clear();
		
		List<object> puzzleHolder = _gameBoardPuzzleHolder.gameObject.GetComponent<RunGameBoardPuzzle>().puzzle;
		foreach(object c in puzzleHolder)
		{
			
			Puzzle puzzle = new Puzzle();
			
			// Each descriptor is a Hashtable that supplies "name" and "moves". A child with that
			// name must exist under the holder.
			Transform p = _gameBoardPuzzleHolder.transform.Find(((Hashtable)c)["name"].ToString());
			
			
			puzzle.PuzzleName = p.name;
			puzzle.PuzzlePack = p.name.Split('_')[0];
			puzzle.PuzzleNumber = p.name.Split('_')[2];
			
			puzzle.PuzzleMoves = System.Int32.Parse(((Hashtable)c)["moves"].ToString());
			puzzle.PuzzleComplete = false;
						
			// Completion comes from the saved list for this puzzle's pack. A puzzle that is absent
			// from that list stays incomplete.
			if(PlayerPrefs.HasKey("PuzzleList"+puzzle.PuzzlePack))
			{
				List<Puzzle> savedPuzzles = JsonSerializer.DeserializeFromString<List<Puzzle>>(PlayerPrefs.GetString("PuzzleList"+puzzle.PuzzlePack));
				if(savedPuzzles.Find(p1 => p1.PuzzleName == puzzle.PuzzleName) != null)
					puzzle.PuzzleComplete = savedPuzzles.Find(p1 => p1.PuzzleName == puzzle.PuzzleName).PuzzleComplete;
			}
			
			
			_puzzleList.Add(puzzle);
			
			yield return null;
		}

		// Whole names are compared, so moves sort before number. For example, "002_3_1007" comes
		// before "002_5_1001" because '3' precedes '5'.
		_puzzleList.Sort((a, b) => a.PuzzleName.CompareTo(b.PuzzleName));
		
		// The argument is true when no puzzle is complete, which forces the scroll panel back to
		// its start.
		BuildListItems(_puzzleList.FindAll(p => p.PuzzleComplete == true).Count == 0);
	}
	
	private IEnumerator RemoveListItems(Transform t, float time)
	{
		yield return new WaitForSeconds(time);
		
		ObjectPoolManager.DestroyPooled(t.gameObject);
	}
	
	/// <summary>
	/// Row labels count from 1 in sorted order, so "Puzzle 1" is the first name in sort order, not
	/// a puzzle number.
	/// </summary>
	private void BuildListItems(bool resetList)
	{
		Vector3 startPosition = puzzleList.transform.position;
		Vector3 offsetPosition = new Vector3(0, 0, 0);
		int i = 1;
		
		foreach(Puzzle p in _puzzleList)
		{
			
			GameObject o = ObjectPoolManager.CreatePooled(puzzleListObject, startPosition, Quaternion.identity);
			o.name = "PuzzleName";
			
			Transform[] children = o.GetComponentsInChildren<Transform>();
			foreach(Transform child in children) 
			{
				if (child.name == "Button (Play)")
				{
					child.GetComponentInChildren<UILabel>().text = "Puzzle " + i;
					
					i++;
					
					if(!p.PuzzleComplete)
					{
						child.GetComponentInChildren<UILabel>().text += "  [7FFF00]NEW[-]";
					}
					else
					{
						child.GetComponentInChildren<UILabel>().text += " Complete";
					}
					
					child.GetComponent<UIButtonMessagePanelButton_Puzzle>().puzzle = p.PuzzleName;
					
					UIButtonTween[] scripts = child.GetComponents<UIButtonTween>();
					foreach(UIButtonTween script in scripts)
					{
						if(script.tweenGroup == 1)
						{
							script.tweenTarget = GameObject.Find("Panel (Puzzle2)");
						}
					}
				}
				else if (child.name == "Label (Moves)")
				{
					child.GetComponent<UILabel>().text = p.PuzzleMoves + " Move Puzzle";
				}
			}
			
			
			o.transform.parent = puzzleList.transform;
			o.transform.localScale = new Vector3(1, 1, 1);
			o.transform.localPosition = offsetPosition;
			// Each row sits 45 units below the previous one.
			offsetPosition.y -= 45;
		}

		// After n rows offsetPosition.y is -45n, so limit is 45n - 40. For example, 10 rows give
		// 410, and the panel resets if scrolled beyond that or if resetList is set.
		float limit = offsetPosition.y;
		limit = (limit*-1) - 40;
		
		if(puzzleList.transform.parent.localPosition.y > limit || resetList)
		{
			puzzleList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
}
