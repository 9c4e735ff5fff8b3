// Stand-in for 2D Toolkit's tk2dCamera; not 2D Toolkit's code.
using UnityEngine;

// Sits on the GameObject of an orthographic Camera.
public class tk2dCamera : MonoBehaviour
{
	// The rectangle of the world (x, y) that the Camera on this GameObject sees.
	public Rect ScreenExtents
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null)
				return new Rect(0f, 0f, 0f, 0f);
			float halfHeight = cam.orthographicSize;
			float halfWidth = halfHeight * cam.aspect;
			Vector3 centre = cam.transform.position;
			return new Rect(centre.x - halfWidth, centre.y - halfHeight, halfWidth * 2f, halfHeight * 2f);
		}
	}
}
