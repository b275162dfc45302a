// The start's achievements object: the tracker, their saving and loading, the tips, the game's stats and the popup under its
// NGUI camera, as the code finds them ("Achievements", "Achievements/LevelStats",
// "Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock"); and the achievements panel of the menu, which lists them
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
			AchievementsPanel(null);
		}

		/// <summary>"Panel (Achievements)": its rows are copies of a row prefab (a label and a block that gets an icon when completed).</summary>
		public static GameObject AchievementsPanel(GameObject parent) {
			GameObject panel = Object("Panel (Achievements)", parent);
			panel.AddComponent<UIButtonScaleOnEnablePanel>();
			PopulateAchievementList list = panel.AddComponent<PopulateAchievementList>();
			list.achList = Object("List", panel);
			list.bumperTop = Object("Bumper Top", panel);
			list.bumperTop.transform.localPosition = new Vector3(0, 200, 0);
			list.bumperBottom = Object("Bumper Bottom", panel);
			list.bumperBottom.transform.localPosition = new Vector3(0, -200, 0);
			list.achListObject = Player.Asset(() => {
				GameObject row = Object("AchListItem", null);
				Object("Label", row).AddComponent<UILabel>();
				GameObject block = Object("AchMenuBlock", row);
				block.AddComponent<ConstantForce>();
				block.AddComponent<MenuBlockHandler>();
				return row;
			});
			list.achBlock = Player.Asset(() => Object("AchIcon", null));
			return panel;
		}
	}
}
