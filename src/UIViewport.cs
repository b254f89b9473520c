/*
 * Makes the attached camera draw into the screen rectangle spanned by two world-space markers, as
 * seen from a source camera that defaults to the main camera. Each LateUpdate turns both markers
 * into normalized screen coordinates and scales the orthographic size with the rect height,
 * writing only values that changed.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to the camera will make it become an UI Viewport.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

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

			// Screen y grows upward, so the bottom-right marker sets the lower edge. On a
			// 1000-pixel-high screen, tl.y 800 and br.y 200 give y 0.2 and height 0.6.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// With that 0.6 height and fullSize 1, the orthographic size becomes 0.6.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
