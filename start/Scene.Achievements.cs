// The start's achievements object: the tracker, their saving and loading, the tips, the game's stats and the popup under its
// NGUI camera, as the code finds them ("Achievements", "Achievements/LevelStats",
// "Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock"); and the menu's "Panel (Achievements)", which lists them
// when it shows.
using Achievement;
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		static void Achievements() {
			AchievementManager.Reset();
			GameObject ach = Object("Achievements", null);
			GameObject popup = Object("Popup", Object("Anchor", Object("AchCamera", Object("nGuiRoot", ach))));
			Object("Label", Object("AchBlock", popup)).AddComponent<UILabel>();
			popup.AddComponent<UIAchievementPopup>();
			ach.AddComponent<AchievementSaveAndLoad>();
			ach.AddComponent<AchievementTracker>();
			ach.AddComponent<TutorialPopup>();
			Object("LevelStats", ach).AddComponent<Stats>();
			AchievementsPanel();
		}

		// The menu's achievements panel: its rows are copies of a row prefab (a label, and a block that gets an icon when
		// the achievement is completed).
		static void AchievementsPanel() {
			GameObject panel = Place(MenuPath + "/Panel (Achievements)");
			Ensure<UIButtonScaleOnEnablePanel>(panel);
			PopulateAchievementList list = Ensure<PopulateAchievementList>(panel);
			list.achList = List(panel);
			Bumpers(panel, out list.bumperTop, out list.bumperBottom);
			list.achListObject = Player.Asset(() => {
				GameObject row = new GameObject("AchListItem");
				Object("Label", row).AddComponent<UILabel>();
				GameObject block = Object("AchMenuBlock", row);
				block.AddComponent<ConstantForce>();
				block.AddComponent<MenuBlockHandler>();
				return row;
			});
			list.achBlock = Player.Asset(() => new GameObject("AchIcon"));
		}
	}
}
