// Small working replacement for NGUI 2.x's UIButtonTween, written from the game's calls.
using UnityEngine;

// On click, plays the tweeners of its group on the target (this object when none is set),
// activating the target first when it is inactive (from their start when resetOnPlay is set).
public class UIButtonTween : MonoBehaviour {
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool resetOnPlay = false;

	void OnClick() {
		if (enabled) Play(true);
	}

	public void Play(bool forward) {
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		foreach (UITweener tw in go.GetComponents<UITweener>()) {
			if (tw.tweenGroup != tweenGroup) continue;
			if (!NGUITools.GetActive(go)) NGUITools.SetActive(go, true);
			tw.Play(forward);
			if (resetOnPlay) tw.Reset();
		}
	}
}
