/*
 * Each frame, projects the topLeft and bottomRight markers through sourceCamera into screen
 * pixels. It turns them into a normalized viewport rectangle for the attached camera and scales
 * its orthographic size by that rectangle's height. Start must run first so that mCam and
 * sourceCamera are set.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera will adjust its rectangle based on the specified top-left and bottom-right
/// screen-space positions.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera	sourceCamera;
	public Transform	topLeft;
	public Transform	bottomRight;
	public float	fullSize = 1f;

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

			// Viewport rects start at the bottom-left, so br.y is the bottom edge. For example, tl
			// (100,500) and br (300,200) on a 1000x1000 screen give x 0.1, y 0.2, width 0.2 and
			// height 0.3.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			float ortho = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != ortho) mCam.orthographicSize = ortho;
		}
	}
}
