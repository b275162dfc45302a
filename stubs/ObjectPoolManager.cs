// Small working replacement for the community ObjectPoolManager script, written from the game's calls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Copies of a prefab are handed out active and, when given back, deactivated, taken off their
// parent (a list empties) and kept for the next request of that prefab.
public static class ObjectPoolManager {
	static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	static Timer timer;

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation) {
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new Stack<GameObject>();
		while (pool.Count > 0) {
			GameObject go = pool.Pop();
			if (go == null) continue;
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActiveRecursively(true);
			return go;
		}
		GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
		if (!copy.active) copy.SetActiveRecursively(true);
		prefabOf[copy] = prefab;
		return copy;
	}

	public static void DestroyPooled(GameObject obj) {
		if (obj == null) return;
		obj.SetActiveRecursively(false);
		obj.transform.parent = null;
		GameObject prefab;
		if (prefabOf.TryGetValue(obj, out prefab) && !pools[prefab].Contains(obj)) pools[prefab].Push(obj);
	}

	// Gives obj back after delay seconds of game time.
	public static void DestroyPooled(GameObject obj, float delay) {
		if (timer == null) timer = new GameObject("ObjectPoolManager").AddComponent<Timer>();
		timer.StartCoroutine(Later(obj, delay));
	}

	static IEnumerator Later(GameObject obj, float delay) {
		yield return new WaitForSeconds(delay);
		DestroyPooled(obj);
	}

	class Timer : MonoBehaviour {
	}
}
