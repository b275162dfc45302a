using UnityEngine;

/// <summary>
/// The tooltip window the game's tooltips share: each tooltip class is one window with a static
/// API. ShowText puts the text in its label, moves the window to a world position and shows the
/// named block from its "Blocks" child beside the text; ShowText(null) hides the window. The
/// window object itself stays active so it can be found by name; its children and its collider show and hide.
/// </summary>
public class UITooltipPanel<T> : MonoBehaviour where T : UITooltipPanel<T> {
	public static bool toolTipDisplayed = false;
	private static T mInstance;
	public UILabel text;

	void Awake() {
		mInstance = (T)this;
		if (text == null) {
			text = GetComponentInChildren<UILabel>();
		}
		Show(null, false, Vector3.zero, null);
	}

	public static void ShowText(string tooltipText) {
		if (mInstance != null) { mInstance.Show(tooltipText, false, Vector3.zero, null); }
	}

	public static void ShowText(string tooltipText, Vector3 position) {
		if (mInstance != null) { mInstance.Show(tooltipText, true, position, null); }
	}

	public static void ShowText(string tooltipText, Vector3 position, string blockName) {
		if (mInstance != null) { mInstance.Show(tooltipText, true, position, blockName); }
	}

	void Show(string tooltipText, bool move, Vector3 position, string blockName) {
		toolTipDisplayed = tooltipText != null;
		Collider tap = GetComponent<Collider>();
		if (tap != null) { tap.enabled = toolTipDisplayed; } // a hidden window takes no tap
		foreach (Transform child in transform) {
			child.gameObject.SetActiveRecursively(toolTipDisplayed);
		}
		Transform blocks = transform.Find("Blocks");
		if (blocks != null) {
			foreach (Transform block in blocks) {
				block.gameObject.SetActiveRecursively(toolTipDisplayed && block.name == blockName);
			}
		}
		if (toolTipDisplayed) {
			text.text = tooltipText;
			if (move) { transform.position = position; }
		}
	}
}
