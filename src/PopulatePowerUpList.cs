/*
 * Runs the power-up picker. Each time its panel becomes visible, it rebuilds a list with one row
 * per owned consumable, an optional Facebook unlock row and a final purchase row. When the panel
 * hides, it removes the rows and empties GameState.SelectedConsumableItems. Update watches
 * uiBS.visible and uses _createList so each show and each hide is handled once. The Add and Remove
 * buttons on each row target this object with the consumable's name, and AddPowerup and
 * RemovePowerup edit the shared selection up to GameState.MaxPowerUpCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataContracts;


public class PopulatePowerUpList : MonoBehaviour
{
	public GameObject			powerUpListObject;
	public GameObject			powerUpListObjectFacebook;
	public GameObject			powerUpListObjectFinalItem;
	public GameObject			powerupList;
	public GameObject			bumperTop;
	public GameObject			bumperBottom;
		
	public List<PowerUpPiece>	powerUpPieces = new List<PowerUpPiece>();
		
	/// <summary>
	/// Read every frame in Update, so Start must have run before the first Update.
	/// </summary>
	private UIButtonScaleOnEnablePanel uiBS;
	/// <summary>
	/// true means the rows should be built the next time the panel is visible; false means they are
	/// built and must be removed on hide.
	/// </summary>
	private bool		_createList = true;
	/// <summary>
	/// Tracks the size of SelectedConsumableItems, and is reset to 0 on each rebuild.
	/// </summary>
	private int			_selectedPowerUpCount = 0;

	
	
	public void Start()
	{
		uiBS = GetComponent<UIButtonScaleOnEnablePanel>();
	}
	
	
	private void Update()
	{	
		if(uiBS.visible == true)
		{
			if(_createList == true)
			{
				StartCoroutine(CreateListItems());
				_createList = false;
			}
		}
		else
		{
			if(_createList == false)
			{
				// Hiding schedules each row's removal and empties the selection, so no choice
				// outlives the panel.
				foreach(Transform item in powerupList.transform)
				{
					StartCoroutine(RemoveListItems(item, .05f));
				}
				
				GameState.SelectedConsumableItems.Clear();
				_createList = true;
			}
		}
	}
	
	
	// PowerUps are independent of gameMode so no need to pass it in.
	public void PopulateList(GameState.GameMode selectedGameMode)
	{
	}
	
	
	public void AddPowerup(string name)
	{
		AddPowerUpToList(name);
	}
	
	
	public void RemovePowerup(string name)
	{
		RemovePowerUpFromList(name);
	}
	
	
	private IEnumerator CreateListItems()
	{
		// Remove all children.
		while(powerupList.transform.childCount > 0)
		{
			// Same clearing loop as the friend list; the rows are built only once the list has no
			// children.
			foreach(Transform child in powerupList.transform)
			{
				StartCoroutine(RemoveListItems(child, .05f));
			}
			yield return new WaitForSeconds(.1f);
		}
		
		CreateListItems(GameState.SelectedGameMode);
	}
	
	
	private IEnumerator RemoveListItems(Transform t, float time)
	{
		yield return new WaitForSeconds(time);
		ObjectPoolManager.DestroyPooled(t.gameObject);
	}
	
	
	private void CreateListItems(GameState.GameMode selectedGameMode)
	{
		Vector3 pPos = powerupList.transform.position;
		Vector3 listPosition = new Vector3(0, 0, 0);
		
		// Stays true only when no consumable has a Count above 0. An owned timebonus still clears
		// it, even outside Timed mode, where it gets no row.
		bool unlockFreeCoins = true;	
		foreach(Consumable p in PurchaseItems.ConsumableItems)
		{
			if(p.Count > 0)
			{
				unlockFreeCoins = false;
				// The timebonus row appears only in Timed mode.
				if(p.Name == "timebonus" && selectedGameMode != GameState.GameMode.Timed)
				{
					continue;
				}
				
				GameObject item = ObjectPoolManager.CreatePooled(powerUpListObject, pPos, Quaternion.identity);
				item.name = "Item";
			
				Transform[] allChildren = item.GetComponentsInChildren<Transform>();
				foreach(Transform child in allChildren)
				{
					if(p.Count > 0)
					{
						
						if(child.name == "PName")
						{
							child.GetComponent<UILabel>().text = p.DisplayName;
							// The tooltip call is named "Tooltip" plus the consumable's Name.
							child.GetComponent<ToolTipShow>().functionName = "Tooltip" + p.Name;
						}
						else if(child.name == "PCount")
						{
							child.GetComponent<UILabel>().text = p.Count.ToString();
						}
						else if(child.name == "NumberAdded")
						{
							// The added count shows 0 on every rebuild, matching the reset
							// selection.
							child.GetComponent<UILabel>().text = "0";
						}
						else if(child.name == "Button (Add)")
						{
							// Both buttons send the consumable's Name to this object.
							child.GetComponent<UIButtonMessagePanelButton_PowerUp>().target = gameObject;
							child.GetComponent<UIButtonMessagePanelButton_PowerUp>().sendString = p.Name;
						}
						else if(child.name == "Button (Remove)")
						{
							child.GetComponent<UIButtonMessagePanelButton_PowerUp>().target = gameObject;
							child.GetComponent<UIButtonMessagePanelButton_PowerUp>().sendString = p.Name;
						}
						else if(child.name == "PowerUpMenuBlock")
						{
							// Spin it
							Vector3 rotSpeed = new Vector3(Random.Range(.1f, .5f), Random.Range(.1f, .5f), Random.Range(.1f, .5f));
							// Random torque of 0.1 to 0.5 on each axis spins the block.
							child.GetComponent<ConstantForce>().torque = rotSpeed;

							foreach(Transform go in child)
							{
								// A pooled block may still hold an earlier piece, so old children
								// go back to the pool first.
								ObjectPoolManager.DestroyPooled(go.gameObject);
							}
							
								// The piece is found by matching its GameObject name to the
								// consumable's Name.
								PowerUpPiece pup = powerUpPieces.Find(p2 => p2.name == p.Name);
								GameObject piece = ObjectPoolManager.CreatePooled(pup.transform.gameObject, child.position, child.rotation);
								piece.transform.parent = child;
								piece.transform.localScale = new Vector3(1f, 1f, 1f);
								// Layer 8 is set first; the loop then gives the piece and all its
								// children the block's layer.
								piece.layer = 8;	// UI 3D Cam
								
								//re-set their layers
								Transform[] allChildren2 = piece.GetComponentsInChildren<Transform>();
								foreach (Transform go in allChildren2)
								{
									go.gameObject.layer = child.gameObject.layer;
								}
								
								child.GetComponent<MenuBlockHandler>().bumperTop = bumperTop.transform;
								child.GetComponent<MenuBlockHandler>().bumperBottom = bumperBottom.transform;
								child.GetComponent<MenuBlockHandler>().uiScale = transform.GetComponent<UIButtonScaleOnEnablePanel>();
						}
						else if(child.name == "Button (Cube)")
						{
							child.GetComponent<ToolTipShow>().functionName = "Tooltip" + p.Name;
						}
					}
				}

				item.transform.parent = powerupList.transform;
				item.transform.localScale = new Vector3(1f, 1f, 1f);
				item.transform.localPosition = listPosition;
				listPosition.y -= 45;
			}
		}
		
		
		
		// Anonymous users, whose FacebookID is "-1", with nothing owned get the unlock row.
		if(ServerInteractions.LocalUserInfo.FacebookID == "-1" && unlockFreeCoins == true)
		{
			// Show unlock free coins box
			GameObject item = ObjectPoolManager.CreatePooled(powerUpListObjectFacebook, pPos, Quaternion.identity);

			// Add the function to go to the main menu
			foreach(Transform child in item.transform)
			{
				if(child.name == "PLine3")
				{
					UIButtonTween[] tweens = child.GetComponents<UIButtonTween>();
					foreach(UIButtonTween t in tweens)
					{
						if(t.tweenGroup == 1)
						{
							// Group 1 tweens go to the power-ups panel and all other tweens to the
							// main menu.
							t.tweenTarget = GameObject.Find("Panel (PowerUps)");
						}
						else
						{
							t.tweenTarget = GameObject.Find("Panel (Main Menu)");
						}
					}
				}
			}
		
			item.transform.parent = powerupList.transform;
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			item.transform.localPosition = listPosition;
			listPosition.y -= 45;
		}
		
		// The purchase row is always added last, below every other row.
		GameObject itemLast = ObjectPoolManager.CreatePooled(powerUpListObjectFinalItem, pPos, Quaternion.identity);
		
		// Add the function to go to power ups from the "Purchase Consumables" panel.
		foreach(Transform child in itemLast.transform)
		{
			if(child.name == "PLine3")
			{
				UIButtonTween[] tweens = child.GetComponents<UIButtonTween>();
				foreach(UIButtonTween t in tweens)
				{
					if(t.tweenGroup == 1)
					{
						t.tweenTarget = GameObject.Find("Panel (PowerUps)");
					}
					else
					{
						t.tweenTarget = GameObject.Find("Panel (Purchase Consumables)");
					}
				}
			}
		}
		
		itemLast.transform.parent = powerupList.transform;
		itemLast.transform.localScale = new Vector3(1f, 1f, 1f);
		itemLast.transform.localPosition = listPosition;
		
		// reset to 0 since the list is rebuilt every time.
		_selectedPowerUpCount = 0;


		// Unlike the friend lists, 40 is not subtracted here; two rows leave y at -90, so a panel
		// y above 90 is reset.
		float listPos = listPosition.y;
		listPos *= -1;
		if(powerupList.transform.parent.localPosition.y > listPos)
		{
			powerupList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
	
	
	private void AddPowerUpToList(string powerUpName)
	{		
		// Adds only while below the maximum; the same name can be added more than once.
		if(_selectedPowerUpCount < GameState.MaxPowerUpCount)
		{
			GameState.SelectedConsumableItems.Add(PurchaseItems.ConsumableItems.Find(p => p.Name == powerUpName));
			_selectedPowerUpCount = GameState.SelectedConsumableItems.Count;
		}
	}
	
	
	private void RemovePowerUpFromList(string powerUpName)
	{	
		// Remove takes out only the first matching entry, so a name added twice needs two removes.
		GameState.SelectedConsumableItems.Remove(PurchaseItems.ConsumableItems.Find(p => p.Name == powerUpName));
		_selectedPowerUpCount = GameState.SelectedConsumableItems.Count;
	}
}
