using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Web interactions. Facebook integration - !important! MUST be setup as name "Web Interactions" in the main menu!
/// http://prime31.com/projects/view/2342
/// </summary>
public class WebInteractions:MonoBehaviour
{
	/// <summary>
	/// This is a flag that forces the game to wait before continuing while the web load takes place.
	/// </summary>
	public static bool webLoadComplete;
	public static bool loginComplete = true;
	
	static WebInteractions mInstance;

	ServerInteractions _serverInteractions;	
	bool _serverReachable;
	bool _facebookIDFound;
	
	Transform _splashScreen;
	Vector3 _splashScreenHidePosition;
	Vector3 _splashScreenShowPosition;
	
	bool _paused;
	
	bool _prime31FacebookLogin;

	public void Awake()
	{
		mInstance = this;
	}
	
	// Use this for initialization
	public void Start()
	{		
		Debug.Log("Start called.");	
		_serverInteractions = GameObject.Find("Game State Object").GetComponent<ServerInteractions>();
		// Both coroutines start in the same frame, and GameLaunch waits 0.1 s before it queries
		// the session that init sets up.
		StartCoroutine(InitializeFacebook());	
		StartCoroutine(GameLaunch());
		_splashScreen = GameObject.Find ("Panel (Splash)").transform;
		_splashScreenShowPosition = GameObject.Find ("Panel (Parent)").transform.position;
		// One unit nearer the camera than the parent panel, so the splash panel draws in front of
		// the menu while shown.
		_splashScreenShowPosition.z --;
		// Captures the position the splash has in the scene when Start runs, so HideSplashScreen
		// can move it back there.
		_splashScreenHidePosition = new Vector3(_splashScreen.position.x, _splashScreen.position.y, _splashScreen.position.z);
	}
	
	// Use this for OS pause -- Also called when returning from Facebook App
	public void OnApplicationPause()
	{
		// Unity calls this on both pause and resume, and the toggle treats every second call as a
		// resume. The relaunch below happens only in the main menu and only when Login has not
		// started its own Facebook login.
		if(_paused)
		{
			_paused = false;
			Debug.Log("OnApplicationPause Un-Paused.");
			// See if we logged into Facebook on the web!
			if( ( GameState.CurrentGameMode==GameState.GameMode.MainMenu) && (!mInstance._prime31FacebookLogin))
			{
				// See if server contact available				
				StartCoroutine(InitializeFacebook());
				StartCoroutine(GameLaunch());
			}
		}
		else
		{
			_paused = true;
			Debug.Log("OnApplicationPause Paused.");
		}
	}
	
