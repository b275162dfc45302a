/*
 * Drives the shop's item dialog. Each Buy method compares PurchaseItems.Coins with a fixed price
 * and fills the message window's header and description. If the player can afford the item, it
 * marks the pending purchase as consumable or unlockable; if coins fall short, it hides the buy
 * button instead. MessageWindowBuyBtn swaps the message window for the transaction window only
 * when one of those flags is set, and the back button clears both flags. Start caches the
 * ServerInteractions component, which the private helpers use to build a SendData request with the
 * local player's ids and to start the matching server update coroutine.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
	public GameObject messageWindow;
	/// <summary>
	/// Every Buy method writes the item title here, and either its description or the shortage text
	/// into messageDescription.
	/// </summary>
	public SpriteText messageHeader;
	public SpriteText messageDescription;
	public GameObject buyButton;
	public GameObject processTransactionWindow;
	public GameObject choosePowerupsListItemPrefab;
	public UIScrollList choosePowerupsScrollList;
	
	/// <summary>
	/// Start finds this on the object named "Game State Object". That object must exist and carry
	/// ServerInteractions, or Start throws and the server helpers have nothing to call.
	/// </summary>
	private ServerInteractions _serverInteractions;
	
	private string _consumableName;
	private string _unlockableName;
	/// <summary>
	/// The Buy methods set these flags and MessageWindowBuyBtn reads them. Only
	/// MessageWindowBackBtn clears them, so they stay set after the buy button is pressed.
	/// </summary>
	private bool _isUnlockable;
	private bool _isConsumable;
	private DataContracts.Consumable _currentConsumable;
	
	// Use this for initialization
	public void Start ()
	{
		_serverInteractions = GameObject.Find("Game State Object").GetComponent<ServerInteractions>();
	}
	
	// Update is called once per frame
	public void Update ()
	{
	}
	
	public void MessageWindowBackBtn()
	{
		// Closing the dialog resets both flags, so the next item starts with no pending purchase
		// type.
		messageWindow.SetActiveRecursively(false);
		_isConsumable = false;
		_isUnlockable = false;
	}
	
	public void MessageWindowBuyBtn()
	{
		// The two checks are independent. When both flags are set, the same windows are toggled
		// twice with the same result; when neither is set, as after a shortage message, the button
		// does nothing.
		if(_isConsumable == true)
		{
			processTransactionWindow.SetActiveRecursively(true);
			messageWindow.SetActiveRecursively(false);
		}
		if(_isUnlockable == true)
		{
			processTransactionWindow.SetActiveRecursively(true);
			messageWindow.SetActiveRecursively(false);
		}
	}
	
	public void TransactionCancelBtn()
	{
		// Only hides the transaction window; the message window stays closed and the purchase
		// flags keep their values.
		processTransactionWindow.SetActiveRecursively(false);
	}
	
	public void BuyPuzzleMode()
	{
		// The check uses >=, so a balance equal to the price is enough: 1000 coins can buy Puzzle
		// Mode, 999 cannot. No coins are deducted here.
		int _cost = 1000;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Puzzle Mode";
			messageDescription.Text = "Try our puzzle mode. Play strategically to complete levels in a certain amount of moves.";
			
			_isUnlockable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			// This branch sets no flag and deactivates the buy button, so the dialog cannot move
			// on to the transaction window for this item.
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Puzzle Mode";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyArcadeMode()
	{
		int _cost = 1000;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Arcade Mode";
			messageDescription.Text = "Need a description for what arcade mode is.";
			
			// The two game modes mark an unlockable purchase, while the power-up items below mark
			// a consumable one.
			_isUnlockable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Arcade Mode";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyRandomize()
	{
		// Prices in this file are 50 for Randomize, X-Block and Mystery Block; 100 for Clear One
		// Color, Score Multiplier, Time Bonus, Fire Block and Bomb Block; 200 for Black Hole and
		// Nuke; and 1000 for each mode.
		int _cost = 50;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Randomize";
			messageDescription.Text = "Shuffles all game pieces that are in play.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Randomize";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyClearOneColor()
	{
		int _cost = 100;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Clear One Color";
			messageDescription.Text = "Wipes a randomly selected color from the game board.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Clear One Color";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyScoreMultiplier()
	{
		int _cost = 100;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Score Multiplier";
			messageDescription.Text = "Double up your score for a limited time.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Score Multiplier";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyBlackHole()
	{
		int _cost = 200;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Black Hole";
			messageDescription.Text = "Create a vortex behind the game board that sucks all blocks in.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Black Hole";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyNuke()
	{
		int _cost = 200;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Nuke";
			messageDescription.Text = "Clear the entire game board with a massive nuke!";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Nuke";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyXBlock()
	{
		int _cost = 50;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "X-Block";
			messageDescription.Text = "Explodes all blocks in an X shape from selected block.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "X-Block";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyMysteryBlock()
	{
		int _cost = 50;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Mystery Block";
			messageDescription.Text = "It could be anything! A power up, or a dead block. Proceed with caution!";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Mystery Block";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyTimeBonus()
	{
		int _cost = 100;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Time Bonus";
			messageDescription.Text = "Allows for extra play time in timed mode. Longer play means higher score.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Time Bonus";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyFireBlock()
	{
		int _cost = 100;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Fire Block";
			messageDescription.Text = "Ignite a block and start a chain reaction in desired direction, exploding all blocks in a line.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Fire Block";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	public void BuyBombBlock()
	{
		int _cost = 100;
		if(PurchaseItems.Coins >= _cost)
		{
			messageWindow.SetActiveRecursively(true);
			messageHeader.Text = "Bomb Block";
			messageDescription.Text = "Tap a block to blow it up as well as all surrounding blocks.";
			
			_isConsumable = true;
		}
		else
		{
			messageWindow.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(false);
			messageHeader.Text = "Bomb Block";
			messageDescription.Text = "You do not have enough coins for this purchase";
		}
	}
	
	/// <summary>
	/// Builds an UpdatePurchasedConsumable request for the local player. _toSend starts as the
	/// first entry of ConsumableItems. For every entry whose Name equals consumableName, _toSend
	/// gets that name and its Count raised by one, and a separate server update coroutine is
	/// started. Two matching entries would therefore send twice, and no match sends nothing.
	/// </summary>
	private void AddConsumableToServerList(string consumableName)
	{
		DataContracts.SendData _sendData = new DataContracts.SendData();
		_sendData.RequestType = DataContracts.RequestType.UpdatePurchasedConsumable;
		_sendData.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		_sendData.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		DataContracts.Consumable _toSend = new DataContracts.Consumable();
		_toSend = PurchaseItems.ConsumableItems[0];
		
		for(int i = 0; i < PurchaseItems.ConsumableItems.Count; i++)
		{
			if(PurchaseItems.ConsumableItems[i].Name == consumableName)
			{
				_toSend.Name = consumableName;
				_toSend.Count += 1;
				StartCoroutine(_serverInteractions.UpdatePurchasedConsumable(_sendData, _toSend));
			}
		}
	}
	
	/// <summary>
	/// Appends a new entry, named unlockableName and marked Unlocked, to the list obtained from
	/// ServerInteractions.PurchasedUnlocables, then sends that whole list in one
	/// UpdatePurchasedUnlockables request.
	/// </summary>
	private void AddUnlockableToServerList(string unlockableName)
	{
		DataContracts.SendData _sendData = new DataContracts.SendData();
		_sendData.RequestType = DataContracts.RequestType.UpdatePurchasedUnlockables;
		_sendData.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		_sendData.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		
		System.Collections.Generic.List<DataContracts.Unlockable> _toSend = new System.Collections.Generic.List<DataContracts.Unlockable>();
		_toSend = ServerInteractions.PurchasedUnlocables;
		
		DataContracts.Unlockable _newUnlockable = new DataContracts.Unlockable();
		_newUnlockable.Name = unlockableName;
		_newUnlockable.Unlocked = true;
		
		_toSend.Add(_newUnlockable);
		
		
		StartCoroutine(_serverInteractions.UpdatePurchasedUnlockables(_sendData, _toSend));
	}
	
	/// <summary>
	/// Sends c as the value of an UpdateCoinCount request for the local player, passed as given
	/// with no check on its sign or range.
	/// </summary>
	private void ChangeServerCoinCoin(int c)
	{
		DataContracts.SendData _sendData = new DataContracts.SendData();
		_sendData.RequestType = DataContracts.RequestType.UpdateCoinCount;
		_sendData.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
		_sendData.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
		int _toSend = c;
		StartCoroutine(_serverInteractions.UpdateCoinCount(_sendData, _toSend));
	}
}
