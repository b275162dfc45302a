/*
 * Builds the list of puzzle packs while its panel is visible, and removes the rows when it hides,
 * using the same _createList toggle as the puzzle list. CreateListItems turns each descriptor from
 * the "Puzzle Packs" RunGameBoardPuzzle into a PuzzlePack with a fixed price, and restores
 * completed counts and purchase flags from the "PuzzlePacks" PlayerPrefs entry.
 * PurchaseItems.UnlockableItems can then override those flags before BuildListItems lays out the
 * rows. AddCompletedPuzzleToPack and ReplaceTotalCompletedPuzzles change one pack in the static
 * puzzlePacks list and save the whole list back under that key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopulatePuzzlePack : MonoBehaviour
{
	public class PuzzlePack
	{
		public string PackNumber { get; set; }
		public string PackName { get; set; }
		public int TotalNumberOfPuzzles { get; set; }
		public int TotalCompleted { get; set; }
		public int PurchasePrice { get; set; }
		public bool Purchased { get; set; }
		public string PurchaseName { get; set; }
	}
	
	/// <summary>
	/// Holds the packs in descriptor order. The two static updaters look packs up here by id, so
	/// the list must hold that id when they run.
	/// </summary>
	public static List<PuzzlePack> puzzlePacks = new List<PuzzlePack>();
	
	public GameObject puzzlePackListObject;
	public GameObject puzzleList;
	
	private UIButtonScaleOnEnablePanel uiBS;
	/// <summary>
	/// True while no list is built. It is public, so code outside this class can also change it.
	/// </summary>
	public bool _createList = true;
	
	public void Start()
	{
		uiBS = transform.GetComponent<UIButtonScaleOnEnablePanel>();
	}
	
	private void Update()
	{
		if(uiBS.visible)
		{
			if(_createList)
			{
				StartCoroutine(CreateListItems());
				_createList = false;
			}
		}
		else
		{
			// Destroy the list when it hides
			if(!_createList)
			{
				foreach(Transform t in puzzleList.transform) 
				{
					StartCoroutine(RemoveListItems(t, 0.28f));
				}
				
				_createList = true;
			}
		}
	}
	
	/// <summary>
	/// Adds one to the pack's completed count and saves. PopulatePuzzle.UpdateCompletedPuzzle calls
	/// this on a puzzle's first completion.
	/// </summary>
	public static void AddCompletedPuzzleToPack(string packNumber)
	{
		PuzzlePack pack = puzzlePacks.Find(p => p.PackNumber == packNumber);
		pack.TotalCompleted++;
		
		PlayerPrefs.SetString("PuzzlePacks", JsonSerializer.SerializeToString<List<PuzzlePack>>(puzzlePacks));
	}
	
	/// <summary>
	/// Overwrites the count instead of incrementing it, then saves under the same "PuzzlePacks"
	/// key.
	/// </summary>
	public static void ReplaceTotalCompletedPuzzles(string packNumber, int numberCompleted)
	{
		PuzzlePack pack = puzzlePacks.Find(p => p.PackNumber == packNumber);
		pack.TotalCompleted = numberCompleted;
		
		PlayerPrefs.SetString("PuzzlePacks", JsonSerializer.SerializeToString<List<PuzzlePack>>(puzzlePacks));
	}
	
	
	private IEnumerator CreateListItems()
	{	
		List<object> puzzleHolder = GameObject.Find("Puzzle Packs").gameObject.GetComponent<RunGameBoardPuzzle>().puzzle;
	
		puzzlePacks.Clear();
		
		
		
		foreach(object c in puzzleHolder)
		{
			// The pack object is found by the part of the descriptor name before the first
			// underscore, for example "003" from "003_...". Its child count becomes the pack's
			// puzzle total.
			Transform p = GameObject.Find("Puzzle Packs").transform.Find(((Hashtable)c)["name"].ToString().Split('_')[0]);

			PuzzlePack pack = new PuzzlePack();

			pack.PackNumber = p.name;
			pack.PackName = ((Hashtable)c)["pname"].ToString();
			pack.TotalNumberOfPuzzles = p.childCount;
			pack.Purchased = false;
			
			
			// Price and unlock name are fixed per pack id. Any id not listed keeps price 0 and a
			// null PurchaseName.
			if(pack.PackNumber == "001")
			{
				pack.PurchasePrice = 700;
				pack.PurchaseName = "Pack2";
			}
			else if(pack.PackNumber == "002")
			{
				pack.PurchasePrice = 1500;
				pack.PurchaseName = "Pack3";
			}
			else if(pack.PackNumber == "003")
			{
				pack.PurchasePrice = 1700;
				pack.PurchaseName = "Pack4";
			}
			else if(pack.PackNumber == "004")
			{
				pack.PurchasePrice = 2200;
				pack.PurchaseName = "Pack5";
			}
			else if(pack.PackNumber == "005")
			{
				pack.PurchasePrice = 2500;
				pack.PurchaseName = "Pack6";
			}
			else if(pack.PackNumber == "006")
			{
				pack.PurchasePrice = 3000;
				pack.PurchaseName = "Pack7";
			}
			
			string prefsKey = "PuzzlePacks";
			
			List<PuzzlePack> savedProgress = null;
			
			// Saved data is used only when the stored string passes WebInteractions.IsJson. The
			// count starts at 0 when it fails that check or lacks this pack. The saved list is
			// read again for every pack.
			if(WebInteractions.IsJson(PlayerPrefs.GetString(prefsKey)) && PlayerPrefs.HasKey(prefsKey))
			{
				savedProgress = JsonSerializer.DeserializeFromString<List<PuzzlePack>>(PlayerPrefs.GetString(prefsKey));
			}
			
			if(savedProgress != null)
			{
				if (savedProgress.Find(p1 => p1.PackNumber == pack.PackNumber) != null)
				{
					pack.TotalCompleted = savedProgress.Find(p1 => p1.PackNumber == pack.PackNumber).TotalCompleted;
				}
				else
				{
					pack.TotalCompleted = 0;
				}
			}
			else
			{
				pack.TotalCompleted = 0;
			}
			
			puzzlePacks.Add(pack);
			
			
			yield return null;
		}
		
		string prefsKey2 = "PuzzlePacks";
		
		List<PuzzlePack> temp2 = null;
		
		// After all packs are built, each pack's Purchased flag is copied from the saved entry
		// with the same pack id.
		if(WebInteractions.IsJson(PlayerPrefs.GetString(prefsKey2)) && PlayerPrefs.HasKey(prefsKey2))
		{
			temp2 = JsonSerializer.DeserializeFromString<List<PuzzlePack>>(PlayerPrefs.GetString(prefsKey2));
			puzzlePacks.ForEach(p => p.Purchased = temp2.Find(p1 => p1.PackNumber == p.PackNumber).Purchased);
		}
		
		// When unlockables are loaded, they replace the saved flags. Each pack takes the Unlocked
		// value of the item named by its PurchaseName, so pack "002" follows "Pack3".
		if(PurchaseItems.UnlockableItems != null)
		{
			if(PurchaseItems.UnlockableItems.Count > 0)
			{
				puzzlePacks.ForEach(p => p.Purchased = PurchaseItems.UnlockableItems.Find(i => i.Name == p.PurchaseName).Unlocked);
			}
		}
		
		BuildListItems();
	}
	
	private IEnumerator RemoveListItems(Transform t, float time)
	{
		yield return new WaitForSeconds(time);
		
		ObjectPoolManager.DestroyPooled(t.gameObject);
	}
	
	/// <summary>
	/// Lays out one pooled row per pack, 45 units apart. A purchased pack shows its plain name and
	/// its summary, and hides the purchase button. A locked pack shows a tagged name and its unlock
	/// price, hides the summary, and points the play button's second tween group at the consumables
	/// purchase panel.
	/// </summary>
	public void BuildListItems()
	{
		Vector3 startPosition = puzzleList.transform.position;
		Vector3 offsetPosition = new Vector3(0, 0, 0);
		
		foreach(PuzzlePack p in puzzlePacks)
		{
			
			GameObject o = ObjectPoolManager.CreatePooled(puzzlePackListObject, startPosition, Quaternion.identity);
			o.name = "Item";
			
			Transform[] children = o.GetComponentsInChildren<Transform>();
			foreach(Transform child in children) 
			{
				if (child.name == "Button (Play)")
				{
					if(p.Purchased)
					{
						
						child.GetComponentInChildren<UILabel>().text = p.PackName;
					}
					else
					{
						child.GetComponentInChildren<UILabel>().text = "[C11B17]"+p.PackName+"[-]";
					}
					
					// Both buttons carry the pack id, so their click handler knows which pack was
					// tapped.
					child.GetComponent<UIButtonMessagePanelButton_PuzzlePack>().puzzlePack = p.PackNumber;
					
					if(p.Purchased)
					{
						UIButtonTween[] scripts = child.GetComponents<UIButtonTween>();
						foreach(UIButtonTween script in scripts)
						{
							if(script.tweenGroup == 1)
							{
								script.tweenTarget = GameObject.Find("Panel (Puzzle1)");
							}
							else if(script.tweenGroup == 2)
							{
								script.tweenTarget = GameObject.Find("Panel (Puzzle2)");	
							}
						}
					}
					else
					{
						UIButtonTween[] scripts = child.GetComponents<UIButtonTween>();
						foreach(UIButtonTween script in scripts)
						{
							if(script.tweenGroup == 1)
							{
								script.tweenTarget = GameObject.Find("Panel (Puzzle1)");
							}
							else if(script.tweenGroup == 2)
							{
								script.tweenTarget = GameObject.Find("Panel (Purchase Consumables)");
							}
						}
					}
				}
				else if(child.name == "Button (Purchase)")
				{	
					// For pack "002" this reads "Unlock w/ 1500 Coins".
					child.GetComponentInChildren<UILabel>().text = "Unlock w/ "+p.PurchasePrice+" Coins";
					
					child.GetComponent<UIButtonMessagePanelButton_PuzzlePack>().puzzlePack = p.PackNumber;
					
					if(p.Purchased)
					{
						child.gameObject.SetActiveRecursively(false);
					}
					else
					{
						child.gameObject.SetActiveRecursively(true);
						UIButtonTween[] scripts = child.GetComponents<UIButtonTween>();
						foreach(UIButtonTween script in scripts)
						{
							if(script.tweenGroup == 1)
							{
								script.tweenTarget = GameObject.Find("Panel (Puzzle1)");
							}
							else if(script.tweenGroup == 2)
							{
								script.tweenTarget = GameObject.Find("Panel (Purchase Consumables)");
							}
						}
					}
				}
				else if (child.name == "Label (Summary)")
				{
					child.GetComponent<UILabel>().text = p.TotalCompleted + " of "+p.TotalNumberOfPuzzles+" Complete";
					
					if(p.Purchased)
					{
						child.gameObject.SetActiveRecursively(true);
					}
					else
					{
						child.gameObject.SetActiveRecursively(false);
					}
				}
			}

			
			o.transform.parent = puzzleList.transform;
			o.transform.localScale = new Vector3(1, 1, 1);
			o.transform.localPosition = offsetPosition;
			offsetPosition.y -= 45;
		}

		// Same scroll check as the puzzle list: with 6 rows, limit is 6 × 45 - 40 = 230. Unlike
		// the puzzle list, no reset is forced when nothing is complete.
		float limit = offsetPosition.y;
		limit = (limit*-1) - 40;
		
		if(puzzleList.transform.parent.localPosition.y > limit)
		{
			puzzleList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
}