	IEnumerator GameLaunch()
	{
		bool hasVexAccount=false;
		bool isLoggedIntoFacebook=false;
		bool canAccessServer=false;
				
		Debug.Log("GameLaunch called.");
		
		// Wait for Prime31 to get out of pause
		yield return new WaitForSeconds(0.1f);
		
		// THIS IS THE ENTRY POINT FOR GAME INITIAL BOOT! *************************
		
		// Check for a valid Facebook session
		Debug.Log("GameLaunch - FacebookGetNameID called.");
		yield return mInstance.StartCoroutine(FacebookGetNameID());
		if(VexWebInteractionStates.userFacebookID!=null)
		{
			isLoggedIntoFacebook = true;
		}
		
		// Check to see if the GUID is set in the phone
		if(ServerInteractions.LocalUserInfo.FacebookID!="-1")
		{
			hasVexAccount = true;
		}
		
		// Find the ID to start the check with
		string facebookID = string.Empty;
		
		if(isLoggedIntoFacebook)
		{
			facebookID = VexWebInteractionStates.userFacebookID;
		}
		else
		{
			facebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		
		Debug.Log("GameLaunch - GetGUIDs called.");
		// Find the local GUID the clients, reach, set _serverReachable, _facebookIDFound 
		yield return mInstance.StartCoroutine(GetGUIDs(facebookID));
		
		// When the server cannot be reached, hasVexAccount keeps its value from the local
		// FacebookID check. canAccessServer stays false, so no server step below runs.
		if(mInstance._serverReachable)
		{
			canAccessServer = true;
			if(mInstance._facebookIDFound)
			{
				hasVexAccount = true;
				Debug.Log("_facebookIDFound Set To TRUE.");
			}
			else
			{
				hasVexAccount = false;
			}
		}
		
		// **************************** GameLaunch() PURCHASE SYSTEM SYNC ********************************
		
		// Sync Server to User
		Debug.Log("GameLaunch - GetGUIDs end.");
		Debug.Log("GameLaunch - hasVexAccount: " + hasVexAccount.ToString()+
				" isLoggedIntoFacebook: "+isLoggedIntoFacebook.ToString()+
				" canAccessServer: "+canAccessServer);
		Debug.Log("GameLaunch - LocalUserInfo.LocalGUID: "+ServerInteractions.LocalUserInfo.LocalGUID);
		Debug.Log("GameLaunch - LocalUserInfoTemp.LocalGUID: "+ServerInteractions.LocalUserInfoTemp.LocalGUID);
		Debug.Log("GameLaunch - FacebookID: "+VexWebInteractionStates.userFacebookID);
		
		// NEW user - we have a server connection and the FB is logged in
		if((hasVexAccount == false)&&(canAccessServer))
		{			 			
			if(isLoggedIntoFacebook)
			{
				Debug.Log("CreateNewUser called.");
				yield return mInstance.StartCoroutine(mInstance.CreateNewUser(false));
				
				// CreateNewUser sets _facebookIDFound only when CreatePlayer returns NONE or
				// PlayerUpdated, so a failed create leaves hasVexAccount false.
				if(mInstance._facebookIDFound)
				{
					hasVexAccount = true;
				}
				
				Debug.Log("CreateNewUser end.");
			}
		}
		
		// EXISTING USER
		if((hasVexAccount == true)&&(canAccessServer))
		{			
			// Existing player with SAME GUID (meaning server has no info) (new player)
			if(ServerInteractions.LocalUserInfo.LocalGUID==ServerInteractions.LocalUserInfoTemp.LocalGUID)
			{
				Debug.Log("BackupToServer called.");
				yield return mInstance.StartCoroutine(BackupToServerPurchasedConsumables());
				yield return mInstance.StartCoroutine(BackupToServerPurchasedUnlockables());
				yield return mInstance.StartCoroutine(BackupToServerCoinCount());
				Debug.Log("BackupToServer end.");
			}
			// Existing player with DIFF GUID
			if(ServerInteractions.LocalUserInfo.LocalGUID!=ServerInteractions.LocalUserInfoTemp.LocalGUID)
			{
				Debug.Log("Create New User Instance Begin.");
				yield return mInstance.StartCoroutine(CreateNewUser(false));
				Debug.Log("Create New User Instance Complete.");
			}
		}
		
		
		// Retrieve Challenge
		if(hasVexAccount&&canAccessServer)
		{
			Debug.Log("RetrieveChallenge called.");
			yield return mInstance.StartCoroutine(RetrieveChallenge());
			Debug.Log("RetrieveChallenge end.");
		}
		
		Debug.Log("LocalUserInfo: " + JsonSerializer.SerializeToString(ServerInteractions.LocalUserInfo));
		Debug.Log("LocalUserInfoTemp: " + JsonSerializer.SerializeToString(ServerInteractions.LocalUserInfoTemp));

		Debug.Log("GameLaunch complete.");
		// Set only after every step above has finished, including challenge retrieval, so code
		// waiting on this flag sees a finished sync.
		webLoadComplete = true;
		yield return null;
	}
		
	IEnumerator InitializeFacebook()
	{
		Debug.Log("InitializeFacebook - Start");
		FacebookAndroid.init();
		Debug.Log("InitializeFacebook - Complete");
		yield return null;
	}	
	
	/// <summary>
	/// Sets mInstance._serverReachable, _facebookIDFound
	/// </summary>
	static IEnumerator GetGUIDs(string facebookID)
	{
		// _facebookIDFound is not cleared here. It changes only after the server answers, so if
		// GetPlayerGUID throws or never returns, the previous value is kept.
		mInstance._serverReachable = false;
		
		// Find if the server is reachable - Find what the local GUID should be
		DataContracts.SendData sd = new DataContracts.SendData();
		sd.RequestType = DataContracts.RequestType.GetPlayerGUID;
		sd.FacebookID = facebookID;			
		
		sd.PushOS = "Android";
				
		sd.PushID = GameObject.Find("PushWooshPlugin").GetComponent<PushNotificationsAndroid>().getPushToken();
		Debug.Log("pushwoosh OS / ID:" + sd.PushOS + "/" + sd.PushID);
		// An empty string is sent in place of null when no push token exists yet. This is checked
		// after the log line, so the log may show an empty ID.
		if(sd.PushID==null)
			sd.PushID = string.Empty;
				
		yield return mInstance.StartCoroutine(mInstance._serverInteractions.GetPlayerGUID(sd));
		
		// FacebookIDNotFound still proves the server answered, so it counts as reachable but with
		// no account.
		if((ServerInteractions.GetPlayerGUIDReturn==DataContracts.ErrorType.NONE) ||
			(ServerInteractions.GetPlayerGUIDReturn==DataContracts.ErrorType.FacebookIDNotFound))
		{
			mInstance._serverReachable = true;
			if(ServerInteractions.GetPlayerGUIDReturn==DataContracts.ErrorType.NONE)
			{
				mInstance._facebookIDFound=true;
				Debug.Log("Check Server - Success");
			}
			else
			{
				mInstance._facebookIDFound=false;
				Debug.Log("Check Server - Failed to find FB ID");
			}
			Debug.Log("Check Server - Reached. FB ID: " + ServerInteractions.GetPlayerGUIDReturn.ToString() );
		}
		else
		{
			mInstance._serverReachable = false;
			mInstance._facebookIDFound=false;
			Debug.Log("Check Server - Error. " + ServerInteractions.GetPlayerGUIDReturn.ToString() );
		}
	}

		
	/// <summary>
	/// On Login, After we get userFacebookName and userFacebookID, we need to see if we store the Facebook ID
	/// If we do not store the facebook ID we then need to determine if a GUID exits. 
	/// If it does then we pass that.
	/// If it does not then we create a New GUID and create a new player.
	/// </summary>
	public static IEnumerator Login()
	{
		Debug.Log("Login - Start");
		loginComplete = false;
		ShowSplashScreen("FACEBOOK LOGIN",string.Empty);
		
		// Use this to make sure Prime31 doesn't get inplayed while we are in facebook on the web.
		mInstance._prime31FacebookLogin = true;
		
		// #1 - Facebook Login Phase	
		// Wait for Prime31 to get out of pause
		yield return new WaitForSeconds(0.1f);
		
		Debug.Log("Login - Facebook Login");
		yield return mInstance.StartCoroutine(mInstance.FacebookLogin());
		// Short settle time after the login callback before the flag is cleared and the session is
		// read.
		yield return new WaitForSeconds(0.25f);
		mInstance._prime31FacebookLogin = false;
		ShowSplashScreen("PROCESSING", string.Empty);
		
		if (VexWebInteractionStates.facebookLoginStatus == VexWebInteractionStates.ReturnStatus.FAIL)
		{
			// Ignore a failed login, continue the game regardless
			Debug.Log("Login - FB Login FAIL");
		}
		// Yeah - success mean we return with the login - NOT login complete
		else if (VexWebInteractionStates.facebookLoginStatus == VexWebInteractionStates.ReturnStatus.SUCCESS)
		{
			Debug.Log("Login - FB Login SUCCESS");
			
			// #2 - Get the ID's for ServerInteractions.LocalUserInfo and userFacebookID - we need these
			Debug.Log("Login - FacebookGetNameID");
			yield return mInstance.StartCoroutine(mInstance.FacebookGetNameID());
			Debug.Log("Login - userFacebookID: "+ VexWebInteractionStates.userFacebookID + 
				"LocalUserInfo.FacebookID: "+ ServerInteractions.LocalUserInfo.FacebookID);
			
			// We know we have to create a new player.
			// This is the chance we have to backup the important data.
			if(VexWebInteractionStates.userFacebookID!=ServerInteractions.LocalUserInfo.FacebookID)
			{
				// "-1" marks a device never linked to Facebook. A linked device first backs up its
				// data under the old account, then creates the new player with resetPlayer set to
				// true, so local items go back to defaults unless the server already has the
				// player.
				if(ServerInteractions.LocalUserInfo.FacebookID!="-1")
				{
					// Backup local data first, then createnewuser with current LocalGUID
					Debug.Log("Login - BackupToServerPurchasedConsumables");
					yield return mInstance.StartCoroutine(BackupToServerPurchasedConsumables());
					Debug.Log("Login - BackupToServerPurchasedUnlockables");
					yield return mInstance.StartCoroutine(BackupToServerPurchasedUnlockables());
					Debug.Log("Login - BackupToServerCoinCount");
					yield return mInstance.StartCoroutine(BackupToServerCoinCount());
					yield return mInstance.StartCoroutine(mInstance.CreateNewUser(true));
				}
				else
				{
					Debug.Log("Login - CreateNewUser");
					yield return mInstance.StartCoroutine(mInstance.CreateNewUser(false));
				}
			}
			
			// Retrieve Challenge
			Debug.Log("Login - RetrieveChallenge");
			yield return mInstance.StartCoroutine(RetrieveChallenge());
		}
		Debug.Log("Login - COMPLETE");
		// Reached on both FAIL and SUCCESS, so the splash is always hidden and a failed login lets
		// the game continue.
		loginComplete = true;
		HideSplashScreen();
		yield return null;
	}
	
	/// <summary>
	/// Fills the friend lists for the game
	/// AllFriendsFacebook - just light data from FB
	/// FriendsWithGame - full Vex data from Server 
	/// </summary>
	public static IEnumerator FillFriendLists()
	{
		// The server may not be getting updated with the info, so refresh it.
		// This refreshes all server information and makes sure there is no data loss
		yield return mInstance.StartCoroutine(GetGUIDs(ServerInteractions.LocalUserInfo.FacebookID));
		
		if(mInstance._serverReachable)
		{		
			///http://developers.facebook.com/docs/reference/api/user/
			// Get your friends, use Facebook for the most accurate and up-to-date listing
			if(FacebookAndroid.isSessionValid())
			{
				VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.FETCHING;
				string fbAccessToken = FacebookAndroid.getAccessToken();
				WWW www = new WWW("https://graph.facebook.com/" + ServerInteractions.LocalUserInfo.FacebookID + "/friends?access_token=" + fbAccessToken);
				yield return www;
				
				Debug.Log(www.ToString());
				string jsonFriendList = www.text;
				Debug.Log(jsonFriendList);
				
				DataContracts.FacebookFriendListData ffListData = JsonSerializer.DeserializeFromString<DataContracts.FacebookFriendListData>(jsonFriendList);
				
				// AllFriendsFacebook is null here if the response lacks "data" or will not parse.
				// Then the saved copy below is used.
				ServerInteractions.AllFriendsFacebook = ffListData.data;
			}
			
			// Use saved data for now (Network error or no session)
			if(ServerInteractions.AllFriendsFacebook==null)
			{
				// Try to load the last game FB friend list
				string facebookFriends = PlayerPrefs.GetString("AllFriendsFacebook", string.Empty);
				if (facebookFriends != string.Empty)
				{
					ServerInteractions.AllFriendsFacebook = JsonSerializer.DeserializeFromString<List<DataContracts.FacebookFriend>>(facebookFriends);
				}
			}

			
			
			// Exit with no list
			if(ServerInteractions.AllFriendsFacebook!=null)
			{
				// Send the facebook friend list to the server.
				DataContracts.SendData sd = new DataContracts.SendData();
				sd.RequestType = DataContracts.RequestType.UpdateFacebookFriendList;
				sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
				sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
				
				yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdateFacebookFriendList(sd, ServerInteractions.AllFriendsFacebook));
				Debug.Log("UpdateFacebookFriendList: " + ServerInteractions.UpdateFacebookFriendListReturn.ToString() + " count = " + ServerInteractions.FriendsWithGame.Count);
			}
		}
		yield return null;

	}

