// Small working replacement for EZ GUI's EZScreenPlacement, written from the game's calls.
using UnityEngine;

// Places its object at a pixel offset from the screen's top-left corner (y grows upward,
// so offsets below the top are negative), z units in front of the camera that draws it: the
// one in its own hierarchy, else the main camera.
public class EZScreenPlacement : MonoBehaviour {
	public void PositionOnScreen(Vector3 pos) {
		Camera cam = transform.root.GetComponentInChildren<Camera>();
		if (cam == null) cam = Camera.main;
		if (cam == null) return;
		transform.position = cam.ScreenToWorldPoint(new Vector3(pos.x, cam.pixelHeight + pos.y, pos.z));
	}
}
