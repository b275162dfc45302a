using UnityEngine;

/// <summary>
/// Script handles gathering all challenge and friend list information.
/// </summary>
public class ChallengeHandler : MonoBehaviour
{
	/// <summary>
	/// Signifies a state change in the invite menu.
	/// </summary>
	public enum InvitePanelState
	{
		Initial,
		Email,
		Facebook
	};
	
	public GameObject challengeListItemPrefab;
	public GameObject emailInviteElements;
	public GameObject initialInviteButtons;
	public GameObject messageWindow;
	
	private ServerInteractions _serverInteractions;
	
	//References to CP controls
	private UIScrollList _challengeScrollList;
	private UITextField _friendEmail;
	private UITextField _friendName;
	
	private InvitePanelState _invitePanelState;
	
	// Use this for initialization
	public void Start ()
	{
		// Start depends on a scene object with this exact name. If it is missing or lacks
		// ServerInteractions, every request method fails.
		_serverInteractions = GameObject.Find("Game State Object").GetComponent<ServerInteractions>();
		
		//Get controls I need access to in code
		_challengeScrollList = GameObject.Find("PanelController/ChallengePanel/ChallengeScrollList")
			.GetComponent<UIScrollList>();
		_friendEmail = emailInviteElements.transform.FindChild("EmailTextBox")
			.GetComponent<UITextField>();
		_friendName = emailInviteElements.transform.FindChild("NameTextBox")
			.GetComponent<UITextField>();	
	}
	
	// Update is called once per frame
	public void Update ()
	{
	}
	
	public void InviteBackBtn()
	{
		//If this is the email state, revert back to the initial state
		if(_invitePanelState == InvitePanelState.Email)
		{
			emailInviteElements.SetActiveRecursively(false);
			initialInviteButtons.SetActiveRecursively(true);
			_invitePanelState = InvitePanelState.Initial;
		}
		
		//If this is the facebook state, revert back to the initial state
		if(_invitePanelState == InvitePanelState.Facebook)
		{
			_invitePanelState = InvitePanelState.Initial;
		}
	}
	
	/// <summary>
	/// Called when creating a new challenge or coop.
	/// </summary>
	/// <param name='coinWager'>
	/// Points coins wagered.
	/// </param>
	/// <param name='myScore'>
	/// Score of the sending player.
	/// </param>
	/// <param name='friendsName'>
	/// Name of the challenged friend.
	/// </param>
	public void CreateNewChallenge(int coinWager, int myScore, string friendsName)
	{
		DataContracts.SendData wrapper = new DataContracts.SendData();
		wrapper.RequestType = DataContracts.RequestType.CreateChallenge;
		wrapper.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		wrapper.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		wrapper.Name = ServerInteractions.LocalUserInfo.Name;
	
		//Create New Challenge
		DataContracts.CreateChallenge challenge = new DataContracts.CreateChallenge();
		challenge.ChallengType = "Challenge";
		challenge.CoinsBet = coinWager;
		// The pot is both players' stakes, so a 50 coin bet pays 100 to the winner.
		challenge.CoinsToWinner = coinWager * 2;
		challenge.SenderScore = myScore;
		// The receiver must strictly exceed the sender's score. A sender score of 1200 gives 1201
		// to win.
		challenge.RequiredToWin = myScore + 1;
		challenge.ReceivingUserFacebookID = "1";
		challenge.ReceivingUserName = friendsName;
		
		//Create new Challenge
		StartCoroutine(_serverInteractions.CreateChallenge(wrapper, challenge, true));		
		
		// Coins are reloaded from PlayerPrefs rather than trusted from memory, so the stored value
		// is the source both here and in the co-op path.
		ServerInteractions.ServerCoinCount = PlayerPrefs.GetInt("Coins");
		if(challenge.ChallengType == "Challenge")
		{
			// Only a "Challenge" takes the wager at send time. It is deducted right after the
			// coroutine starts, whether or not the server request succeeds, and no floor is
			// checked, so the balance can go negative.
			ServerInteractions.ServerCoinCount -= challenge.CoinsBet;	
			PlayerPrefs.SetInt("Coins", ServerInteractions.ServerCoinCount);
		}
	}
	
	public void CreateNewCoop(int coinWager, int myScore, string friendsName)
	{
		DataContracts.SendData wrapper = new DataContracts.SendData();
		wrapper.RequestType = DataContracts.RequestType.CreateChallenge;
		wrapper.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		wrapper.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		wrapper.Name = ServerInteractions.LocalUserInfo.Name;
	
		//Create New Challenge
		DataContracts.CreateChallenge challenge = new DataContracts.CreateChallenge();
		// This string is matched against GameType in PopulateChallengeList, where anything other
		// than "Challenge" gets the "Get N" wording.
		challenge.ChallengType = "Co-Op";
		challenge.CoinsBet = coinWager;
		challenge.CoinsToWinner = coinWager * 2;
		challenge.SenderScore = myScore;
		challenge.RequiredToWin = myScore + 1;
		challenge.ReceivingUserFacebookID = "1";
		challenge.ReceivingUserName = friendsName;
		
		//Create new Challenge
		StartCoroutine(_serverInteractions.CreateChallenge(wrapper, challenge, true));		
		
		// Co-op only refreshes the cached count from PlayerPrefs. No coins are deducted on this
		// path.
		ServerInteractions.ServerCoinCount = PlayerPrefs.GetInt("Coins");
	}
	
