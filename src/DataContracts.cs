/*
 * Declares the records the game exchanges as JSON and keeps in PlayerPrefs, plus two types used in
 * the scene. A request is a SendData naming its RequestType, with identity fields and a Payload
 * string, and the answer is a ReturnData with an ErrorType and a string. Property names are the
 * JSON keys, so renaming one changes what saved lists read back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Wire and save model: the JSON types carry public properties, which is what JsonSerializer writes.
namespace DataContracts {

	/// <summary>
	/// Member order fixes the numbers: CreatePlayer is 0 and UpdateCoinCount is 17, so adding a
	/// member anywhere but the end renumbers every member after it.
	/// </summary>
	public enum RequestType { CreatePlayer, GetPlayerGUID, UpdatePlayer, CreateChallenge, RetrieveChallengeList, CompleteChallenge, NudgeFriend, AddEmailFriendToFriendList, RemoveEmailFriendFromFriendList, UpdateFacebookFriendList, RetrieveFriendList, RequestPurchasedConsumables, UpdatePurchasedConsumables, UpdatePurchasedConsumable, RequestPurchasedUnlockables, UpdatePurchasedUnlockables, RequestCoinCount, UpdateCoinCount }

	/// <summary>
	/// Success is declared equal to NONE, so both are 0, and which of the two names ToString gives
	/// for 0 is not fixed.
	/// </summary>
	public enum ErrorType { NONE, Success = NONE, Failure, NoDataReturned, PlayerUpdated, FacebookIDNotFound }

	public enum ConsumePowerUpState { Waiting, Complete, Cancel, Consume }

	public class SendData {
		public RequestType RequestType { get; set; }
		public string PlayerGUID { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
		public string FacebookID { get; set; }
		public string PlayerPassword { get; set; }
		/// <summary>
		/// Request-specific data travels here as one string, beside the identity fields that every
		/// SendData carries.
		/// </summary>
		public string Payload { get; set; }
		public string PushID { get; set; }
		public string PushOS { get; set; }
		public string LocalGUID { get; set; }
	}

	public class UserInfo {
		public string PlayerGUID { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
		public string FacebookID { get; set; }
		public string PlayerPassword { get; set; }
		public string PushID { get; set; }
		public string PushOS { get; set; }
		public string LocalGUID { get; set; }
	}

	public class EncryptedData {
		public byte[] Salt { get; set; }
		public byte[] Payload { get; set; }
	}

	public class ReturnData {
		public ErrorType ErrType { get; set; }
		public string ReturnString { get; set; }
	}

	public class CreateChallenge {
		/// <summary>
		/// The property name, as spelled, is the JSON key, and CompleteChallenge carries a property
		/// with the same name.
		/// </summary>
		public string ChallengType { get; set; }
		public int CoinsBet { get; set; }
		public int CoinsToWinner { get; set; }
		public int SenderScore { get; set; }
		public int RequiredToWin { get; set; }
		public string ReceivingUserFacebookID { get; set; }
		public string ReceivingUserName { get; set; }
		public string ReceivingUserEmail { get; set; }
		public string GameMode { get; set; }
		public List<Consumable> PowerUps { get; set; }
	}

	public class CompleteChallenge {
		public int GameID { get; set; }
		public int PlayerScore { get; set; }
		public int PlayerID { get; set; }
		public int FriendScore { get; set; }
		public int CoinsToWinner { get; set; }
		public string ChallengType { get; set; }
	}

	public class RetrieveChallenge {
		public int GameID { get; set; }
		public int PlayerID { get; set; }
		public int FriendID { get; set; }
		public int PlayerScore { get; set; }
		public int FriendScore { get; set; }
		public int CoinsToWinner { get; set; }
		public int RequiredToWin { get; set; }
		public string GameType { get; set; }
		public string GameMode { get; set; }
		public string GameStatus { get; set; }
		public string SendingUser { get; set; }
		public string ReceivingUser { get; set; }
		public string Winner { get; set; }
		public string PlayerFacebookID { get; set; }
		public string FriendFacebookID { get; set; }
		public bool IsCreatorPlayer { get; set; }
		public DateTime LastNudged { get; set; }
		public List<Consumable> PowerUps { get; set; }
	}

	public class NudgeFriend {
		public string PlayerFacebookID { get; set; }
		public string FriendFacebookID { get; set; }
		public int GameID { get; set; }
	}

	public class FriendList {
		public string Email { get; set; }
		public string Name { get; set; }
		public string FacebookID { get; set; }
	}

	/// <summary>
	/// The lowercase id and name, with data in FacebookFriendListData, match the keys of a Facebook
	/// friend list, which the serializer reads by name.
	/// </summary>
	public class FacebookFriend {
		public string id { get; set; }
		public string name { get; set; }
	}

	public class FacebookFriendListData {
		public List<FacebookFriend> data { get; set; }
	}

	/// <summary>
	/// Name is one of the fixed power-up names that PurchaseItems lists and finds entries by.
	/// RemoveConsumable clamps Count at 0, while AddConsumable adds without a limit.
	/// </summary>
	public class Consumable {
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public int Count { get; set; }
	}

	public class Unlockable {
		public string Name { get; set; }
		public bool Unlocked { get; set; }
	}

	public class ShopBackup {
		public string Name { get; set; }
		public int Cost { get; set; }
		public bool Consumable { get; set; }
		public int PurchaseCount { get; set; }
	}

	// A shop entry placed in the scene; its own model is spawned as the row's block.
	public class ShopItem : MonoBehaviour {
		/// <summary>
		/// These are public fields, not properties: Unity fills them from the scene, and this type
		/// is not one of the JSON records.
		/// </summary>
		public string displayName;
		public int cost;
		public bool consumable;
		public bool purchased;
	}

	/// <summary>
	/// DealWithMistryBlocksAndBombBlocks reads PowerUpName and StartPosition, finds Consumable by
	/// that name and sets PowerUpPiece to a pooled copy placed at StartPosition. It then flies into
	/// the HUD each entry whose AtSpot is still false.
	/// </summary>
	public class HUDPowerUp {
		public Transform PowerUpSpot;
		public Transform PowerUpBlock;
		public Transform PowerUpPiece;
		public bool AtSpot;
		public Consumable Consumable;
		public Vector3 StartPosition;
		public string PowerUpName;
	}
}

namespace ServerCommunications {
}
