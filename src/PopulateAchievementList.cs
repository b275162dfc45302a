/*
 * Shows the achievement list in a menu panel. Each time the panel's UIButtonScaleOnEnablePanel
 * turns visible, a coroutine empties the list, copies every AchievementManager definition and its
 * saved state into Achievements records, then spawns one pooled row per record; when the panel
 * hides, the rows go back to the pool. Completed achievements get a spinning block wired to
 * MenuBlockHandler so it can glow inside the bumpers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Achievement;

public class PopulateAchievementList : MonoBehaviour
{
	//Js and group objects
	public GameObject achListObject;
	public GameObject achList;
	public GameObject achBlock;
	public GameObject bumperTop;
	public GameObject bumperBottom;
	private UIButtonScaleOnEnablePanel uiBS;
    
	private List<AchievementDefinition> _definitions;
	private List<AchievementManager.AchievementState> _achState;
	private AchievementManager _achManager;
	
	private bool _createList = true;
	
	/// <summary>
	/// Static, so all instances share one list; each build clears it first.
	/// </summary>
	private static List<Achievements> _achList = new List<Achievements>();
	
	public void Start()
    {
		_definitions = AchievementManager.Instance.Definitions;
        _achManager = AchievementManager.Instance;
		// Update reads this every frame, so it has to be on the same object.
		uiBS = transform.GetComponent<UIButtonScaleOnEnablePanel>();
    }
		
	/*
	 * Class to manage blocks in achievement list
	 */
	public class Achievements
	{
		public string AchTitle { get; set; }
		public string AchDescription { get; set; }
		public string AchName { get; set; }
		public int AchProgress { get; set; }
		public int AchGoal { get; set; }
		public Boolean AchComplete { get; set; }
		public string AchType { get; set; }
	}
	/*
	 * Builds the list when the panel becomes visible and clears it when the panel is hidden
	 */
    void Update()
    {
		// _createList makes each showing build once: it is cleared when a build starts and set
		// again only after the panel hides and its rows are queued for removal 0.05 s later.
		if(uiBS.visible)
		{
			if (_createList)
			{
				//refresh the achievement data
				StartCoroutine(CreateListItems());
				_createList = false;
			}
		}
		else
		{
			if (_createList == false)
			{
				foreach (Transform _child in achList.transform)
				{
					StartCoroutine(RemoveListItems(_child,.05f));
				}

				_createList = true;
			}
		}
    }
	
	private IEnumerator CreateListItems()
	{
		//clear achievement list each time
		_achList.Clear();
		// Removal is delayed, so this loops every 0.01 s until achList has no children, and new
		// rows are placed only after the old ones are gone.
		while( achList.transform.childCount > 0 )
        {
	        foreach (Transform _child in achList.transform)
	        {
				StartCoroutine(RemoveListItems(_child,.05f));
	        }
			yield return new WaitForSeconds(0.01f);
        }
		
		//load data into each ach struct
		foreach(AchievementDefinition achDef in _definitions)
		{
			Achievements a = new Achievements();
			a.AchTitle = achDef.title;
			a.AchDescription = achDef.description;
			a.AchGoal = achDef.conditionIntValue;
			a.AchName = achDef.name;
			a.AchType = achDef.type.ToString();
			_achList.Add(a);
		}
		
		//load data into each ach for completion status
		foreach(Achievements a in _achList)
		{
			AchievementManager.AchievementState achS = _achManager.GetAchievementState(a.AchName);
			a.AchProgress = achS.progressValue;
			a.AchComplete = achS.completed;
		}
		BuildListItems();
	}
	
	private IEnumerator RemoveListItems(Transform t, float time)
	{
		yield return new WaitForSeconds(time);
		ObjectPoolManager.DestroyPooled(t.gameObject);
	}
	
	
	/*
	 * Builds the list of achievements
	 */
	private void BuildListItems()
	{
		Vector3 _nextPosition = achList.transform.position;
		Vector3 _nextAchBlockPosition = new Vector3(0,0,0);
		
		foreach(Achievements a in _achList)
		{
			//spawn the object in the right place
			GameObject achRow = ObjectPoolManager.CreatePooled(achListObject,_nextPosition,Quaternion.identity);
			achRow.name = a.AchName;
			//modify objects text meshes to reflect new name
			Transform[] achTrans = achRow.GetComponentsInChildren<Transform>();
			foreach(Transform b in achTrans)
				{
				if(b.name == "Label")
				{
				  // "Bool" achievements and completed ones show only title and description; others
				  // append progress, for example "Progress 3/10" for a progress of 3 and a goal of
				  // 10. The bracket tags color the title line.
				  if(a.AchType == "Bool" || a.AchComplete)
					{
				  	  b.GetComponentInChildren<UILabel>().text = "[7FFF00]"+a.AchTitle + "[-]\n" + a.AchDescription + "\n";
					}
				  else
				  {
				  	  b.GetComponentInChildren<UILabel>().text = "[7FFF00]"+a.AchTitle + "[-]\n" + a.AchDescription + " Progress " + a.AchProgress + "/" + a.AchGoal;
				  }
				}
				if(b.name == "AchMenuBlock")
				{
					
					// Rows come from a pool, so blocks left from an earlier use are removed and
					// the torque reset before this build decides on them.
					foreach(Transform _child in b)
					{
						ObjectPoolManager.DestroyPooled(_child.gameObject);
					}
					b.GetComponent<ConstantForce>().torque = Vector3.zero;
					
					if(a.AchComplete)
					{
						//give the score block a little "twist"
						Vector3 addTurn = new Vector3(UnityEngine.Random.Range(0.1f,0.5f),UnityEngine.Random.Range(0.1f,0.5f),UnityEngine.Random.Range(0.1f,0.5f));
						b.GetComponent<ConstantForce>().torque = addTurn;
						
						GameObject uiAch = ObjectPoolManager.CreatePooled(achBlock.transform.gameObject,b.position,b.rotation);
						uiAch.transform.parent = b;
						uiAch.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
						uiAch.layer = 8;
						// The array includes uiAch itself, so it and all its children end on b's
						// layer.
						Transform[] trans = uiAch.GetComponentsInChildren<Transform>();
						foreach(Transform tran in trans)
						{
							tran.gameObject.layer = b.gameObject.layer;	
						}
						
						// Only completed blocks get bumpers and the panel's scale script, which
						// MenuBlockHandler needs to switch layers while in view.
						b.GetComponent<MenuBlockHandler>().bumperTop = bumperTop.transform;
						b.GetComponent<MenuBlockHandler>().bumperBottom = bumperBottom.transform;
						b.GetComponent<MenuBlockHandler>().uiScale = transform.GetComponent<UIButtonScaleOnEnablePanel>();
					}
				}
			}
				//parent and position the list object - reset the local scale (in restResult in the prefab)
			achRow.transform.parent = achList.transform;
			achRow.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			achRow.transform.localPosition = _nextAchBlockPosition;
			// Rows stack downward 45 units apart in achList's local space: the first at y 0, the
			// third at y -90.
			_nextAchBlockPosition.y -= 45;
		}
	}
	
}