	/// <summary>
	/// Create a challenge - pass the name from FriendData
	/// </summary>
	public static IEnumerator CreateChallenge(DataContracts.CreateChallenge createChallenge, bool hasGame)
	{
		Debug.Log("CreateChallenge Start: hasGame = " + hasGame.ToString() + " cc: " + JsonSerializer.SerializeToString(createChallenge));
		
		DataContracts.SendData sd = new DataContracts.SendData();
		sd.RequestType = DataContracts.RequestType.CreateChallenge;
		sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		sd.Name = ServerInteractions.LocalUserInfo.Name;
		yield return mInstance.StartCoroutine(mInstance._serverInteractions.CreateChallenge(sd, createChallenge, hasGame));
		Debug.Log("CreateChallenge Completed: " + ServerInteractions.CreateChallengeReturn.ToString());
	}
	
	/// <summary>
	/// Retrieve challenges
	/// </summary>
	public static IEnumerator RetrieveChallenge()
	{
		Debug.Log("RetrieveChallenge - Called");
		
		// Challenges are requested only for a known server account. Otherwise this finishes right
		// away, so callers can always yield on it.
		if ((mInstance._serverReachable) && (mInstance._facebookIDFound))
		{
			Debug.Log("RetrieveChallenge - Begin");
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RetrieveChallengeList;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			// Compile the server data in to the current game challenge
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.RetrieveChallengeList(sd));
			Debug.Log("RetrieveChallenge - Complete");
		}
		yield return null;
	}

	/// <summary>
	/// After a completion, move a challenge to history and possibly create a new challenge for them.
	/// </summary>
	public static IEnumerator CompleteChallenge(DataContracts.CompleteChallenge completedChallenge)
	{
		DataContracts.SendData sd = new DataContracts.SendData();
		sd.RequestType = DataContracts.RequestType.CompleteChallenge;
		sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		// Send the completed challenge back to the server
		yield return mInstance.StartCoroutine(mInstance._serverInteractions.CompleteChallenge(sd, completedChallenge));
	}

	/// <summary>
	/// Whether a saved string holds JSON (an object or a list) worth deserialising.
	/// </summary>
	public static bool IsJson(string text)
	{
		if(string.IsNullOrEmpty(text)) return false;
		text = text.Trim();
		return (text.StartsWith("{") && text.EndsWith("}")) || (text.StartsWith("[") && text.EndsWith("]"));
	}
	
	/// <summary>
	/// Update the server data.
	/// </summary>
	public static IEnumerator UpdatePlayerInfo(string pushID)
	{
		string OS = string.Empty;
		OS = "Android";
		// The pushID null check is the only guard on the value that is sent as the push ID.
		if((ServerInteractions.LocalUserInfo.FacebookID != "-1")&&((OS=="iOS")||(OS=="Android"))&&(pushID!=null))
		{
			// Update the server
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.Name = ServerInteractions.LocalUserInfo.Name;
			sd.Email = ServerInteractions.LocalUserInfo.Email;
			sd.PlayerPassword = ServerInteractions.LocalUserInfo.PlayerPassword;
			sd.RequestType = DataContracts.RequestType.UpdatePlayer;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			sd.PushID = pushID;
			sd.PushOS = OS;
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdatePlayer(sd));			
		}
	}
	
	#region SERVER PURCHASED CONSUMABLES (AND DATABASE EXCHANGE)

	public static IEnumerator BackupToServerPurchasedConsumables()
	{
		if ((mInstance._serverReachable) && (mInstance._facebookIDFound))
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedConsumables;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdatePurchasedConsumables(sd, PurchaseItems.ConsumableItems));
		}		
		// This checks the result of the last upload, which may come from an earlier call when the
		// guard above skipped the request.
		if(ServerInteractions.UpdatePurchasedConsumablesReturn==DataContracts.ErrorType.NONE)
		{
			Debug.Log("Purchases Sent To Server");
		}
		else
		{
			Debug.Log("Purchases NOT Sent To Server");
		}
		yield return null;
	}
	
	public static IEnumerator BackupToServerConsumable(DataContracts.Consumable consumable)
	{
		// Unlike the bulk backups, only _facebookIDFound gates this request. Reachability is not
		// rechecked.
		if ((mInstance._facebookIDFound))
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedConsumable;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdatePurchasedConsumable(sd, consumable));
		}
	
		// Same as the other backups, this result may be left over from an earlier request.
		if(ServerInteractions.UpdatePurchasedConsumableReturn==DataContracts.ErrorType.NONE)
		{
			Debug.Log("Consumable UPDATED In Game has been Sent To Server");
		}
		else
		{
			Debug.Log("Consumable UPDATED In Game has NOT Sent To Server");
		}
		yield return null;
	}

	/// <summary>
	/// Purpose: Determines what items the player owns.  Allows a refund mechanism.
	/// Only the server really knows what you bought unless using IAB.
	/// </summary>
	static IEnumerator ReplaceLocalPurchasedConsumables()
	{
		if (mInstance._serverReachable)
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestPurchasedConsumables;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;

			// Handle the return
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.RequestPurchasedConsumables(sd));
			if (ServerInteractions.RequestPurchasedConsumablesReturn==DataContracts.ErrorType.NONE)
			{
				foreach (DataContracts.Consumable consumable in PurchaseItems.ConsumableItems)
				{
					// Find returns null when the server list has no entry with this consumable's
					// name, and reading Count on null throws. The server list must hold every
					// local consumable name.
					consumable.Count = ServerInteractions.PurchasedConsumables.Find(i => i.Name == consumable.Name).Count;
				}

				// Save local counts
				PlayerPrefs.SetString("ConsumableItems", JsonSerializer.SerializeToString(PurchaseItems.ConsumableItems));
				Debug.Log("Consumables Returned From Server: " + JsonSerializer.SerializeToString(ServerInteractions.PurchasedConsumables));
			}
			else if (ServerInteractions.RequestPurchasedConsumablesReturn==DataContracts.ErrorType.NoDataReturned)
			{
				// No server data means the server has no record, so local consumables go back to
				// their defaults.
				PurchaseItems.RefillConsumableItems();
				Debug.Log("Consumables RESET: " + JsonSerializer.SerializeToString(ServerInteractions.PurchasedConsumables));
			}
			else
			{
				Debug.Log("Consumables NOT Returned From Server");
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Refreshes Consumable counts from server on gui return from facebook!
	/// </summary>
	public static IEnumerator HandleFacebookFreeConsumables()
	{
		if ((mInstance._serverReachable) && (mInstance._facebookIDFound))
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestPurchasedConsumables;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;

			// Handle the return
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.RequestPurchasedConsumables(sd));
			if (ServerInteractions.RequestPurchasedConsumablesReturn==DataContracts.ErrorType.NONE)
			{
				foreach (DataContracts.Consumable consumable in PurchaseItems.ConsumableItems)
				{
					// Find returns null when the server list has no entry with this consumable's
					// name, and reading Count on null throws. The server list must hold every
					// local consumable name.
					consumable.Count = ServerInteractions.PurchasedConsumables.Find(i => i.Name == consumable.Name).Count;
				}

				// Save local counts
				PlayerPrefs.SetString("ConsumableItems", JsonSerializer.SerializeToString(PurchaseItems.ConsumableItems));
				Debug.Log("HandleFacebookFreeConsumables - Consumables Returned From Server: " + JsonSerializer.SerializeToString(ServerInteractions.PurchasedConsumables));
			}
			// Now if refilled back it up! Sync!
			mInstance.StartCoroutine(BackupToServerPurchasedConsumables());
		}
	}
	
	public static IEnumerator BackupToServerPurchasedUnlockables()
	{
		if ((mInstance._serverReachable) && (mInstance._facebookIDFound))
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedUnlockables;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdatePurchasedUnlockables(sd, PurchaseItems.UnlockableItems));
		}
	
		if(ServerInteractions.UpdatePurchasedUnlockablesReturn==DataContracts.ErrorType.NONE)
		{
			Debug.Log("BACKUP - UpdatePurchasedUnlockablesReturn Sent To Server");
		}
		else
		{
			Debug.Log("BACKUP - UpdatePurchasedUnlockablesReturn NOT Sent To Server");
		}
		yield return null;
	}
	
	/// <summary>
	/// Purpose: Determines what items the player owns.  Allows a refund mechanism.
	/// We only get the data here.
	/// </summary>
	static IEnumerator ReplaceLocalPurchasedUnlockables()
	{
		if (mInstance._serverReachable)
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestPurchasedUnlockables;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			
			// Handle the return
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.RequestPurchasedUnlockables(sd));
			
			if (ServerInteractions.RequestPurchasedUnlockablesReturn==DataContracts.ErrorType.NONE)
			{
				// Reset all and make sure that non with the same name are unlocked
				PurchaseItems.ResetUnlockables();

				foreach (DataContracts.Unlockable serverUnlockableItem in ServerInteractions.PurchasedUnlocables)
				{				
					// Check the local player has this item already and it's unlocked - sentinal
					DataContracts.Unlockable localUnlockableItem = PurchaseItems.UnlockableItems.Find(i=>i.Name==serverUnlockableItem.Name);
					if(serverUnlockableItem.Unlocked)
					{
						localUnlockableItem.Unlocked = true; // See if sentinal
					}
					else // Set it to what the game version will allow
					{
						// This branch writes to the server item, not the local one. Local state
						// keeps its reset value.
						if(PurchaseItems.GameVersion=="Full")
						{
							serverUnlockableItem.Unlocked=true;
						}
						else
						{
							serverUnlockableItem.Unlocked=false;
						}
					}
				}
				
				// Save local counts
				PlayerPrefs.SetString("UnlockableItems", JsonSerializer.SerializeToString(PurchaseItems.UnlockableItems));
				
				// Rebuilds the menu buttons so they show the new unlock state.
				mInstance.StartCoroutine(GameObject.Find("Panel (Parent)").GetComponent<ButtonEvents>().ButtonSetup());
				
				Debug.Log("ReplaceLocalPurchasedUnlockables - Unlockables Recieved");
			}
			else if (ServerInteractions.RequestPurchasedUnlockablesReturn==DataContracts.ErrorType.NoDataReturned)
			{
				// "none" is stored as a marker for an empty server record, not as JSON.
				PlayerPrefs.SetString("UnlockableItems", "none");
				Debug.Log("ReplaceLocalPurchasedUnlockables - Unlockables NO DATA");
			}
			else
			{
				Debug.Log("ReplaceLocalPurchasedUnlockables - Failure");
			}
		}
		yield return null;
	}

	public static IEnumerator BackupToServerCoinCount()
	{
		if ((mInstance._serverReachable) && (mInstance._facebookIDFound))
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdateCoinCount;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.UpdateCoinCount(sd, PurchaseItems.Coins));
		}
	
		if(ServerInteractions.UpdateCoinCountReturn==DataContracts.ErrorType.NONE)
		{
			Debug.Log("BACKUP - UpdateCoinCountReturn Sent To Server");
		}
		else
		{
			Debug.Log("BACKUP - UpdateCoinCountReturn NOT Sent To Server");
		}
		yield return null;
	}
	
	/// <summary>
	/// Server sync request of coins - here to make multiplatform possible.
	/// </summary>
	static IEnumerator ReplaceLocalCoinCount()
	{
		if (mInstance._serverReachable)
		{
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestCoinCount;
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			
			// Handle the return
			yield return mInstance.StartCoroutine(mInstance._serverInteractions.RequestCoinCount(sd));
			
			if (ServerInteractions.RequestCoinCountReturn==DataContracts.ErrorType.NONE)
			{
				// The server count overwrites local coins, both saved and in memory, and the menu
				// display is then refreshed.
				PlayerPrefs.SetInt("Coins", ServerInteractions.ServerCoinCount);
				PurchaseItems.Coins = ServerInteractions.ServerCoinCount;
				MainMenuFunctions.UpdateCoins();
				Debug.Log("ReplaceLocalCoinCount - Coins Recieved");
			}
			else if (ServerInteractions.RequestCoinCountReturn==DataContracts.ErrorType.NoDataReturned)
			{
				// With no server record only the saved value becomes 100. PurchaseItems.Coins and
				// the display stay as they were.
				PlayerPrefs.SetInt("Coins", 100);
				Debug.Log("ReplaceLocalCoinCount - No Data Returned");
			}
			else
			{
				Debug.Log("ReplaceLocalCoinCount - Failure");
			}
		}
		yield return null;
	}	
	#endregion	

	#region SPLASH SCREEN
	// Called by FB when login or GetNameID complete
	public static void ShowSplashScreen(string topText, string bottomText)
	{
		// Turn the splash screen on
		mInstance._splashScreen.position=mInstance._splashScreenShowPosition;		
		// An empty string keeps the label's current text, which is "LOADING" or "PLEASE WAIT"
		// after a hide.
		if(topText!=string.Empty)
		{
			mInstance._splashScreen.FindChild("Label Top").GetComponent<UILabel>().text = topText;
		}
		if(bottomText!=string.Empty)
		{
			mInstance._splashScreen.FindChild("Label Bottom").GetComponent<UILabel>().text = bottomText;
		}
	}

	public static void HideSplashScreen()
	{
		// Labels go back to their default text so the next show with empty strings displays them.
		mInstance._splashScreen.position=mInstance._splashScreenHidePosition;
		// Update Text to false state
		mInstance._splashScreen.FindChild("Label Top").GetComponent<UILabel>().text = "LOADING";
		mInstance._splashScreen.FindChild("Label Bottom").GetComponent<UILabel>().text = "PLEASE WAIT";
	}
	#endregion
	
	#region SOCIAL NETWORK EXCHANGE	
	/// <summary>
	/// Create the player on the server and sync the local data with it
	/// </summary>
	IEnumerator CreateNewUser(bool resetPlayer)
	{
		Debug.Log("CreateNewUser - Begin");
		DataContracts.SendData sd = new DataContracts.SendData();
		
		// User IDs
		sd.RequestType = DataContracts.RequestType.CreatePlayer;		
		sd.FacebookID = VexWebInteractionStates.userFacebookID;
		sd.Name = VexWebInteractionStates.userFacebookName;
		
		// This repeats the assignment above when the ID is not null. Otherwise it uses the stored
		// ID and name, which are "-1" plus the saved name on an unlinked device.
		if(VexWebInteractionStates.userFacebookID!=null)
		{
			sd.FacebookID = VexWebInteractionStates.userFacebookID;
			sd.Name = VexWebInteractionStates.userFacebookName;
		}
		else
		{
			sd.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			sd.Name = ServerInteractions.LocalUserInfo.Name;
		}
				
		// A new LocalGUID is generated on every create call. The server's PlayerUpdated reply
		// signals that this Facebook ID already existed.
		Guid guid = Guid.NewGuid();
		sd.LocalGUID = guid.ToString();		
		
		// Push Notifications
		sd.PushID = string.Empty;
		
		
		
		sd.PushOS = "Android";

		sd.PushID = GameObject.Find("PushWooshPlugin").GetComponent<PushNotificationsAndroid>().getPushToken();
		Debug.Log("pushwoosh OS / ID:" + sd.PushOS + "/" + sd.PushID);
		
		yield return StartCoroutine(_serverInteractions.CreatePlayer(sd));

		Debug.Log("CreateNewUser - CreatePlayer Result: " + ServerInteractions.CreatePlayerReturn.ToString() );
		// Worked out, now sync the player to it's own instance
		if((ServerInteractions.CreatePlayerReturn==DataContracts.ErrorType.NONE) || 
			(ServerInteractions.CreatePlayerReturn==DataContracts.ErrorType.PlayerUpdated))
		{
			_facebookIDFound=true;
		
			// Before we leave, make sure we create new server friend lists for new player			
			PlayerPrefs.SetString("AllFriendsWithGame", string.Empty);
			PlayerPrefs.SetString("AllFriendsFacebook", string.Empty);
			
			// Get the coin and consumables and unlockables
			if(ServerInteractions.CreatePlayerReturn==DataContracts.ErrorType.PlayerUpdated)
			{
				// Grab data for local
				yield return StartCoroutine(ReplaceLocalPurchasedConsumables());
				yield return StartCoroutine(ReplaceLocalPurchasedUnlockables());
				yield return StartCoroutine(ReplaceLocalCoinCount());
				
			}
			else
			{			
				// resetPlayer is true only when switching away from an account that was already
				// linked. Then the new player starts from default items, and otherwise keeps its
				// local items plus the login bonus.
				if(resetPlayer)
				{
					// NEW PLAYER - keep it completely free - DLC pack will override this
					PurchaseItems.RefillConsumableItems();
					PurchaseItems.ResetUnlockables(); // Reset to Game Values
					PurchaseItems.ResetCoins();
					MainMenuFunctions.UpdateCoins();
				}
				else
				{
					PurchaseItems.AddFacebookLoginConsumables();
				}
				
				// Backup local data
				yield return StartCoroutine(BackupToServerPurchasedConsumables());
				yield return StartCoroutine(BackupToServerPurchasedUnlockables());
				yield return StartCoroutine(BackupToServerCoinCount());
			}			
		}
	}
	
	IEnumerator FacebookGetNameID()
	{
		Debug.Log("FacebookGetNameID - Begin - Session Valid: "+FacebookAndroid.isSessionValid());
		if (FacebookAndroid.isSessionValid())
		{
			// Start the request - watch out - this could be the failure point
			VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.FETCHING;
			
			// Start loading the data and then wait on it - Request < 10s
			Facebook.instance.graphRequest("me", HTTPVerb.GET, new Dictionary<string, object>() { { "fields", "id,name" } }, mInstance.completionHandlerMe );
		
			// Polls until completionHandlerMe replaces FETCHING with SUCCESS or FAIL. If the graph
			// request never calls back, this coroutine never ends, and neither does GameLaunch or
			// Login.
			while (VexWebInteractionStates.facebookCustomRequest==VexWebInteractionStates.ReturnStatus.FETCHING)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.1f);		
		}
		Debug.Log("FacebookGetNameID - End");
	}
	
	IEnumerator FacebookLogin()
	{		
		VexWebInteractionStates.facebookLoginStatus = VexWebInteractionStates.ReturnStatus.FETCHING;			
		Debug.Log("FacebookLogin - Facebook Login SSO ANDROID");
		FacebookAndroid.login();		
		Debug.Log("FacebookLogin - Wait for Login Return");
		// Waits for the login callback to move facebookLoginStatus off FETCHING. Nothing in this
		// method sets it back, so a callback that never fires keeps Login waiting with the splash
		// screen up.
		while(VexWebInteractionStates.facebookLoginStatus==VexWebInteractionStates.ReturnStatus.FETCHING)
		{
			yield return null;
		}
	}
	
	private void completionHandlerMe(string error, object result)
	{
		// Optional: note that success doesn't necessarily mean that the user logged in!
		VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.FAIL;
		if (error != null)
		{
			Debug.LogError(error);
		}
		else if (result.GetType() == typeof(Hashtable))
		{
			Hashtable dict = (Hashtable)result;	
			VexWebInteractionStates.userFacebookID = (string)dict["id"];
			VexWebInteractionStates.userFacebookName=(string)dict["name"];
			Debug.Log("Facebook Me Request Result: "+VexWebInteractionStates.userFacebookID+" "+VexWebInteractionStates.userFacebookName);
			VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.SUCCESS;
		}
		else
		{
			Debug.Log("result is not a hashtable");
		}
	}
	
	private void completionHandlerFriends(string error, object result)
	{
		Debug.Log("completionHandlerFriends - Begin");
		VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.FAIL;
		if (error != null)
		{
			Debug.LogError(error);
		}
		else if (result.GetType() == typeof(Hashtable))
		{
			Debug.Log("completionHandlerFriends - Processing");
			Hashtable dict = (Hashtable)result;
			// Assumes "data" holds an ArrayList of hashtables. Any other shape throws on the cast.
			ArrayList friendData = (ArrayList)dict["data"];
			
			if(ServerInteractions.AllFriendsFacebook!=null)
			{
				ServerInteractions.AllFriendsFacebook.Clear();
			}
			else
			{
				ServerInteractions.AllFriendsFacebook= new List<DataContracts.FacebookFriend>();
			}
			
			foreach(Hashtable friend in friendData)
			{
				DataContracts.FacebookFriend newFacebookFriend = new DataContracts.FacebookFriend();		
				newFacebookFriend.name = (string)friend["name"];
				newFacebookFriend.id = (string)friend["id"];

				ServerInteractions.AllFriendsFacebook.Add(newFacebookFriend);
			}

			// Save local counts
			PlayerPrefs.SetString("AllFriendsFacebook", JsonSerializer.SerializeToString(ServerInteractions.AllFriendsFacebook));
			
			VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.SUCCESS;
			
			Debug.Log("completionHandlerFriends - Complete: Friends found: "+ServerInteractions.AllFriendsFacebook.Count);
		}
		else if (result.GetType() == typeof(ArrayList))
		{
			ArrayList dictFriendData = (ArrayList)result;
			if(ServerInteractions.AllFriendsFacebook!=null)
			{
				ServerInteractions.AllFriendsFacebook.Clear();
			}
			else
			{
				ServerInteractions.AllFriendsFacebook= new List<DataContracts.FacebookFriend>();
			}
			foreach(Hashtable friend in dictFriendData)
			{
				DataContracts.FacebookFriend newFacebookFriend = new DataContracts.FacebookFriend();		
				newFacebookFriend.name = (string)friend["name"];
				newFacebookFriend.id = (string)friend["id"];

				ServerInteractions.AllFriendsFacebook.Add(newFacebookFriend);
			}

			// Save local counts
			PlayerPrefs.SetString("AllFriendsFacebook", JsonSerializer.SerializeToString(ServerInteractions.AllFriendsFacebook));
			
			VexWebInteractionStates.facebookCustomRequest = VexWebInteractionStates.ReturnStatus.SUCCESS;
		}
	}
	#endregion
}
