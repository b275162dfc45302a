using UnityEngine;

/// <summary>
/// Whether a menu panel is showing. The panel tweens call PanelEnable when their show sequence
/// (group 2) ends and PanelDisable when their hide sequence (group 1) ends; the list panels read
/// visible to build their rows and to clear them.
/// </summary>
public class UIButtonScaleOnEnablePanel : MonoBehaviour {
	public bool visible = false;

	public void PanelEnable() {
		visible = true;
	}

	public void PanelDisable() {
		visible = false;
	}
}
