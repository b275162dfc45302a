// The start's achievements object: the tracker, their saving and loading, and the popup under its NGUI camera, as the
// code finds them ("Achievements", "Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock").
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
		}
	}
}