	/// <summary>
	/// Called after the game is user successfully beats the challenger's score
	/// </summary>
	public void CompleteCurrentChallenge()
	{
		//Wrapper info
		DataContracts.SendData wrapper = new DataContracts.SendData();
		wrapper.RequestType = DataContracts.RequestType.CompleteChallenge;
		wrapper.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		wrapper.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		// This indexes element 0 and throws when ChallengeList is empty. The value is not used
		// further.
		DataContracts.RetrieveChallenge challenge = ServerInteractions.ChallengeList[0];		
		// The challenge sent is the one the list item recorded as in progress, not the first entry
		// of ChallengeList.
		DataContracts.CompleteChallenge currentChallenge = ChallengeListItem.CurrentChallengeInProgress;
		
		StartCoroutine(_serverInteractions.CompleteChallenge(wrapper, currentChallenge));	
	}
	
	/// <summary>
	/// Called to Add friend to database. The friend will appear on friend lists who is 
	/// who play this user.
	/// </summary>
	public void AddEmailFriendToList()
	{
		string name = _friendName.Text;
		string email = _friendEmail.Text;
		
		//Input validation
		if(name == string.Empty || email == string.Empty)
		{
			messageWindow.SetActiveRecursively(true);
			messageWindow.transform.FindChild("MessageHeader").GetComponent<SpriteText>().Text =
				"Failed"; 
			messageWindow.transform.FindChild("MessageDescription").GetComponent<SpriteText>().Text =
				"Please provide a name and email in the text boxes."; 
			// Nothing is sent when either field is empty. The message window stays open until
			// closed elsewhere.
			return;
		}
		
		//Wrapper info
		DataContracts.SendData wrapper = new DataContracts.SendData();
		wrapper.RequestType = DataContracts.RequestType.AddEmailFriendToFriendList;
		wrapper.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		wrapper.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		//Friend data		
		DataContracts.FriendList friend = new DataContracts.FriendList();
		friend.Email = email;
		friend.Name = name;
		
		StartCoroutine(_serverInteractions.AddEmailFriendToFriendList(wrapper, friend));	
	}
	
	public void RemoveEmailFriendFromList(string emailToRemove, string nameToRemove)
	{
		//Wrapper info
		DataContracts.SendData wrapper = new DataContracts.SendData();
		wrapper.RequestType = DataContracts.RequestType.RemoveEmailFriendFromFriendList;
		wrapper.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		wrapper.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		//Friend data		
		DataContracts.FriendList friend = new DataContracts.FriendList();
		friend.Email = emailToRemove;
		friend.Name = nameToRemove;
		
		StartCoroutine(_serverInteractions.RemoveEmailFriendFromFriendList(wrapper, friend));	
	}
	
	public void RefreshFacebookFriends()
	{		
	}
	
	public void StartChallengeGame()
	{		
	}
	
	/// <summary>
	/// Populates the challenge list.
	/// </summary>
	public void PopulateChallengeList()
	{		
		//Need to clear first
		_challengeScrollList.ClearList(true);
		
		foreach(DataContracts.RetrieveChallenge challenge in ServerInteractions.ChallengeList)
		{						
			//Grab an item off of the pool
			GameObject item = ObjectPoolManager.CreatePooled(challengeListItemPrefab, transform.position,
				Quaternion.identity);
			
			ChallengeListItem challengeItem = item.GetComponent<ChallengeListItem>();
				challengeItem.GameID = challenge.GameID;
				challengeItem.ChallengeType = challenge.GameType;
				challengeItem.ChallengerName = challenge.ReceivingUser;			
				challengeItem.PlayerScore = challenge.PlayerScore;
			challengeItem.PlayerID = challenge.PlayerID;
				challengeItem.FriendScore = challenge.FriendScore;	
				challengeItem.CoinsToWinner = challenge.CoinsToWinner;
						
			// The play button is wired to the item's own ChallengeListItem by method name. The
			// name "StartChallengeGame" must match a method on that component.
			item.transform.FindChild("PlayButton").GetComponent<UIActionBtn>()
				.scriptWithMethodToInvoke = item.GetComponent<ChallengeListItem>();
			item.transform.FindChild("PlayButton").GetComponent<UIActionBtn>()
				.methodToInvoke = "StartChallengeGame";
			challengeItem.FriendName.Text = challenge.ReceivingUser;
			if(challenge.GameType == "Challenge")
			{
				// For a challenge the shown target is FriendScore, which must be beaten. Co-op
				// below shows it as a score to reach.
				challengeItem.TargetScore.Text = "Beat " + challenge.FriendScore + " for";
				challengeItem.CoinsToEarn.Text = challenge.CoinsToWinner.ToString() + " coins!";
			}
			else
			{
				challengeItem.TargetScore.Text = "Get " + challenge.FriendScore + " for";
				challengeItem.CoinsToEarn.Text = challenge.CoinsToWinner + " coins!";
			}
			
			//Add to the scroll list
			_challengeScrollList.AddItem(item);			
		}	
	}
	
	public void InviteFriendFBBtn()
	{
	}
	
	public void InviteFriendEmailBtn()
	{
		// Showing the email fields and hiding the initial buttons must mirror InviteBackBtn, which
		// undoes exactly these two calls.
		emailInviteElements.SetActiveRecursively(true);
		initialInviteButtons.SetActiveRecursively(false);
		_invitePanelState = InvitePanelState.Email;
	}
}
