using UnityEngine;

/// <summary>
/// This script makes it possible to embed one camera's view into another one. It's useful if you have
/// indicators or some additional user interface that needs to stretch or move with the rest of the UI.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// By default the main camera will be used as the source.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Optional top-left clipping transform.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Optional bottom-right anchor. If set the camera's rectangle will be adjusted to match the anchor.
	/// </summary>

	public Transform bottomRight;

	public float fullSize = 1f;

	// Used to cache the component
	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points over screen size give viewport fractions; y grows upward, so the
			// bottom edge is br.y. E.g. tl (100,400), br (300,200) on 800x600: x 0.125, y 0.33, w
			// 0.25, h 0.33.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// fullSize is the orthographic size for a full-height rect.
			float fullRatio = fullSize * rect.height;
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != fullRatio) mCam.orthographicSize = fullRatio;
		}
	}
}
