// The start's power-ups, as the code finds them: the ten effects on "Game Board" with what they move (black hole and
// its points, the fire's flame, the multiplier's holder), the spot captured blocks fly out to, and the HUD's three
// slots under "HUD/Powerups/PowerUpHUDController", whose piece models come from "Panel (PowerUps)".
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		static void PowerUps() {
			GameObject board = Place("Game Board Holder/Game Board");
			foreach (System.Type t in new[] { typeof(PowerUpRandomize), typeof(PowerUpClearOneColour), typeof(PowerUpXBlocks),
				typeof(PowerUpTimeBonus), typeof(PowerUpBombBlock) })
				if (board.GetComponent(t) == null) board.AddComponent(t);
			Ensure<Animation>(Place("GameCamPrefab")); // the fish-eye and glow of the black hole and the nuke
			GameObject hole = Place("BlackHole");
			Place("BlackHole/PHome").transform.position = new Vector3(0, 0, 20);
			for (int i = 1; i <= 4; i++) Place("BlackHole/PHome/P" + i).transform.position = new Vector3(i % 2 * 4 - 2, i / 3 * 4 - 2, 20);
			Ensure<PowerUpBlackHole>(board).blackHolePrefab = hole;
			Ensure<PowerUpFireBlock>(board).fireBlockFlame = Place("FireBlockFlame").transform;
			Ensure<PowerUpNuke>(board).detonateExplosionPrefab = Player.Asset(() => Object("DetonateExplosion", null));
			PowerUpScoreMultiplier multiplier = Ensure<PowerUpScoreMultiplier>(board);
			multiplier.powerUpBlockScoreMultiplierHolder = Place("HUD/Powerups/PowerUpBlockScoreMultiplierHolder").transform;
			multiplier.scoreMultiplierPrefab = Player.Asset(() => Object("ScoreMultiplier", null));
			multiplier.explosionPrefab = Player.Asset(() => Object("ScoreMultiplierExplosion", null));
			Place("MysteryBlockFlyoutSpot").transform.position = new Vector3(0, 0, -5);
			Ensure<ConstantForce>(Place("HUD/Powerups/PowerUpBlockMysteryFlyInHolder"));

			// The picks' models, shared with the picker's list.
			GameObject panel = Place(MenuPath + "/Panel (PowerUps)");
			Ensure<UIButtonScaleOnEnablePanel>(panel);
			Ensure<PopulatePowerUpList>(panel).powerUpPieces = Player.Lookup("Game State Object/PowerUpListController").GetComponent<PopulatePowerUpList>().powerUpPieces;

			// Off until a game's start turns the HUD on: its OnEnable then fills the slots from the picks.
			GameObject slots = Place("HUD/Powerups/PowerUpHUDController");
			slots.active = false;
			HUDPowerUpController hud = Ensure<HUDPowerUpController>(slots);
			hud.powerUpSpots = Player.Lookup("HUD").GetComponent<HUDController>().powerupBtn;
			foreach (GameObject spot in hud.powerUpSpots) {
				Ensure<MeshRenderer>(spot);
				Ensure<ConstantForce>(Place("HUD/Powerups/PowerUpHUDController/" + spot.name + "/PowerUpBlock"));
				spot.GetComponent<UIActionBtn>().scriptWithMethodToInvoke = hud;
			}
		}
	}
}
