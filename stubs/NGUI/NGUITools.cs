// Small working replacement for NGUI 2.x's NGUITools, written from the game's calls.
using UnityEngine;

public static class NGUITools {
	// The first T on go or on one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go) {
		return go != null && go.active;
	}

	public static void SetActive(GameObject go, bool state) {
		if (go != null) go.SetActiveRecursively(state);
	}

	// min and max both included.
	public static int RandomRange(int min, int max) {
		return min >= max ? min : Random.Range(min, max + 1);
	}
}
