/*
 * A Unity component that sends game requests (players, challenges, friends, purchases, coins) to
 * one web endpoint as encrypted HTTP POSTs, and keeps the results in static properties. Most
 * public coroutines follow the same path. They reset their static ...Return status to
 * NoDataReturned and normalise the SendData through ValidateSendDataObject. They serialise it to
 * JSON, encrypt it with a key derived from the shared constant and a fresh salt, post it as the
 * form field "Data", then decrypt the reply and deserialise a ReturnData whose ErrType and
 * ReturnString fill the static status and data members. Callers yield on the coroutine and then
 * read those statics. The local identity is loaded from PlayerPrefs in Start and written back
 * after a successful CreatePlayer or UpdatePlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Security.Cryptography;

using UnityEngine;
using ServiceStack.Text;

/// <summary>
/// Derives from MonoBehaviour because the request methods are coroutines that run through
/// StartCoroutine, which needs a live component. The state they produce is held in static members,
/// so every instance and every caller sees the same last results.
/// </summary>
public class ServerInteractions : MonoBehaviour
{
	#region Connections	
	/// <summary>
	/// Length in bytes of a SHA-256 digest. Encrypt places that many hash bytes in front of the
	/// plaintext, and Decrypt strips and checks them, so this value must match the hash algorithm
	/// used by computeHash.
	/// </summary>
	const int HASH_SIZE = 32;
	/// <summary>
	/// Shared secret passed to createAes for both encryption and decryption. Replies are decrypted
	/// with this same value, so the client and the server must agree on it or every call ends in a
	/// decryption error.
	/// </summary>
	const string password = "YOUR_SHARED_SECRET";
	/// <summary>
	/// Single endpoint for every request type; the server can only tell requests apart by the
	/// RequestType field inside the encrypted payload.
	/// </summary>
	const string postPage = "https://www.gameserver.example/Unity/VexBlocks/VexBlocks.aspx";
	string facebookToken;
	#endregion
	
	#region Local User Variables
	/// <summary>
	/// Static, so the identity is shared across all instances and survives scene changes. Start
	/// replaces it from PlayerPrefs, and CreatePlayer and UpdatePlayer overwrite its fields after a
	/// successful reply.
	/// </summary>
	private static DataContracts.UserInfo _localUserInfo = new DataContracts.UserInfo();
	/// <summary>
	/// Filled by GetPlayerGUID with the server's record of the looked-up player, so a lookup never
	/// overwrites the local identity in LocalUserInfo.
	/// </summary>
	private static DataContracts.SendData _localUserInfoTemp = new DataContracts.SendData();
	public static DataContracts.UserInfo LocalUserInfo {
		get { return _localUserInfo; }
		set { _localUserInfo = value; }
	}
	public static DataContracts.SendData LocalUserInfoTemp {
		get { return _localUserInfoTemp; }
		set { _localUserInfoTemp= value; }
	}
	#endregion	
	
	#region Return Variables
	/// <summary>
	/// Each ...Return property holds the outcome of the most recent call to the coroutine with the
	/// matching name. The coroutine sets it to NoDataReturned before sending, so a caller that
	/// reads it before the coroutine finishes, or after a request that threw, sees NoDataReturned
	/// rather than a stale result.
	/// </summary>
	public static DataContracts.ErrorType CreatePlayerReturn {get; set;}
	public static DataContracts.ErrorType GetPlayerGUIDReturn {get; set;}	
	public static DataContracts.ErrorType UpdatePlayerReturn {get; set;}
	public static DataContracts.ErrorType CreateChallengeReturn {get; set;}
	public static DataContracts.ErrorType CompleteChallengeReturn {get; set;}
	public static DataContracts.ErrorType RetrieveChallengeListReturn {get; set;}
	public static DataContracts.ErrorType AddEmailFriendToListReturn {get; set;}
	public static DataContracts.ErrorType RemoveEmailFriendFromFriendListReturn {get; set;}
	public static DataContracts.ErrorType UpdateFacebookFriendListReturn {get; set;}	
	public static DataContracts.ErrorType RetrieveFriendListReturn {get; set;}	
	public static DataContracts.ErrorType RequestPurchasedConsumablesReturn {get; set;}
	public static DataContracts.ErrorType UpdatePurchasedConsumablesReturn {get; set;}
	public static DataContracts.ErrorType UpdatePurchasedConsumableReturn {get; set;}
	public static DataContracts.ErrorType RequestPurchasedUnlockablesReturn{get; set;}
	public static DataContracts.ErrorType UpdatePurchasedUnlockablesReturn{get; set;}
	public static DataContracts.ErrorType RequestCoinCountReturn{get; set;}
	public static DataContracts.ErrorType UpdateCoinCountReturn{get; set;}
	#endregion
	
	#region Server Return Data
	/// <summary>
	/// Data fields are replaced only when the matching request succeeds. RetrieveChallengeList also
	/// clears ChallengeList on failure, while the other lists keep their previous contents when a
	/// request fails.
	/// </summary>
	public static List<DataContracts.RetrieveChallenge> ChallengeList{get; set;}
	public static List<DataContracts.FacebookFriend> FriendsWithGame{get; set;}
	public static List<DataContracts.FriendList> AllFriendsEmailAndFacebook{get; set;}
	public static List<DataContracts.FacebookFriend> AllFriendsFacebook{get; set;}
	public static List<DataContracts.Consumable> PurchasedConsumables{get; set;}
	public static List<DataContracts.Unlockable> PurchasedUnlocables{get; set;}
	/// <summary>
	/// Mirrored into the PlayerPrefs key "Coins" by RequestCoinCount and UpdateCoinCount, so the
	/// stored value and this property agree after either call succeeds.
	/// </summary>
	public static int ServerCoinCount{get; set;}
	#endregion

	public void Awake() {
	}
	
	// Use this for initialization
	public void Start () {
		// The default "empty" is a sentinel for "nothing saved yet". GetString returns it only
		// when the "UserInfo" key is absent, or when the stored text is literally that word.
		string savedUserInfo = PlayerPrefs.GetString("UserInfo","empty");
		
		// A non-sentinel value is the JSON that CreatePlayer or UpdatePlayer stored, and it is
		// restored as-is.
		if(string.Compare(savedUserInfo, "empty") != 0) {
			LocalUserInfo = JsonSerializer.DeserializeFromString<DataContracts.UserInfo>(savedUserInfo);
		}
		else {
			// First run: the identity fields get the same "0" marker that ValidateSendDataObject
			// uses for missing values. FacebookID uses "-1" instead, which ValidateSendDataObject
			// leaves unchanged because it is neither null nor short.
			LocalUserInfo.PlayerGUID = "0";
			LocalUserInfo.Name = "0";
			LocalUserInfo.Email = "0";
			LocalUserInfo.FacebookID = "-1";
			LocalUserInfo.PlayerPassword = string.Empty;
			LocalUserInfo.PushID = string.Empty;
			LocalUserInfo.PushOS = string.Empty;
			// A new random LocalGUID is made only on first run, so it stays the same across
			// launches once CreatePlayer or UpdatePlayer has saved the identity.
			Guid newGUID = Guid.NewGuid();
			LocalUserInfo.LocalGUID = newGUID.ToString();
		}
		
	}
	
	void ExCalls () {
	}
	
	/// <summary>
	/// Sample sequence of every request kind, gated by the local flags below; as set, only the
	/// GetPlayerGUID block runs. The blocks run one after another, because each "yield return
	/// StartCoroutine" waits for the inner request to finish before the next block starts.
	/// </summary>
	IEnumerator ExampleCalls() {
		bool tryCreatePlayer = false;
		bool tryGetPlayerGUID = true;
		bool tryUpdatePlayer = false;		
		bool tryCreateChallenge = false;
		bool tryRetrieveChallengeList = false;
		bool tryCompleteChallenge = false;
		bool tryAddEmailFriendToFriendList = false;
		bool tryRemoveEmailFriendFromFriendList = false;
		bool tryUpdateFacebookFriendList = false;
		bool tryRetrieveFriendList = false;
		bool tryUpdatePurchasedConsumables = false;
		bool tryUpdatePurchasedConsumable = false;
		bool tryRequestPurchasedConsumables = false;
		bool tryUpdatePurchasedUnlockables = false;
		bool tryRequestPurchasedUnlockables = false;
		bool tryUpdateCoinCount = false;
		bool tryRequestCoinCount = false;
		
		if (tryCreatePlayer == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.CreatePlayer;
			sd.Email = "player2@mail.example";
			sd.PlayerPassword = "PLACEHOLDER_PASSWORD_2";
			sd.Name = "God";
			// Yielding on the nested coroutine is what makes CreatePlayerReturn final when the
			// next line reads it; without the yield it would still read NoDataReturned.
			yield return StartCoroutine(CreatePlayer(sd));
			if (CreatePlayerReturn == DataContracts.ErrorType.Success ) {
				Debug.Log ("CreatePlayer PlayerGUID = " + LocalUserInfo.PlayerGUID);
			}
			else {
				Debug.Log ("CreatePlayer = " + CreatePlayerReturn.ToString ());
			}
			
			// This second create sends only a Facebook ID and a name. ValidateSendDataObject fills
			// the missing Email and PlayerPassword with "0" before encryption.
			sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.CreatePlayer;
			sd.FacebookID = "1000001";
			sd.Name = "Sample Player";
			yield return StartCoroutine(CreatePlayer(sd));
			if (CreatePlayerReturn == DataContracts.ErrorType.Success) {
				Debug.Log ("CreatePlayer PlayerGUID = " + LocalUserInfo.PlayerGUID);
			}
			else {
				Debug.Log ("CreatePlayer = " + CreatePlayerReturn.ToString ());
			}
		}
		
		if (tryGetPlayerGUID == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.GetPlayerGUID;
			sd.FacebookID = "1000001";
			yield return StartCoroutine(GetPlayerGUID(sd));
			if (GetPlayerGUIDReturn == DataContracts.ErrorType.Success) {
				// GetPlayerGUID writes its result into LocalUserInfoTemp, not LocalUserInfo, so
				// the GUID is read from there.
				Debug.Log ("GetPlayerGUID = " +  LocalUserInfoTemp.PlayerGUID);
			}
			else {
				Debug.Log ("GetPlayerGUID = " + GetPlayerGUIDReturn.ToString());
			}
		}
		
		if (tryUpdatePlayer == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePlayer;
			sd.FacebookID = "1000001";
			sd.Name = "Sample Player";
			sd.Email = "player1@mail.example";
			sd.PlayerPassword = "PLACEHOLDER_PASSWORD_1";
			yield return StartCoroutine(UpdatePlayer(sd));
			Debug.Log ("UpdatePlayer = " + UpdatePlayerReturn.ToString());
			
			sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePlayer;
			sd.FacebookID = "1000002";
			sd.Name =  "Second Player";
			sd.Email = "player2@mail.example";
			sd.PlayerPassword = "PLACEHOLDER_PASSWORD_2";
			yield return StartCoroutine(UpdatePlayer(sd));
			Debug.Log ("UpdatePlayer = " + UpdatePlayerReturn.ToString());
			
			
		}

		if (tryCreateChallenge == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.CreateChallenge;
			sd.FacebookID = LocalUserInfo.FacebookID;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.Name = LocalUserInfo.Name;
			
			DataContracts.CreateChallenge cc = new DataContracts.CreateChallenge();
			// CreateChallenge compares the type case-sensitively against "Challenge" and "Co-Op",
			// so the spelling "Co-op" would be rejected before any request is sent.
			cc.ChallengType = "Challenge"; //Co-op, Challenge
			cc.CoinsBet = 10;
			cc.CoinsToWinner = 40;
			cc.SenderScore = 5000;
			cc.RequiredToWin = 5001;
			cc.ReceivingUserFacebookID = "1000001";
			cc.ReceivingUserName = "Sample Player";
			
			cc.GameMode = "Timed";  //Timed,Freeplay,Arcade
			 			
			cc.PowerUps = ChallengeManager.CreateChallengeConsumableItems;			
			// Passing true for hasGame skips the Facebook feed dialog that CreateChallenge
			// otherwise opens after a successful submit.
			yield return StartCoroutine (CreateChallenge(sd,cc,true));
			Debug.Log ("CreateChallenge = " + CreateChallengeReturn.ToString());
			
			// The bet is taken from the locally stored coin count after the call, whatever
			// CreateChallengeReturn holds. For example, 100 stored coins with CoinsBet 10 become
			// 90, and only when the type is "Challenge".
			ServerCoinCount = PlayerPrefs.GetInt("Coins",0);
			
			if(cc.ChallengType == "Challenge") {			
				ServerCoinCount -= cc.CoinsBet;
				PlayerPrefs.SetInt("Coins",ServerCoinCount);
			}
			
		}
	

		if (tryRetrieveChallengeList == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			// The request type set here does not matter, because RetrieveChallengeList passes the
			// object through ValidateSendDataObject, which overwrites the type with
			// RetrieveChallengeList.
			sd.RequestType = DataContracts.RequestType.CompleteChallenge;
			sd.FacebookID = LocalUserInfo.FacebookID;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			yield return StartCoroutine(RetrieveChallengeList(sd));
			Debug.Log ("RetrieveChallengeList = " +  RetrieveChallengeListReturn.ToString());
			// ChallengeList is never null here: RetrieveChallengeList creates it before sending
			// and clears it on failure, so a failed retrieval simply logs nothing.
			foreach(DataContracts.RetrieveChallenge r in ChallengeList) {
				Debug.Log ("Challenge = " + r.GameID.ToString() + "PID: " + r.PlayerID.ToString() + "FID: " + r.FriendID.ToString() + "Type: " + r.GameType);
			}
		}
				
		if (tryCompleteChallenge == true) {
			
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.CompleteChallenge;
			
			sd.FacebookID = "1000001";
			sd.PlayerGUID = "90b9b307-903e-4d4f-adda-ea5b48eac25a";
			
			// Needs an earlier successful RetrieveChallengeList that returned at least one
			// challenge. Otherwise indexing entry 0 throws and ends this coroutine.
			DataContracts.RetrieveChallenge r = ChallengeList[0];
			
			DataContracts.CompleteChallenge cc = new DataContracts.CompleteChallenge();
			cc.GameID = r.GameID;
			cc.PlayerScore = r.PlayerScore;
			cc.PlayerID = r.PlayerID;
			// CompleteChallenge accepts any FriendScore of zero or more; only GameID, PlayerScore
			// and PlayerID must be strictly positive.
			cc.FriendScore = 99;
			cc.CoinsToWinner = r.CoinsToWinner;
			yield return StartCoroutine(CompleteChallenge (sd,cc));
			Debug.Log ("CompleteChallenge = " + CompleteChallengeReturn.ToString());
		}
		
		
		if (tryAddEmailFriendToFriendList == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.AddEmailFriendToFriendList;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			DataContracts.FriendList f = new DataContracts.FriendList();
			f.Email = "friend@mail.example";
			f.Name = "Sample Friend";
			
			yield return StartCoroutine (AddEmailFriendToFriendList(sd,f));
			Debug.Log ("AddEmailFriendToFriendList = "  + AddEmailFriendToListReturn.ToString());
		}
		
		
		if (tryRemoveEmailFriendFromFriendList == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RemoveEmailFriendFromFriendList;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			DataContracts.FriendList f = new DataContracts.FriendList();
			f.Email = "friend@mail.example";
			
			yield return StartCoroutine (RemoveEmailFriendFromFriendList(sd,f));
			Debug.Log ("RemoveEmailFriendFromFriendList = "  + RemoveEmailFriendFromFriendListReturn.ToString());
		}
		
		
		if (tryUpdateFacebookFriendList == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdateFacebookFriendList;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			// UpdateFacebookFriendList changes any id of one character or fewer to "0" and removes
			// it, and it sends the rest in batches of at most 250.
			List<DataContracts.FacebookFriend> fbFriends = new List<DataContracts.FacebookFriend>() ;
			DataContracts.FacebookFriend fbFriend = new DataContracts.FacebookFriend();
			 
			fbFriend.id = "1000003";
			fbFriends.Add(fbFriend);
			 
			fbFriend = new DataContracts.FacebookFriend();
			fbFriend.id = "1000004";
			fbFriends.Add(fbFriend);
			 
			fbFriend = new DataContracts.FacebookFriend();
			fbFriend.id = "1000005";
			fbFriends.Add(fbFriend);
			 
			fbFriend = new DataContracts.FacebookFriend();
			fbFriend.id = "1000001";
			fbFriends.Add(fbFriend);
			
			yield return StartCoroutine(UpdateFacebookFriendList(sd, fbFriends));
			Debug.Log ("UpdateFacebookFriendList = " + UpdateFacebookFriendListReturn.ToString());
			
			if (FriendsWithGame!= null) {
				foreach(DataContracts.FacebookFriend f in FriendsWithGame) {
					Debug.Log ("Friend = " + f.id + " : " + f.name);
				}
			}
		}
		
		
		if (tryRetrieveFriendList == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RetrieveFriendList;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			yield return StartCoroutine (RetrieveFriendList(sd));
			Debug.Log ("RetrieveFriendList = " + RetrieveFriendListReturn.ToString());
			
			if (AllFriendsEmailAndFacebook != null) {
				foreach(DataContracts.FriendList f in AllFriendsEmailAndFacebook) {
					Debug.Log ("Friend = " + f.Email + " : " + f.FacebookID + " : " + f.Name);
				}
			}
		}
		
		if (tryUpdatePurchasedConsumables == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedConsumables;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			List<DataContracts.Consumable> consumableList = new List<DataContracts.Consumable>();
			
			// The list handed over is built from the purchase catalogue.
			// UpdatePurchasedConsumables then adds any catalogue entry it lacks by name, so here
			// nothing would be added.
			foreach(DataContracts.Consumable c in PurchaseItems.ConsumableItems) {
				consumableList.Add(c);
			}	
			
			yield return StartCoroutine (UpdatePurchasedConsumables(sd, consumableList));
			Debug.Log ("UpdatePurchasedConsumables = " + UpdatePurchasedConsumablesReturn.ToString());
		}
		
		if (tryUpdatePurchasedConsumable == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedConsumable;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			DataContracts.Consumable consumable = new DataContracts.Consumable();
			// The object created on the line above is replaced at once by the first catalogue
			// entry, and that entry's Count is raised by one before it is sent.
			consumable = PurchaseItems.ConsumableItems[0];
			consumable.Count++;
			
			yield return StartCoroutine (UpdatePurchasedConsumable(sd, consumable));
			Debug.Log ("UpdatePurchasedConsumable = " + UpdatePurchasedConsumableReturn.ToString());
		}
		
		if (tryRequestPurchasedConsumables == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestPurchasedConsumables;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			yield return StartCoroutine (RequestPurchasedConsumables(sd));
			Debug.Log ("RetrieveFriendListReturn = " + RetrieveFriendListReturn.ToString());
			
			if (PurchasedConsumables != null) {
				foreach (DataContracts.Consumable c in PurchasedConsumables) {
					Debug.Log ("Name = " + c.Name + " Count = " + c.Count);	
				}
			}
		}
		
		if (tryUpdatePurchasedUnlockables == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdatePurchasedUnlockables;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			List<DataContracts.Unlockable> unlockables = new List<DataContracts.Unlockable>();
			
			DataContracts.Unlockable u = new DataContracts.Unlockable();
			u.Name = "adfree";
			u.Unlocked = true;
			unlockables.Add(u);
			
			yield return StartCoroutine (UpdatePurchasedUnlockables(sd, unlockables));
			Debug.Log ("UpdatePurchasedUnlockables = " + UpdatePurchasedUnlockablesReturn.ToString());
		}		
		
		if (tryRequestPurchasedUnlockables == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestPurchasedUnlockables;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			yield return StartCoroutine (RequestPurchasedUnlockables(sd));
			Debug.Log ("RequestPurchasedUnlockables = " + RequestPurchasedUnlockablesReturn.ToString());
			
			if (PurchasedUnlocables != null) {
					foreach (DataContracts.Unlockable u in PurchasedUnlocables) {
					Debug.Log ("Name = " + u.Name + " Unlocked = " + u.Unlocked.ToString());	
				}
			}
		}		
				
		if (tryUpdateCoinCount == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.UpdateCoinCount;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			
			// Sample target value. UpdateCoinCount raises any negative count to 0 before sending.
			int newCoinCount = 1050;
			
			yield return StartCoroutine (UpdateCoinCount(sd, newCoinCount));
			Debug.Log ("UpdateCoinCount = " + UpdateCoinCountReturn.ToString());
		}
		
		if (tryRequestCoinCount == true) {
			DataContracts.SendData sd = new DataContracts.SendData();
			sd.RequestType = DataContracts.RequestType.RequestCoinCount;
			sd.PlayerGUID = LocalUserInfo.PlayerGUID;
			sd.FacebookID = LocalUserInfo.FacebookID;
			yield return StartCoroutine (RequestCoinCount(sd));
			Debug.Log ("RequestCoinCount = " + RequestCoinCountReturn.ToString());
			Debug.Log ("Coins = " + ServerCoinCount.ToString());
		}
		
	}

	#region VexBlocks Server Interactions
	/// <summary>
	/// Creates a server account from the supplied fields. Success and PlayerUpdated both count as
	/// accepted. In either case the sent Name, Email, FacebookID, PlayerPassword, PushID and
	/// LocalGUID, together with the GUID the server returns, are copied into LocalUserInfo and
	/// saved to PlayerPrefs. Any other ErrType is stored unchanged and the local identity is left
	/// alone.
	/// </summary>
	public IEnumerator CreatePlayer(DataContracts.SendData sd) {
		CreatePlayerReturn = DataContracts.ErrorType.NoDataReturned;				

		// Normalising first forces the correct request type and replaces null fields with markers,
		// so the server always receives a value for each field whatever the caller filled in.
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.CreatePlayer);

		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		// A new 10-byte salt per request gives a different derived key for each message. The reply
		// carries its own salt, which DecryptResultToString reads from the response instead of
		// reusing this one.
		ed.Salt = CreateRandomSalt();
		// Request pipeline: SendData to JSON, to UTF-8 bytes, to hash-prefixed AES ciphertext with
		// the IV in front. The salt travels next to the payload in the EncryptedData envelope.
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		// A WWW built with a WWWForm issues a POST, with the envelope JSON as the single "Data"
		// field.
		WWW download = new WWW(postPage, form);

		// Suspends until the response arrives. A reply of zero or one character is turned into a
		// Failure ReturnData by DecryptResultToString instead of being decrypted.
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success || rd.ErrType == DataContracts.ErrorType.PlayerUpdated) {		
			LocalUserInfo.Name = sd.Name;
			LocalUserInfo.Email = sd.Email;
			LocalUserInfo.FacebookID = sd.FacebookID;
			// The server's ReturnString carries the new player GUID, which replaces the "0" or
			// earlier value in LocalUserInfo.
			LocalUserInfo.PlayerGUID = rd.ReturnString;
			LocalUserInfo.PlayerPassword = sd.PlayerPassword;
			LocalUserInfo.PushID = sd.PushID;
			LocalUserInfo.LocalGUID = sd.LocalGUID;
			
			// Persisting here is what lets Start restore this identity on the next launch instead
			// of making a new LocalGUID.
			PlayerPrefs.SetString("UserInfo", JsonSerializer.SerializeToString(LocalUserInfo));			
			CreatePlayerReturn = rd.ErrType;
		}
		else {
			CreatePlayerReturn = rd.ErrType;
		}

	}
	
	/// <summary>
	/// Looks up a player by the identifiers in sd. On success the ReturnString is itself a JSON
	/// SendData, which is deserialised into LocalUserInfoTemp; on failure LocalUserInfoTemp keeps
	/// its previous value and only the status changes.
	/// </summary>
	public IEnumerator GetPlayerGUID(DataContracts.SendData sd) {
		
		GetPlayerGUIDReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.GetPlayerGUID);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);

		if(rd.ErrType == DataContracts.ErrorType.Success) {
			LocalUserInfoTemp = JsonSerializer.DeserializeFromString<DataContracts.SendData>(rd.ReturnString);	
			GetPlayerGUIDReturn = DataContracts.ErrorType.Success;
			
		}
		else {
			GetPlayerGUIDReturn = rd.ErrType;
		}

	}
		
	/// <summary>
	/// Updates the account on the server. On Success it copies the sent fields and the returned
	/// GUID into LocalUserInfo and saves them. This path copies PushOS but leaves LocalGUID
	/// untouched. Every non-Success reply is collapsed to Failure, so the server's specific error
	/// code is not exposed.
	/// </summary>
	public IEnumerator UpdatePlayer(DataContracts.SendData sd) {
		
		UpdatePlayerReturn = DataContracts.ErrorType.NoDataReturned;
				
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdatePlayer);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			LocalUserInfo.Name = sd.Name;
			LocalUserInfo.Email = sd.Email;
			LocalUserInfo.FacebookID = sd.FacebookID;
			LocalUserInfo.PlayerGUID = rd.ReturnString;
			LocalUserInfo.PlayerPassword = sd.PlayerPassword;
			LocalUserInfo.PushID = sd.PushID;
			LocalUserInfo.PushOS = sd.PushOS;
			
			PlayerPrefs.SetString("UserInfo", JsonSerializer.SerializeToString(LocalUserInfo));
			UpdatePlayerReturn = DataContracts.ErrorType.Success;
		}
		else {
			UpdatePlayerReturn = DataContracts.ErrorType.Failure;
		}

	}	
	
	/// <summary>
	/// Validates the challenge locally and, only if every check passes, sends it with cc serialised
	/// as JSON inside sd.Payload. Rules: the type must be exactly "Challenge" or "Co-Op"; the mode
	/// must be "Timed", "Freeplay" or "Arcade"; CoinsBet must be at least 0; CoinsToWinner,
	/// SenderScore and RequiredToWin must be above 0; and there must be at least one receiver, by
	/// email or Facebook ID. The sample values 10, 40, 5000 and 5001 pass. A rejected challenge
	/// ends in the first frame with Failure and makes no request.
	/// </summary>
	public IEnumerator CreateChallenge(DataContracts.SendData sd, DataContracts.CreateChallenge cc, bool hasGame) {
		CreateChallengeReturn = DataContracts.ErrorType.NoDataReturned;
		
		bool submitChallenge = true;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.CreateChallenge);
		
		if (cc.ChallengType != "Challenge" && cc.ChallengType != "Co-Op") {
			submitChallenge = false;
		}
		
		if (cc.GameMode != "Timed" && cc.GameMode != "Freeplay" && cc.GameMode != "Arcade") {
			submitChallenge = false;
		}
		
		if(cc.CoinsBet < 0 || cc.CoinsToWinner <= 0 || cc.SenderScore <= 0 || cc.RequiredToWin <= 0) {
			submitChallenge = false;
		}
		
		// Missing receiver identifiers become "0", which the later check reads as "no such
		// receiver".
		if (cc.ReceivingUserEmail == null) {
			cc.ReceivingUserEmail = "0";
		}
		
		if (cc.ReceivingUserFacebookID == null) {
			cc.ReceivingUserFacebookID = "0";
		}
		
		// This runs after the email default, so a challenge with neither a name nor an email gets
		// the name "0" instead of null.
		if (cc.ReceivingUserName == null) {
			cc.ReceivingUserName = cc.ReceivingUserEmail;
		}
		
		// Both receiver routes are missing, so there is nobody to deliver to; for example, a null
		// email and a null Facebook ID both turn into "0" and the challenge is rejected.
		if (cc.ReceivingUserFacebookID == "0" && cc.ReceivingUserEmail == "0") {
			submitChallenge = false;
		}
		
		
		if (submitChallenge == true) {
			// The challenge is nested as a JSON string inside the SendData JSON, so the server has
			// to decode the payload a second time.
			sd.Payload = JsonSerializer.SerializeToString(cc);

			DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
			ed.Salt = CreateRandomSalt();
			ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

			string json = JsonSerializer.SerializeToString(ed);

			WWWForm form = new WWWForm();
			form.AddField("Data", json);
			WWW download = new WWW(postPage, form);
			
			yield return download;

			string result = DecryptResultToString(download.text, ed);
			DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
			
			if(rd.ErrType == DataContracts.ErrorType.Success) {
				CreateChallengeReturn = DataContracts.ErrorType.Success;
				
				// When the receiver does not have the game yet, a Facebook feed dialog addressed
				// to the receiver's Facebook ID is opened as an invitation. This happens only
				// after the server has accepted the challenge.
				if (hasGame == false) {
					string challengType = string.Empty;
					// The invitation wording depends on the type: any type other than "Challenge"
					// (only "Co-Op" can get this far) gets the co-op text.
					if (cc.ChallengType == "Challenge") 
						challengType = "has Challenged you to a game of Vex Blocks!";
					else
						challengType = "has invited you to play a Co-op match in Vex Blocks!";
					
					Dictionary<string,string> parameters = new Dictionary<string, string>()
					{
						{"to",cc.ReceivingUserFacebookID},
						{"link", "http://www.studio.example/vexblocks"},
						{"name", "Vex Blocks"},
						{"picture", "http://studio.example/wp-content/uploads/2012/11/vex_icon_application_128.png"},
						{"caption", sd.Name  + " " + challengType + " Play for free on your Android, iPhone, or Tablet!"}
					};
					FacebookAndroid.showDialog("feed",parameters);	
				}
			}
			else {
				CreateChallengeReturn = DataContracts.ErrorType.Failure;
			}
		}
		else {
			CreateChallengeReturn = DataContracts.ErrorType.Failure;
		}
	}
	
	/// <summary>
	/// Reports a finished challenge. Locally, GameID, PlayerScore and PlayerID must be above 0, and
	/// FriendScore and CoinsToWinner must be 0 or more; otherwise it sets Failure without sending.
	/// On Success it raises three achievement counters, choosing the co-op set when ChallengType is
	/// exactly "Co-Op" and the challenge set for any other value, null included.
	/// </summary>
	public IEnumerator CompleteChallenge(DataContracts.SendData sd, DataContracts.CompleteChallenge cc) {
		CompleteChallengeReturn = DataContracts.ErrorType.NoDataReturned;
		
		bool submitChallenge = true;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.CompleteChallenge);
		
		if(cc.GameID <= 0 || 
			cc.PlayerScore <= 0 || 
			cc.PlayerID <= 0 || 
			cc.FriendScore < 0 || 
			cc.CoinsToWinner < 0) {
			submitChallenge = false;
		}
		
		
		if (submitChallenge == true) {
			
			sd.Payload = JsonSerializer.SerializeToString(cc);

			DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
			ed.Salt = CreateRandomSalt();
			ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

			string json = JsonSerializer.SerializeToString(ed);

			WWWForm form = new WWWForm();
			form.AddField("Data", json);
			WWW download = new WWW(postPage, form);
			
			yield return download;

			string result = DecryptResultToString(download.text, ed);
			DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
			
			if(rd.ErrType == DataContracts.ErrorType.Success) {
				CompleteChallengeReturn = DataContracts.ErrorType.Success;
				#region Achievement - Multiplayer
				// This needs a scene object named "Achievements" with an AchievementTracker
				// beneath it. If GameObject.Find returns null, the exception ends the coroutine
				// after the server has already recorded the result, and CompleteChallengeReturn
				// stays Success.
				if(cc.ChallengType == "Co-Op") {
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach20Coop.Value++;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Coop.Value++;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach100Coop.Value++;
				}
				else{
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach20Chall.Value++;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach50Chall.Value++;
					GameObject.Find("Achievements").GetComponentInChildren<AchievementTracker>()._ach100Chall.Value++;
				}
				#endregion 
			}
			else {
				CompleteChallengeReturn = DataContracts.ErrorType.Failure;
			}
		}
		else {
			CompleteChallengeReturn = DataContracts.ErrorType.Failure;
		}
	}
	
	/// <summary>
	/// Fetches the player's challenges. ChallengeList is created up front so callers can loop over
	/// it whatever the outcome: on success it is replaced by the deserialised ReturnString list,
	/// and on failure it is emptied and the server's ErrType is stored.
	/// </summary>
	public IEnumerator RetrieveChallengeList(DataContracts.SendData sd) {
		RetrieveChallengeListReturn = DataContracts.ErrorType.NoDataReturned;
		
		if (ChallengeList == null) {
			ChallengeList = new List<DataContracts.RetrieveChallenge>();
		}
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RetrieveChallengeList);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			RetrieveChallengeListReturn = DataContracts.ErrorType.Success;
			ChallengeList = JsonSerializer.DeserializeFromString<List<DataContracts.RetrieveChallenge>>(rd.ReturnString);
		}
		else {
			RetrieveChallengeListReturn = rd.ErrType;
			ChallengeList.Clear();
		}
	}

	/// <summary>
	/// Sends a nudge only when FriendFacebookID is neither null nor empty; otherwise the coroutine
	/// ends without a request. No static status property is written by this coroutine.
	/// </summary>
	public IEnumerator NudgeFriend(DataContracts.SendData sd, DataContracts.NudgeFriend nf) {
		DataContracts.ErrorType returnInfo = DataContracts.ErrorType.NoDataReturned;
		bool submitChallenge = true;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.NudgeFriend);

		if (nf.FriendFacebookID != null && nf.FriendFacebookID != null) {
			
		}
		else {
			submitChallenge = false;
		}

		
		if (nf.FriendFacebookID == string.Empty || nf.FriendFacebookID == string.Empty) {
			submitChallenge = false;
		}	

		
		if (submitChallenge == true) {
			sd.Payload = JsonSerializer.SerializeToString(nf);
			DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
			ed.Salt = CreateRandomSalt();
			ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

			string json = JsonSerializer.SerializeToString(ed);

			WWWForm form = new WWWForm();
			form.AddField("Data", json);
			WWW download = new WWW(postPage, form);
			
			yield return download;

			string result = DecryptResultToString(download.text, ed);
			DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
			
			if(rd.ErrType == DataContracts.ErrorType.Success) {
				returnInfo = DataContracts.ErrorType.Success;
			}
			else {
				returnInfo = rd.ErrType;
			}
		}
	}
	
	/// <summary>
	/// Needs both Email and Name, because the server receives the friend record as the payload. A
	/// null in either gives Failure without a request; otherwise the server's ErrType is stored
	/// unchanged, whatever it is.
	/// </summary>
	public IEnumerator AddEmailFriendToFriendList(DataContracts.SendData sd, DataContracts.FriendList f) {
		AddEmailFriendToListReturn = DataContracts.ErrorType.NoDataReturned;
		bool submitThis = true;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.AddEmailFriendToFriendList);

		if (f.Email == null || f.Name == null) {
			submitThis = false;
		}
		
		if (submitThis == true) {
			sd.Payload = JsonSerializer.SerializeToString(f);
			DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
			ed.Salt = CreateRandomSalt();
			ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

			string json = JsonSerializer.SerializeToString(ed);

			WWWForm form = new WWWForm();
			form.AddField("Data", json);
			WWW download = new WWW(postPage, form);
			
			yield return download;

			string result = DecryptResultToString(download.text, ed);
			DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
			
			AddEmailFriendToListReturn = rd.ErrType;
		}
		else {
			AddEmailFriendToListReturn = DataContracts.ErrorType.Failure;
		}
	}
	
	
	/// <summary>
	/// Only the email is required to identify the friend to remove; a null email gives Failure
	/// without a request.
	/// </summary>
	public IEnumerator RemoveEmailFriendFromFriendList(DataContracts.SendData sd, DataContracts.FriendList f) {
		RemoveEmailFriendFromFriendListReturn = DataContracts.ErrorType.NoDataReturned;
		bool submitThis = true;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RemoveEmailFriendFromFriendList);

		if (f.Email == null ) {
			submitThis = false;
		}
		
		if (submitThis == true) {
			sd.Payload = JsonSerializer.SerializeToString(f);
			DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
			ed.Salt = CreateRandomSalt();
			ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

			string json = JsonSerializer.SerializeToString(ed);

			WWWForm form = new WWWForm();
			form.AddField("Data", json);
			WWW download = new WWW(postPage, form);
			
			yield return download;

			string result = DecryptResultToString(download.text, ed);
			DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
			
			RemoveEmailFriendFromFriendListReturn = rd.ErrType; 
		}
		else {
			RemoveEmailFriendFromFriendListReturn = DataContracts.ErrorType.Failure;
		}
	}
	
	
	/// <summary>
	/// Sends the caller's Facebook friends in batches and gathers into FriendsWithGame the entries
	/// the server returns. A null list leaves everything untouched, with the status at
	/// NoDataReturned. Success is set only if at least one friend comes back. A batch failure
	/// writes its ErrType, but a later batch cannot overwrite it unless friends were found, in
	/// which case Success wins.
	/// </summary>
	public IEnumerator UpdateFacebookFriendList(DataContracts.SendData sd, List<DataContracts.FacebookFriend> friendList) {
		UpdateFacebookFriendListReturn = DataContracts.ErrorType.NoDataReturned;	
		
		// FriendsWithGame is reset before any batch runs, so results from an earlier call never
		// mix with this one, and the batch call can always add to a non-null list.
		if (friendList != null) {
			if (FriendsWithGame == null) {
				FriendsWithGame = new List<DataContracts.FacebookFriend>();
			}
			else {
				FriendsWithGame.Clear();
			}
			
			sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdateFacebookFriendList);
			
			foreach(DataContracts.FacebookFriend f in friendList) {
				// Ids of one character or fewer, such as "" or "0", are marked "0" and then
				// removed from the caller's own list. This changes the list the caller passed in,
				// and an entry with a null id throws here.
				if (f.id.Length <= 1) {
					f.id = "0";
				}
			}
			friendList.RemoveAll(f => f.id == "0");
			
			// Yields one frame between the clean-up and the first network batch.
			yield return null;
			
			// Batch limit. The 251st friend triggers a send of the first 250, then starts the next
			// batch with itself. For 600 friends this gives batches of 250, 250 and 100.
			int friendListMaxSize = 250;
			List<DataContracts.FacebookFriend> friendListSend = new List<DataContracts.FacebookFriend>();
			List<DataContracts.FacebookFriend> friendListReceive = new List<DataContracts.FacebookFriend>();
			// The flag is set back to false on both branches, so the final batch is always sent
			// after the loop, even when it is empty because no friends remain after clean-up.
			bool freindListSent = false;
			foreach(DataContracts.FacebookFriend f in friendList) {
				if (friendListSend.Count < friendListMaxSize) {
					friendListSend.Add(f);
					freindListSent = false;
				}
				else {
					freindListSent = true;
					yield return StartCoroutine(UpdateFacebookFriendListServerCall(sd, friendListSend, friendListReceive));
					friendListSend.Clear();
					friendListSend.Add(f);
					freindListSent = false;
				}
			}
			
			if (freindListSent == false) {
				yield return StartCoroutine(UpdateFacebookFriendListServerCall(sd, friendListSend, friendListReceive));			
			}
			
			if (FriendsWithGame.Count > 0)
				UpdateFacebookFriendListReturn = DataContracts.ErrorType.Success;
		}
	}
	
	/// <summary>
	/// Sends one batch, reusing the shared sd but replacing its Payload with this batch. On Success
	/// it appends the returned friends to FriendsWithGame, which the caller must already have
	/// created. On failure it only records the ErrType in UpdateFacebookFriendListReturn.
	/// </summary>
	IEnumerator UpdateFacebookFriendListServerCall(DataContracts.SendData sd, List<DataContracts.FacebookFriend> friendListSend, List<DataContracts.FacebookFriend> friendListReceive) {
		sd.Payload = JsonSerializer.SerializeToString(friendListSend);

		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			// The returned list is read from the reply's ReturnString. A null result adds nothing
			// rather than throwing.
			friendListReceive = JsonSerializer.DeserializeFromString<List<DataContracts.FacebookFriend>>(rd.ReturnString);
			
			if(friendListReceive != null) {
				foreach(DataContracts.FacebookFriend rf in friendListReceive) {
					FriendsWithGame.Add(rf);
				}
			}
		}
		else {
			UpdateFacebookFriendListReturn = rd.ErrType;
		}		
	}
	
	/// <summary>
	/// Fetches the combined email and Facebook friend list into AllFriendsEmailAndFacebook on
	/// Success. On failure the previous list is kept and the server's ErrType is stored.
	/// </summary>
	public IEnumerator RetrieveFriendList(DataContracts.SendData sd) {
		
		RetrieveFriendListReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RetrieveFriendList);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			RetrieveFriendListReturn = DataContracts.ErrorType.Success;
			AllFriendsEmailAndFacebook = JsonSerializer.DeserializeFromString<List<DataContracts.FriendList>>(rd.ReturnString);
		}
		else {
			RetrieveFriendListReturn = rd.ErrType;
		}
	}

	/// <summary>
	/// Fetches the player's consumables into PurchasedConsumables on Success; on failure the
	/// earlier list stays in place.
	/// </summary>
	public IEnumerator RequestPurchasedConsumables(DataContracts.SendData sd) {
		RequestPurchasedConsumablesReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RequestPurchasedConsumables);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			RequestPurchasedConsumablesReturn = DataContracts.ErrorType.Success;
			PurchasedConsumables = JsonSerializer.DeserializeFromString<List<DataContracts.Consumable>>(rd.ReturnString);
		}
		else {
			RequestPurchasedConsumablesReturn = rd.ErrType;
		}		
	}
	
	/// <summary>
	/// Uploads a full consumable inventory. Every catalogue item in PurchaseItems.ConsumableItems
	/// whose Name is missing from the caller's list is added to that list before sending. For
	/// example, a list holding only A, with a catalogue of A, B and C, is sent as A, B, C with A's
	/// own count kept. The caller's list is changed, and only the server's ErrType is kept.
	/// </summary>
	public IEnumerator UpdatePurchasedConsumables(DataContracts.SendData sd, List<DataContracts.Consumable> consumables) {
		UpdatePurchasedConsumablesReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdatePurchasedConsumables);
		
		foreach(DataContracts.Consumable c in PurchaseItems.ConsumableItems) {
			DataContracts.Consumable con = consumables.Find (z => z.Name == c.Name);	
			if (con == null) {
				consumables.Add(c);
			}
		}	
		
		sd.Payload = JsonSerializer.SerializeToString(consumables);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		UpdatePurchasedConsumablesReturn = rd.ErrType;		
	}	
	
	/// <summary>
	/// Uploads one consumable as the payload and stores the server's ErrType unchanged; the
	/// ReturnString is not read.
	/// </summary>
	public IEnumerator UpdatePurchasedConsumable(DataContracts.SendData sd, DataContracts.Consumable consumable) {
		UpdatePurchasedConsumableReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdatePurchasedConsumable);
		
		sd.Payload = JsonSerializer.SerializeToString(consumable);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		UpdatePurchasedConsumableReturn = rd.ErrType;		
	}		
	
	/// <summary>
	/// Fetches unlocked items into PurchasedUnlocables on Success; on failure the earlier list is
	/// kept.
	/// </summary>
	public IEnumerator RequestPurchasedUnlockables(DataContracts.SendData sd) {
		RequestPurchasedUnlockablesReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RequestPurchasedUnlockables);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			RequestPurchasedUnlockablesReturn = DataContracts.ErrorType.Success;
			PurchasedUnlocables = JsonSerializer.DeserializeFromString<List<DataContracts.Unlockable>>(rd.ReturnString);
		}
		else {
			RequestPurchasedUnlockablesReturn = rd.ErrType;
		}		
	}
	
	/// <summary>
	/// Drops entries with a null or empty Name from the caller's list before uploading, so nameless
	/// items never reach the server. The list object passed in is changed in place.
	/// </summary>
	public IEnumerator UpdatePurchasedUnlockables(DataContracts.SendData sd, List<DataContracts.Unlockable> unlockables) {
		UpdatePurchasedUnlockablesReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdatePurchasedUnlockables);
		
		unlockables.RemoveAll(z => z.Name == null);
		unlockables.RemoveAll(z => z.Name == string.Empty);
		
		sd.Payload = JsonSerializer.SerializeToString(unlockables);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			UpdatePurchasedUnlockablesReturn = DataContracts.ErrorType.Success;
		}
		else {
			UpdatePurchasedUnlockablesReturn = rd.ErrType;
		}		
	}
	
	/// <summary>
	/// The server returns the coin count as a JSON number in ReturnString. On Success it becomes
	/// ServerCoinCount and is also written to the PlayerPrefs key "Coins", so local spending code
	/// reads the server's figure.
	/// </summary>
	public IEnumerator RequestCoinCount(DataContracts.SendData sd) {
		RequestCoinCountReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.RequestCoinCount);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			RequestCoinCountReturn = DataContracts.ErrorType.Success;
			ServerCoinCount = JsonSerializer.DeserializeFromString<int>(rd.ReturnString);
			PlayerPrefs.SetInt("Coins",ServerCoinCount);
		}
		else {
			RequestCoinCountReturn = rd.ErrType;
		}		
	}
	
	/// <summary>
	/// Sets the server's coin count. A negative request is raised to 0 first, so -5 is sent as 0.
	/// Only after Success are ServerCoinCount and PlayerPrefs "Coins" set to the value that was
	/// sent; a failure leaves both unchanged.
	/// </summary>
	public IEnumerator UpdateCoinCount(DataContracts.SendData sd, int coinCount) {
		UpdateCoinCountReturn = DataContracts.ErrorType.NoDataReturned;
		
		sd = ValidateSendDataObject(sd, DataContracts.RequestType.UpdateCoinCount);
		if (coinCount < 0)
			coinCount = 0;
		sd.Payload = JsonSerializer.SerializeToString(coinCount);
		
		DataContracts.EncryptedData ed = new DataContracts.EncryptedData();
		ed.Salt = CreateRandomSalt();
		ed.Payload = Encrypt(password, ed.Salt, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(sd)));

		string json = JsonSerializer.SerializeToString(ed);

		WWWForm form = new WWWForm();
		form.AddField("Data", json);
		WWW download = new WWW(postPage, form);
		
		yield return download;

		string result = DecryptResultToString(download.text, ed);
		DataContracts.ReturnData rd = JsonSerializer.DeserializeFromString<DataContracts.ReturnData>(result);
		
		if(rd.ErrType == DataContracts.ErrorType.Success) {
			ServerCoinCount = coinCount;
			PlayerPrefs.SetInt("Coins",coinCount);
			UpdateCoinCountReturn = DataContracts.ErrorType.Success;
		}
		else {
			UpdateCoinCountReturn = rd.ErrType;
		}		
	}

	#endregion
	
	#region Cryptography Functions
	/// <summary>
	/// Turns a raw response body into ReturnData JSON. A body of two or more characters is read as
	/// an EncryptedData envelope, and the ed parameter is replaced by it, so the response's own
	/// salt derives the key. A shorter body yields a synthetic Failure with ReturnString "-1". A
	/// tampered or mis-keyed body makes Decrypt throw, which ends the calling coroutine with its
	/// status still NoDataReturned.
	/// </summary>
	string DecryptResultToString(string result, DataContracts.EncryptedData ed) {
		if (result.Length > 1) {	
			ed = JsonSerializer.DeserializeFromString<DataContracts.EncryptedData>(result);	
			byte[] originalText = Decrypt(password, ed.Salt, ed.Payload);
			return System.Text.Encoding.UTF8.GetString(originalText);
		}
		else {
			return JsonSerializer.SerializeToString(new DataContracts.ReturnData{ErrType = DataContracts.ErrorType.Failure, ReturnString = "-1"});
		}
	}
	
	/// <summary>
	/// Normalises the request in place and returns the same object, so the callers' reassignment
	/// has no further effect. The request type is forced to the expected one. Missing identity,
	/// password and payload fields become "0", while the push fields and LocalGUID become empty
	/// strings.
	/// </summary>
	DataContracts.SendData ValidateSendDataObject(DataContracts.SendData sd, DataContracts.RequestType requestType) {

		if(sd.RequestType != requestType) {
			sd.RequestType = requestType;
		}
		
		if(sd.PlayerGUID == null) {
			sd.PlayerGUID = "0";
		}
		else if(sd.PlayerGUID.Length == 1) {
			sd.PlayerGUID = "0";
		}
		
		if(sd.Name == null) {
			sd.Name = "0";
		}
		
		if(sd.Email == null) {
			sd.Email = "0";
		}
		
		if(sd.FacebookID == null) {
			sd.FacebookID = "0";
		}
		
		if(sd.PlayerPassword == null) {
			sd.PlayerPassword = "0";
		}
		
		if(sd.Payload == null) {
			sd.Payload = "0";
		}
		
		if(sd.PushID == null) {
			sd.PushID = string.Empty;
		}
		
		if(sd.PushOS == null) {
			sd.PushOS = string.Empty;
		}
		
		if(sd.LocalGUID == null) {
			sd.LocalGUID = string.Empty;
		}
		else if (sd.LocalGUID.Length <= 1) {
			sd.LocalGUID = string.Empty;
		}
		
		return sd;
	}
	
	/// <summary>
	/// Builds the message layout [SHA-256 of the plaintext | plaintext], encrypts it with AES-CBC
	/// under a key derived from the password and salt, and returns [IV | ciphertext]. For a
	/// 100-byte plaintext: 32 + 100 = 132 bytes, padded to 144, plus a 16-byte IV gives 160 bytes.
	/// Decrypt undoes these steps in the reverse order.
	/// </summary>
	private byte[] Encrypt(string password, byte[] passwordSalt, byte[] plainText) {

		byte[] hashedText = new byte[HASH_SIZE + plainText.Length];
		byte[] hash = computeHash (plainText, 0, plainText.Length);
		// computeHash returns exactly HASH_SIZE bytes for SHA-256, so the whole digest fills the
		// prefix.
		Buffer.BlockCopy(hash, 0, hashedText, 0, HASH_SIZE);
		Buffer.BlockCopy(plainText, 0, hashedText, HASH_SIZE, plainText.Length);

		using (Aes aesManaged = createAes(password, passwordSalt)) {
			// A new random IV for every message means identical requests produce different
			// ciphertexts. The IV is sent in the clear at the front, because Decrypt needs it.
			aesManaged.GenerateIV ();
			
			using (ICryptoTransform crypto = aesManaged.CreateEncryptor()) {
				byte[] cipherText = crypto.TransformFinalBlock(hashedText, 0, hashedText.Length);
				byte[] cipherTextWithIV = new byte[aesManaged.IV.Length + cipherText.Length];
				Buffer.BlockCopy(aesManaged.IV, 0, cipherTextWithIV, 0, aesManaged.IV.Length);
				Buffer.BlockCopy(cipherText, 0, cipherTextWithIV, aesManaged.IV.Length, cipherText.Length);

				return cipherTextWithIV;
			}
		}
	}
	
	/// <summary>
	/// Reverses Encrypt. It reads the first IV-length bytes as the IV, decrypts the rest,
	/// recomputes SHA-256 over everything after the 32-byte prefix, and compares the result with
	/// that prefix. A mismatch throws CryptographicException. Input shorter than one IV makes the
	/// first copy throw, and a wrong key usually fails on padding before the hash check.
	/// </summary>
	public byte[] Decrypt(string password, byte[] passwordSalt, byte[] cipherText) {
		using (Aes aesManaged = createAes(password, passwordSalt)) {
			// Aes.Create already holds an IV, but only its length is used here, to size the buffer
			// for the one taken from the message.
			byte[] iv = new byte[aesManaged.IV.Length];
			
			Buffer.BlockCopy(cipherText, 0, iv, 0, iv.Length);
			aesManaged.IV = iv;
			
			using (ICryptoTransform crypto = aesManaged.CreateDecryptor()) {
				// The offset skips the IV, so only the ciphertext after it is decrypted.
				byte[] hashedPlainText = crypto.TransformFinalBlock(cipherText, iv.Length, cipherText.Length - iv.Length);
				byte[] plainTextHash = computeHash(hashedPlainText, HASH_SIZE, hashedPlainText.Length - HASH_SIZE);
				byte[] hash = new byte[HASH_SIZE];
				Buffer.BlockCopy(hashedPlainText, 0, hash, 0, HASH_SIZE);

				if (!compareBytes(hash, plainTextHash)) {
					throw new CryptographicException("Message hash incorrect.");
				}

				// The plaintext is what remains after the 32-byte hash prefix; for a 132-byte
				// decrypted block that leaves 100 bytes.
				byte[] plainText = new byte[hashedPlainText.Length - HASH_SIZE];
				Buffer.BlockCopy(hashedPlainText, HASH_SIZE, plainText, 0, plainText.Length);
				return plainText;
			}
		}
	}
	
	/// <summary>
	/// Produces 10 bytes from a cryptographic random generator. That meets the 8-byte minimum salt
	/// length Rfc2898DeriveBytes requires, so createAes accepts it.
	/// </summary>
	private byte[] CreateRandomSalt () {

		RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
		byte[] byteArray = new byte[10];
		provider.GetBytes(byteArray);
		return byteArray;

	}
		
	/// <summary>
	/// Returns false as soon as the lengths differ or at the first differing byte, and true only
	/// when every position matches. In Decrypt both arrays always hold 32 bytes.
	/// </summary>
	private bool compareBytes(byte[] a1, byte[] a2) {
		if (a1.Length != a2.Length) {
			return false;
		}
		
		for (int i = 0; i < a1.Length; i++) {
			if (a1[i] != a2[i]) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Derives the AES key with PBKDF2, using 129 iterations over the password and salt, and sets
	/// CBC mode. The key length follows the instance's default KeySize, so 256 bits asks for 32
	/// bytes. Each call repeats the derivation, and the salt is what makes the key differ per
	/// message.
	/// </summary>
	private Aes createAes(string password, byte[] salt) {
		Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, salt, 129);
		Aes aes = Aes.Create ();
		aes.Mode = CipherMode.CBC;
		aes.Key = keyGenerator.GetBytes(aes.KeySize / 8);
		return aes;
	}
	
	/// <summary>
	/// Hashes only the given slice, which lets Decrypt hash the plaintext part of a larger buffer
	/// without copying it out first. The using block disposes the hasher after each call.
	/// </summary>
	private byte[] computeHash(byte[] data, int offset, int count) {
		using (SHA256 hasher = SHA256.Create()) {
			return hasher.ComputeHash(data, offset, count);
		}
	}

	/// <summary>
	/// Returns the SHA-1 of the UTF-8 text as lowercase hex. Each byte is padded to two digits, so
	/// 0x0a gives "0a" rather than "a". Twenty bytes give 40 characters, which is already longer
	/// than HASH_SIZE, so the final PadLeft leaves the string unchanged.
	/// </summary>
	private string HashSHA1(string stringToHash) {
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		byte[] unhashedBytes = encoder.GetBytes(stringToHash);
		SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
		byte[] hashedBytes = cryptoTransformSHA1.ComputeHash(unhashedBytes);
		string hash = string.Empty;
		for (int i = 0; i < hashedBytes.Length; i++) {
			hash += Convert.ToString(hashedBytes[i], 16).PadLeft(2, '0');
		}
		return hash.PadLeft(HASH_SIZE, '0');
	}
	#endregion
}
