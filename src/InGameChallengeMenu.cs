/*
 * Fills a scroll list with one pooled row per challenge in ServerInteractions.ChallengeList. It
 * copies each challenge's data onto the row's ChallengeListItem and wires the row's play button to
 * that item.
 */
using UnityEngine;
using DataContracts;
using ServerCommunications;

public class InGameChallengeMenu : MonoBehaviour {
	public UIScrollList challengeList;
	public GameObject inGameChallengePrefab;


	// Use this for initialization
	public void Start () {

	}
	
	// Update is called once per frame
	public void Update () {
	
	}

	/// <summary>
	/// Only appends, so rows from an earlier call stay in the list and a second call shows each
	/// challenge twice. Rows spawn at this object's position before the list takes them.
	/// </summary>
	public void PopulateInGameChallengeMenu()
	{
		foreach (RetrieveChallenge challenge in ServerInteractions.ChallengeList)
		{
			GameObject tempGameObject = ObjectPoolManager.CreatePooled(inGameChallengePrefab, 
			                                                   transform.position, 
			                                                   Quaternion.identity);
			ChallengeListItem tempChallengeListItem = tempGameObject.GetComponent<ChallengeListItem>();
			
			tempChallengeListItem.GameID = challenge.GameID;			
			tempChallengeListItem.ChallengeType = challenge.GameType;
			
			tempChallengeListItem.ChallengerName = challenge.ReceivingUser;
			tempChallengeListItem.PlayerScore = challenge.PlayerScore;
			tempChallengeListItem.PlayerID = challenge.PlayerID;
			tempChallengeListItem.FriendScore = challenge.FriendScore;
			tempChallengeListItem.CoinsToWinner = challenge.CoinsToWinner;
			
			// The button calls StartChallengeGame on this row's own item, so each row starts its
			// own challenge.
			tempGameObject.transform.FindChild("PlayButton").GetComponent<UIActionBtn>().scriptWithMethodToInvoke = tempGameObject.GetComponent<ChallengeListItem>();
			tempGameObject.transform.FindChild("PlayButton").GetComponent<UIActionBtn>().methodToInvoke = "StartChallengeGame";
			
			tempChallengeListItem.FriendName.Text = challenge.ReceivingUser;
			// Only the "Challenge" type reads "Beat"; any other type reads "Get". Example:
			// FriendScore 1200 and 50 coins give "Beat 1200" and "for 50 coins!".
			if(challenge.GameType == "Challenge")
			{
				tempChallengeListItem.TargetScore.Text = "Beat " + challenge.FriendScore;
				tempChallengeListItem.CoinsToEarn.Text = "for " + challenge.CoinsToWinner.ToString() + " coins!";
			}
			else
			{
				tempChallengeListItem.TargetScore.Text = "Get " + challenge.FriendScore;
				tempChallengeListItem.CoinsToEarn.Text = "for " + challenge.CoinsToWinner + " coins!";
			}
			
			challengeList.AddItem(tempGameObject);
		}
	}
}
