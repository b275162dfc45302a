// Small working replacement for EZ GUI's AnimatePosition and EZAnimation, written from the game's calls.
using UnityEngine;

public class EZAnimation {
	public enum ANIM_MODE { FromTo }
	public enum EASING_TYPE { Linear }

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public static Interpolator GetInterpolator(EASING_TYPE type) {
		return Linear;
	}

	static float Linear(float time, float start, float delta, float duration) {
		return start + delta * time / duration;
	}
}

// Moves its object's localPosition from one point to another over a duration of game time;
// a new Do on the same object replaces the running move.
public class AnimatePosition : MonoBehaviour {
	Vector3 mFrom, mTo;
	EZAnimation.Interpolator mInterp;
	float mDuration, mStart;

	public static AnimatePosition Do(GameObject sub, EZAnimation.ANIM_MODE mode, Vector3 start, Vector3 dest, EZAnimation.Interpolator interp, float duration) {
		AnimatePosition anim = sub.GetComponent<AnimatePosition>();
		if (anim == null) anim = sub.AddComponent<AnimatePosition>();
		anim.mFrom = start;
		anim.mTo = dest;
		anim.mInterp = interp;
		anim.mDuration = duration;
		anim.mStart = Time.time;
		anim.enabled = true;
		sub.transform.localPosition = start;
		return anim;
	}

	void Update() {
		float t = Time.time - mStart;
		if (Time.time >= mStart + mDuration - 1e-5f) {
			transform.localPosition = mTo;
			enabled = false;
			return;
		}
		transform.localPosition = new Vector3(mInterp(t, mFrom.x, mTo.x - mFrom.x, mDuration),
			mInterp(t, mFrom.y, mTo.y - mFrom.y, mDuration), mInterp(t, mFrom.z, mTo.z - mFrom.z, mDuration));
	}
}
