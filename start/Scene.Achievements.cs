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
			ach.AddComponent<AchievementSaveAndLoad>();
		}
	}
}
