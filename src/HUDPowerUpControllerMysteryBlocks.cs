using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataContracts;

public partial class HUDPowerUpController
{
	/// <summary>
	/// Takes the mystery and bomb blocks an encircle captured: each one's power-up piece flies out
	/// of the board, then into a free HUD slot (and the stock), or with no slot free into the score.
	/// </summary>
	private IEnumerator DealWithMistryBlocksAndBombBlocks()
	{
		List<HUDPowerUp> localMysteryBlocksSurrounded = new List<HUDPowerUp>(GameState.MysteryBlocksSurrounded);
		List<HUDPowerUp> localMysteryBlocksSurroundedToDelete = new List<HUDPowerUp>();
		GameState.MysteryBlocksSurrounded.Clear();

		foreach(HUDPowerUp mysteryBlockPowerUp in localMysteryBlocksSurrounded)
		{
			mysteryBlockPowerUp.Consumable = PurchaseItems.ConsumableItems.Find(c => c.Name == mysteryBlockPowerUp.PowerUpName);
			PowerUpPiece powerUpPiece = _populatePowerUpList.powerUpPieces.Find(p => p.name == mysteryBlockPowerUp.PowerUpName);
			GameObject createdPowerUpPiece = ObjectPoolManager.CreatePooled(powerUpPiece.transform.gameObject, mysteryBlockPowerUp.StartPosition, Quaternion.identity);
			mysteryBlockPowerUp.PowerUpPiece = createdPowerUpPiece.transform;
			yield return StartCoroutine(MysteryBlockFlyout(createdPowerUpPiece));
		}

		FillEmptyPowerUpSpots(localMysteryBlocksSurrounded, localMysteryBlocksSurroundedToDelete);
		foreach(HUDPowerUp hudPowerUp in _HUDPowerUps)
		{
			if(!hudPowerUp.AtSpot)
			{
				StartCoroutine(MysteryBlockFlyIntoHUD(hudPowerUp));
			}
		}

		localMysteryBlocksSurrounded.RemoveAll(h => localMysteryBlocksSurroundedToDelete.Contains(h));
		if(localMysteryBlocksSurrounded.Count > 0)
		{
			yield return StartCoroutine(AddExtraMysteryBlocksToScore(localMysteryBlocksSurrounded));
		}
	}
}
