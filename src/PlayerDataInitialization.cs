/*
 * Sends the player's startup server requests when the behaviour starts: player GUID, challenge
 * list, friend list, purchased consumables, purchased unlockables and coin count. Each request
 * builds a SendData with its RequestType and the player's identity from
 * ServerInteractions.LocalUserInfo, then runs the matching ServerInteractions coroutine on this
 * behaviour. The requests start one after another without waiting for replies.
 */
using UnityEngine;
using DataContracts;

public class PlayerDataInitialization : MonoBehaviour 
{
	public SendData PlayerData
	{
		get
		{
			return playerData;
		}
		set
		{
			playerData = value;
		}
	}
	
	SendData playerData;
	ServerInteractions serverInteractions;
	
	public void Start () 
	{
		// Must be found before the calls below, which all run their coroutines through this
		// component; the coroutines stop if this behaviour's GameObject is deactivated or
		// destroyed.
		serverInteractions = GameObject.Find("Game State Object").GetComponent<ServerInteractions>();
		// The order matters for when each request is built. The later requests read
		// LocalUserInfo.PlayerGUID right after the GUID coroutine is started, so they carry
		// whatever GUID is stored at that moment.
		PlayerGUIDStart();
		ChallengeListStart();
		FriendsListStart();
		PurchasedConsumablesStart();
		PurchasedUnlockablesStart();
		CoinCountStart();
	}
	
	public void Update () 
	{
	
	}
		
	/// <summary>
	/// Uses the inverse of the shared identity test. A usable email sends Email with
	/// PlayerPassword; otherwise only FacebookID is sent. Unlike the other requests, it sends no
	/// PlayerGUID.
	/// </summary>
	void PlayerGUIDStart()
	{
		if (ServerInteractions.LocalUserInfo.Email != null &&
			ServerInteractions.LocalUserInfo.Email != string.Empty && ServerInteractions.LocalUserInfo.Email != "0")
		{
				SendData playerGUIDReq = new SendData();
			playerGUIDReq.RequestType = RequestType.GetPlayerGUID;
			playerGUIDReq.Email = ServerInteractions.LocalUserInfo.Email;
			playerGUIDReq.PlayerPassword = ServerInteractions.LocalUserInfo.PlayerPassword;
			
			StartCoroutine(serverInteractions.GetPlayerGUID(playerGUIDReq));
		}
		else
		{
			SendData playerGUIDReq = new SendData();
			playerGUIDReq.RequestType = RequestType.GetPlayerGUID;
			playerGUIDReq.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
			
			StartCoroutine(serverInteractions.GetPlayerGUID(playerGUIDReq));
		}
	}
	
	/// <summary>
	/// Identity rule shared by the requests below: a null, empty or "0" email falls back to FacebookID.
	/// Exactly one of the two is set, plus the current PlayerGUID.
	/// </summary>
	void ChallengeListStart()
	{
		SendData retrieveChallengeListReq = new SendData();
		retrieveChallengeListReq.RequestType = RequestType.RetrieveChallengeList;
			
		if (ServerInteractions.LocalUserInfo.Email == null ||
			ServerInteractions.LocalUserInfo.Email == string.Empty || ServerInteractions.LocalUserInfo.Email == "0")
		{
			retrieveChallengeListReq.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		else
		{
			retrieveChallengeListReq.Email = ServerInteractions.LocalUserInfo.Email;
		}
		
		// Set on both branches, so the server receives the GUID alongside whichever identity was
		// chosen.
		retrieveChallengeListReq.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		StartCoroutine(serverInteractions.RetrieveChallengeList(retrieveChallengeListReq));
	}
	
	/// <summary>
	/// Has the same shape as ChallengeListStart and differs only in RequestType and coroutine; the
	/// next three methods repeat this shape for consumables, unlockables and coins.
	/// </summary>
	void FriendsListStart()
	{
		SendData retrieveFriendListReq = new SendData();
			
		retrieveFriendListReq.RequestType = RequestType.RetrieveFriendList;
			
		if (ServerInteractions.LocalUserInfo.Email == null ||
			ServerInteractions.LocalUserInfo.Email == string.Empty || ServerInteractions.LocalUserInfo.Email == "0")
		{
			retrieveFriendListReq.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		else
		{
			retrieveFriendListReq.Email = ServerInteractions.LocalUserInfo.Email;
		}
		
		retrieveFriendListReq.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			
		StartCoroutine(serverInteractions.RetrieveFriendList(retrieveFriendListReq));
	}
	
	void PurchasedConsumablesStart()
	{
		SendData requestPurchasedConsumables = new SendData();
			
		requestPurchasedConsumables.RequestType = RequestType.RequestPurchasedConsumables;
			
		if (ServerInteractions.LocalUserInfo.Email == null ||
			ServerInteractions.LocalUserInfo.Email == string.Empty || ServerInteractions.LocalUserInfo.Email == "0")
		{
			requestPurchasedConsumables.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		else
		{
			requestPurchasedConsumables.Email = ServerInteractions.LocalUserInfo.Email;
		}
		
		requestPurchasedConsumables.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			
		StartCoroutine(serverInteractions.RequestPurchasedConsumables(requestPurchasedConsumables));
	}
	
	void PurchasedUnlockablesStart()
	{
		SendData requestPurchasedUnlockables = new SendData();
			
		requestPurchasedUnlockables.RequestType = RequestType.RequestPurchasedUnlockables;
			
		if (ServerInteractions.LocalUserInfo.Email == null ||
			ServerInteractions.LocalUserInfo.Email == string.Empty || ServerInteractions.LocalUserInfo.Email == "0")
		{
			requestPurchasedUnlockables.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		else
		{
			requestPurchasedUnlockables.Email = ServerInteractions.LocalUserInfo.Email;
		}
		
		requestPurchasedUnlockables.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
			
		StartCoroutine(serverInteractions.RequestPurchasedUnlockables(requestPurchasedUnlockables));
	}
	
	/// <summary>
	/// Example: with Email "0", the request carries FacebookID and PlayerGUID, and Email is never
	/// assigned.
	/// </summary>
	void CoinCountStart()
	{
		SendData requestCoinCount = new SendData();
		
		requestCoinCount.RequestType = RequestType.RequestCoinCount;
		
		if (ServerInteractions.LocalUserInfo.Email == null ||
			ServerInteractions.LocalUserInfo.Email == string.Empty || ServerInteractions.LocalUserInfo.Email == "0")
		{
			requestCoinCount.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		}
		else
		{
			requestCoinCount.Email = ServerInteractions.LocalUserInfo.Email;
		}
		
		requestCoinCount.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		StartCoroutine(serverInteractions.RequestCoinCount(requestCoinCount));
	}
}
