// Small working replacement for NGUI 2.x's tweeners (UITweener, TweenPosition, AnimationOrTween), written from the game's calls.
using UnityEngine;

namespace AnimationOrTween {
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

// Runs from 0 (start) to 1 (end) over duration seconds of real time (menus tween while the game
// is paused) while enabled, then disables itself and reports.
public abstract class UITweener : MonoBehaviour {
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public int tweenGroup = 0;
	public float duration = 0.5f;

	float mFactor = 0f;
	float mDirection = 1f;
	float mLastTime;

	void OnEnable() {
		mLastTime = Time.realtimeSinceStartup;
	}

	void Update() {
		float delta = Time.realtimeSinceStartup - mLastTime;
		mLastTime = Time.realtimeSinceStartup;
		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
		if (mFactor > 0f && mFactor < 1f) {
			Sample(mFactor);
			return;
		}
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor);
		enabled = false;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) Player.Send(eventReceiver, callWhenFinished, this);
	}

	public void Play(bool forward) {
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Toggle() {
		mDirection = -mDirection;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset() {
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) {
		transform.localPosition = from + (to - from) * factor;
	}
}
