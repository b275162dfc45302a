// Small working replacement for NGUI 2.x's UIDraggablePanel, written from the game's calls.
using UnityEngine;

// A vertical scroll list: while pressed, drags move the panel up and down; ResetPosition
// puts it back where it was before the first drag.
public class UIDraggablePanel : MonoBehaviour {
	bool mPressed;
	bool mHasHome;
	Vector3 mHome;

	public void Press(bool pressed) {
		if (pressed && !mHasHome) {
			mHome = transform.localPosition;
			mHasHome = true;
		}
		mPressed = pressed;
	}

	public void Drag(Vector2 delta) {
		if (!mPressed) return;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y + delta.y, p.z);
	}

	public void ResetPosition() {
		if (mHasHome) transform.localPosition = mHome;
	}
}
