/*
 * Builds two scrolling friend lists from pooled copies of one row prefab: friends who have the
 * game, and the other Facebook friends shown as invite rows. It also sends a challenge or co-op
 * match to a friend chosen from either list. CreateListItems covers this panel with splash2 and
 * clears both lists over several frames. If the local player has no GUID, it waits through a login
 * tooltip. It then fetches friends from the server when none are loaded or the last load is more
 * than 600 seconds old, and builds the owners rows. RefillFriendsWithoutGameList builds the invite
 * rows, once per refill, gated by _refillFriendList.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DataContracts;


public class PopulateFriendList : MonoBehaviour
{
	public GameObject			friendListObject;
	public GameObject			friendsWithGameList;
	public GameObject			friendsOtherList;
	public GameObject			panelFriendsOther;
	public GameObject			bumperTop;
	public GameObject			bumperBottom;
	public GameObject			bumperTopOtherFriends;
	public GameObject			bumperBottomOtherFriends;
	public GameObject			facebookButtonChallenge;
	public GameObject			facebookButtonChallengeNP;
	public GameObject			splash2;
	
	/// <summary>
	/// Starts true and is set true again whenever RefillFriendList starts a reload, so
	/// RefillFriendsWithoutGameList builds the invite rows once after each reload.
	/// </summary>
	private bool				_refillFriendList = true;
	/// <summary>
	/// splash2 is moved in front of this panel while work is in progress and is put back at this
	/// position afterwards.
	/// </summary>
	private Vector3				_splash2HomePosition;
	
	private List<RetrieveChallenge> 	_displayedChallengeList;
	/// <summary>
	/// Time.time of the last completed FillFriendLists call; 0 means no load has happened yet,
	/// which the reload tests check for.
	/// </summary>
	private float						_lastListLoadTime;

	
	public void Start()
	{
		// Every coroutine here restores splash2 to this position, so Start must run before any of
		// them.
		_splash2HomePosition = splash2.transform.position;
	}
	
	
	void Update()
	{
	}
	
	
	public void CreateFriendListItems()
	{
		StartCoroutine(CreateListItems());
	}
	
	
	public void RefillFriendList()
	{
		// Reloads when nothing has been loaded yet and either list is null, or when the last load
		// is more than 600 seconds old. For example, after a load at Time.time 100, a call at 650
		// does nothing and a call at 701 reloads. CreateListItems repeats this same test before it
		// fetches.
		if((_lastListLoadTime == 0 && ServerInteractions.AllFriendsFacebook == null) ||
			((_lastListLoadTime == 0 && ServerInteractions.FriendsWithGame == null) ||
		    (_lastListLoadTime != 0 && _lastListLoadTime < Time.time - 600)))
		{
			StartCoroutine(CreateListItems());
			// Raised so that the next RefillFriendsWithoutGameList call rebuilds the invite rows.
			_refillFriendList = true;
		}
	}
	
	
	public void RefillFriendsWithoutGameList()
	{
		if(_refillFriendList)
		{
			if(ServerInteractions.AllFriendsFacebook != null)
			{
				if(ServerInteractions.AllFriendsFacebook.Count > 0)
				{
					// Create a hello world friend with no id for use in displaying the other facebook friends without a game.
					if(ServerInteractions.FriendsWithGame != null)
					{
						// The marker has id "-1", which CreateListItems later strips from
						// FriendsWithGame with RemoveAll before it builds the owners rows.
						FacebookFriend friend = new FacebookFriend();
						friend.name = "Hello";
						friend.id = "-1";

						ServerInteractions.FriendsWithGame.Add(friend);
					}

					// Rows are laid out in list order, so sorting here makes the invite rows
					// alphabetical.
					ServerInteractions.AllFriendsFacebook.Sort(SortByName);
					BuildFriendsOtherListItems(ServerInteractions.FriendsWithGame, ServerInteractions.AllFriendsFacebook);
					// The flag is cleared only after rows were built; with a null or empty
					// AllFriendsFacebook it stays true, so a later call tries again.
					_refillFriendList = false;
				}
			}
		}
	}
	

	public IEnumerator CreateNewChallenge(string friendID, string friendName, bool hasGame)
	{
		// Puts splash2 over this panel, 0.2 closer on z, as a busy cover, then waits 0.1 s before
		// building the request.
		Vector3 popupPos = transform.position;
		popupPos.z -= .2f;
		splash2.transform.position = popupPos;

		yield return new WaitForSeconds(.1f);	
		
		// Any mode not named in the switch keeps the "Freeplay" default.
		string gameMode = "Freeplay";
		switch(ChallengeManager.GameMode)
		{
			case GameState.GameMode.Arcade :
				gameMode = "Arcade";
				break;

			case GameState.GameMode.Freeplay :
				gameMode = "Freeplay";
			    break;

			case GameState.GameMode.Timed :
				gameMode = "Timed";
			    break;
		}

		CreateChallenge cc = new CreateChallenge();
		cc.ChallengType					= ChallengeManager.ChallengeType;
		// No coins are ever bet; the receiver's Facebook id and name are the values passed in from
		// the row's button.
		cc.CoinsBet						= 0;
		cc.SenderScore					= GameState.CurrentScore;
		cc.ReceivingUserFacebookID		= friendID;
		cc.ReceivingUserName			= friendName;
		cc.GameMode						= gameMode;
		cc.PowerUps						= ChallengeManager.CreateChallengeConsumableItems;

		// Challenge
		if(ChallengeManager.ChallengeType == "Challenge")
		{
			cc.CoinsToWinner			= ChallengeManager.CoinsToEarnChallenge;
			cc.RequiredToWin			= ChallengeManager.RequiredFriendScoreChallenge;
		}
		// Coop
		else
		{
			// Any ChallengeType other than the exact string "Challenge" takes the co-op reward and
			// score values.
			cc.CoinsToWinner			= ChallengeManager.CoinsToEarnCoOp;
			cc.RequiredToWin			= ChallengeManager.RequiredFriendScoreCoOp;
		}

		// The result is not returned; it is read afterwards from
		// ServerInteractions.CreateChallengeReturn.
		yield return StartCoroutine(WebInteractions.CreateChallenge(cc, hasGame));

		// The cover is removed whether the send succeeded or failed.
		splash2.transform.position = _splash2HomePosition;
		
		if(ServerInteractions.CreateChallengeReturn == ErrorType.Failure)
		{
			// The failure tooltip anchors on this panel for a game owner, or on panelFriendsOther
			// for an invite.
			GameObject from = hasGame ? this.gameObject : panelFriendsOther;
			Vector3 toolTipPos = from.transform.FindChild("FacebookPopupPosition").position;
			UIToolTipChallenge.ShowText("[A1C9DF] Sorry,\n Match failed to send.\n\n\nClick Here to Close", toolTipPos);
			
			
			// On the tooltip, only the tweens in group 1 are pointed back at the panel the tooltip
			// came from. GameObject.Find matches only an active object with this name.
			UIButtonTween[] tweens = GameObject.Find("ToolTipChallenge").GetComponents<UIButtonTween>();
			foreach(UIButtonTween tween in tweens)
			{	
				if(tween.tweenGroup == 1)
				{
					tween.tweenTarget = from;
				}
			}
		}
		else
		{
			if(hasGame == true)
			{
				Vector3 toolTipPos = this.transform.FindChild("FacebookPopupPosition").position;
				UIToolTipChallenge.ShowText("[A1C9DF]" + cc.ChallengType + " Sent[-]\n\nYour " + cc.ChallengType + " match\nhas been sent.\n\n\nClick Here to Close", toolTipPos);

				
				UIButtonTween[] tweens = GameObject.Find("ToolTipChallenge").GetComponents<UIButtonTween>();
				foreach(UIButtonTween tween in tweens)
				{	
					if(tween.tweenGroup == 1)
					{
						tween.tweenTarget = this.gameObject;
					}
				}
			}
			else
			{
				// A successful invite anchors its tooltip on the scene object found by this name
				// when the send completes.
				GameObject pop = GameObject.Find("Panel (CreateChallengeNP)");
				Vector3 toolTipPos = pop.transform.FindChild("FacebookPopupPosition").position;
				UIToolTipChallenge.ShowText("[A1C9DF]" + cc.ChallengType + " Sent[-]\n\nYour invitation\nhas been sent.\n\n\nClick Here to Close", toolTipPos);
				
				
				UIButtonTween[] tweens = GameObject.Find("ToolTipChallenge").GetComponents<UIButtonTween>();
				foreach(UIButtonTween tween in tweens)
				{	
					if(tween.tweenGroup == 1)
					{
						tween.tweenTarget = pop;
					}
				}

			}
		}
		// Set after every send, whether it failed or succeeded.
		PopulateChallengeList.NewChallengeSoReloadChallengeList = true;
	}
	
	
	private IEnumerator CreateListItems()
	{
		
		splash2.transform.position = this.transform.position;
		
		// The Facebook buttons are hidden while the Android Facebook session is valid, and shown
		// otherwise.
		if(FacebookAndroid.isSessionValid())
		{
			facebookButtonChallenge.SetActiveRecursively(false);
			facebookButtonChallengeNP.SetActiveRecursively(false);
		}
		else
		{
			facebookButtonChallenge.SetActiveRecursively(true);
			facebookButtonChallengeNP.SetActiveRecursively(true);
		}
	
		
		// Clearing waits 0.1 s per pass for as long as rows remain.
		yield return StartCoroutine(ClearListItems());
		
		
		splash2.transform.position = _splash2HomePosition;

		
		// If logged in anonymously without playerGUID we want to show the Login popup
		if((ServerInteractions.LocalUserInfo.PlayerGUID == null) ||
			(ServerInteractions.LocalUserInfo.PlayerGUID == "0"))
		{
			Vector3 toolTipPos = this.transform.FindChild("FacebookPopupPosition").position;
			UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLogging into Facebook will enable Challenge and Co-op matches with your Facebook friends.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\nOr Tap Here to Close", toolTipPos, "FacebookBlock");
			
			
			// Waits until the login tooltip is closed, then until WebInteractions.loginComplete is
			// true. If login never completes, this coroutine stays here and no rows are built.
			yield return new WaitForSeconds(.25f);
			while(UIToolTipFacebook.toolTipDisplayed)
			{
				yield return null;
			}
			yield return new WaitForSeconds(.25f);
			
			while(WebInteractions.loginComplete == false)
			{
				yield return null;
			}
		}

		
		// The cover goes back over the panel for the fetch and build.
		splash2.transform.position = this.transform.position;
		
		
		// Three scenarios for login
		// - No login before has a playerGUID of "0" so show Login.
		// - Logged in but not this session.
		// - Logged in since last list load.
		if((ServerInteractions.LocalUserInfo.PlayerGUID != null) && 
			(ServerInteractions.LocalUserInfo.PlayerGUID != "0"))
		{
			// Only here is _lastListLoadTime set, and only after FillFriendLists has finished.
			if((_lastListLoadTime == 0 && ServerInteractions.AllFriendsFacebook == null) ||
			((_lastListLoadTime == 0 && ServerInteractions.FriendsWithGame == null) ||
		    (_lastListLoadTime != 0 && _lastListLoadTime < Time.time - 600)))
			{
				yield return StartCoroutine(WebInteractions.FillFriendLists());
				_lastListLoadTime = Time.time;
			}
			
			
			if(ServerInteractions.FriendsWithGame != null)
			{
				// Remove that Hello World person we added because we want him in his own list with null for his state.
				ServerInteractions.FriendsWithGame.RemoveAll(g => g.id == "-1");
				
				// With no real owners left, the owners list stays empty after clearing.
				if(ServerInteractions.FriendsWithGame.Count > 0)
				{
					ServerInteractions.FriendsWithGame.Sort(SortByName);
					BuildFriendsWithGameListItems(ServerInteractions.FriendsWithGame);
				}
			}
		}

		// Reached on both paths, including when the GUID is still null or "0" after the login
		// wait.
		splash2.transform.position = _splash2HomePosition;
	}
	
	
	private IEnumerator ClearListItems()
	{
		// Remove all children.
		while(friendsWithGameList.transform.childCount > 0)
		{
			// Each pass stops each row's photo download and schedules its removal 0.05 s later,
			// then waits 0.1 s before checking childCount again. Stopping by name matches the
			// GetFacebookPhoto coroutine that the build methods start by name.
			foreach(Transform child in friendsWithGameList.transform)
			{
				Transform panel = child.Find("Button (Start)");
        		if(panel != null)
        		{
					Transform playerPhoto = panel.Find("PlayerPhoto");
					if(playerPhoto != null)
					{
						playerPhoto.GetComponent<PlayerFacebookPhoto>().StopCoroutine("GetFacebookPhoto");
					}
        		}
				StartCoroutine(RemoveListItems(child, .05f));
			}
			yield return new WaitForSeconds(.1f);
		}

		// The invite list is cleared the same way, but only after the owners list is empty.
		while(friendsOtherList.transform.childCount > 0)
		{
			foreach(Transform child in friendsOtherList.transform)
			{
				Transform panel = child.Find("Button (Start)");
        		if(panel != null)
        		{
					Transform playerPhoto = panel.Find("PlayerPhoto");
					if(playerPhoto != null)
					{
						playerPhoto.GetComponent<PlayerFacebookPhoto>().StopCoroutine("GetFacebookPhoto");
					}
        		}
				StartCoroutine(RemoveListItems(child, .05f));
			}
			yield return new WaitForSeconds(.1f);
		}
	}
	
	
	private IEnumerator RemoveListItems(Transform t, float time)
	{
		yield return new WaitForSeconds(time);
		// Rows go back to the pool that CreatePooled draws from, so a later build can reuse them
		// with their old label text.
		ObjectPoolManager.DestroyPooled(t.gameObject);
	}
	
	
	private void BuildFriendsWithGameListItems(List<FacebookFriend> friendsWithGame)
	{
		// Rows spawn at the list's world position, then are reparented and stepped down 45 units
		// each from the list's local origin.
		Vector3 pPos = friendsWithGameList.transform.position;
		Vector3 listPosition = new Vector3(0, 0, 0);
		// A pooled item may have been an invite row, so each row gets the prefab's text back.
		string summaryText = Array.Find(friendListObject.GetComponentsInChildren<UILabel>(), l => l.name == "Label (Summary 1)").text;
		
		foreach(FacebookFriend f in friendsWithGame)
		{
			GameObject item = ObjectPoolManager.CreatePooled(friendListObject, pPos, Quaternion.identity);
			item.name = "Item";
			
			Transform[] allChildren = item.GetComponentsInChildren<Transform>();
			foreach(Transform child in allChildren)
			{
				if(child.name == "Label (Player Name)")
				{
					child.GetComponent<UILabel>().text = f.name;
				}
				else if(child.name == "Label (Summary 1)")
				{
					child.GetComponent<UILabel>().text = summaryText;
				}
				else if(child.name == "PlayerPhoto")
				{
					// The photo download is started by name so ClearListItems can stop it. The row
					// takes its scroll bumpers and scale panel from this panel.
					child.GetComponent<PlayerFacebookPhoto>().StartCoroutine("GetFacebookPhoto", f.id);
					child.GetComponent<MenuBlockHandler>().bumperTop = bumperTop.transform;
					child.GetComponent<MenuBlockHandler>().bumperBottom = bumperBottom.transform;
					child.GetComponent<MenuBlockHandler>().uiScale = transform.GetComponent<UIButtonScaleOnEnablePanel>();
					
					child.GetComponent<PlayerFacebookPhoto>().uiScale = transform.GetComponent<UIButtonScaleOnEnablePanel>();
				}
				else if(child.name == "Button (Start)")
				{
					// It's in the prefab but adding it here anyway.
					CreateNewChallenge newChallenge = child.GetComponent<CreateNewChallenge>();
					newChallenge.friendID = f.id;
					newChallenge.friendName = f.name;
					// true marks an owners row.
					newChallenge.hasGame = true;
					newChallenge.panelCreateChallenge = transform;
				}
			}
			
			// The parent is set first so that the scale and position that follow are in list
			// space.
			item.transform.parent = friendsWithGameList.transform;
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			item.transform.localPosition = listPosition;
			listPosition.y -= 45;
		}
		

		// Three rows leave listPosition.y at -135, so listPos is 135 - 40 = 95. A scroll panel at
		// local y above 95 is past the content and is reset.
		float listPos = listPosition.y;
		listPos *= -1;
		listPos -= 40;
		if(friendsWithGameList.transform.parent.localPosition.y > listPos)
		{
			friendsWithGameList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
	
	
	private void BuildFriendsOtherListItems(List<FacebookFriend> friendsWithGame, List<FacebookFriend> allFriendsFacebook)
	{
		Vector3 pPos = friendsOtherList.transform.position;
		Vector3 listPosition = new Vector3(0, 0, 0);
		
		foreach(FacebookFriend f in allFriendsFacebook)
		{
			// A friend gets an invite row only when no entry in friendsWithGame has the same id. A
			// null list gives every friend a row.
			if(friendsWithGame == null || friendsWithGame.Find(x => x.id == f.id) == null)
			{
				GameObject item = ObjectPoolManager.CreatePooled(friendListObject, pPos, Quaternion.identity);
				item.name = "Item";
			
				Transform[] allChildren = item.GetComponentsInChildren<Transform>();
				foreach(Transform child in allChildren)
				{
					if(child.name == "Label (Player Name)")
					{
						child.GetComponent<UILabel>().text = f.name;
					}
					else if(child.name == "Label (Summary 1)")
					{
						// The invite list shows "INVITE" where the owners list shows the prefab's
						// text.
						child.GetComponent<UILabel>().text = "INVITE";
					}
					else if(child.name == "PlayerPhoto")
					{
						child.GetComponent<PlayerFacebookPhoto>().StartCoroutine("GetFacebookPhoto", f.id);
						// Invite rows take their bumpers and scale panel from the other-friends
						// panel instead of this one.
						child.GetComponent<MenuBlockHandler>().bumperTop = bumperTopOtherFriends.transform;
						child.GetComponent<MenuBlockHandler>().bumperBottom = bumperBottomOtherFriends.transform;
						child.GetComponent<MenuBlockHandler>().uiScale = panelFriendsOther.transform.GetComponent<UIButtonScaleOnEnablePanel>();
					
						child.GetComponent<PlayerFacebookPhoto>().uiScale = panelFriendsOther.transform.GetComponent<UIButtonScaleOnEnablePanel>();
					}
					else if(child.name == "Button (Start)")
					{
						// It's in the prefab but adding it here anyway.
						CreateNewChallenge newChallenge = child.GetComponent<CreateNewChallenge>();
						newChallenge.friendID = f.id;
						newChallenge.friendName = f.name;
						// false marks an invite row.
						newChallenge.hasGame = false;
						newChallenge.panelCreateChallenge = transform;
					}
				}
			
				item.transform.parent = friendsOtherList.transform;
				item.transform.localScale = new Vector3(1f, 1f, 1f);
				item.transform.localPosition = listPosition;
				listPosition.y -= 45;
			}
		}

		// With no invite rows, y stays 0 and listPos is -40, so any panel y above -40 is reset.
		float listPos = listPosition.y;
		listPos *= -1;
		listPos -= 40;
		if(friendsOtherList.transform.parent.localPosition.y > listPos)
		{
			friendsOtherList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
	
	
	private int SortByName(FacebookFriend x, FacebookFriend y)
	{
		// string.Compare is culture-sensitive and sorts a null name before any other name.
		return string.Compare(x.name, y.name);
	}
}
