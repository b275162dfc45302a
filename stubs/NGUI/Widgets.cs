// Small working replacement for NGUI 2.x's UILabel, UICheckbox and UIButton (named NGUIButton here), written from the game's calls.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

// A tap toggles it. Checkboxes under the same parent are one radio group: checking one
// unchecks the others, and tapping the checked one leaves it checked.
public class UICheckbox : MonoBehaviour {
	bool mChecked;

	public bool isChecked {
		get { return mChecked; }
		set {
			mChecked = value;
			if (!value || transform.parent == null) return;
			foreach (Transform sibling in transform.parent) {
				UICheckbox other = sibling.GetComponent<UICheckbox>();
				if (other != null && other != this) other.mChecked = false;
			}
		}
	}

	void OnClick() {
		if (enabled && !(mChecked && InGroup())) isChecked = !mChecked;
	}

	bool InGroup() {
		if (transform.parent == null) return false;
		foreach (Transform sibling in transform.parent)
			if (sibling != transform && sibling.GetComponent<UICheckbox>() != null) return true;
		return false;
	}
}

// A disabled button has its collider off, so taps do not reach it.
public class NGUIButton : MonoBehaviour {
	public bool isEnabled {
		get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}
}
