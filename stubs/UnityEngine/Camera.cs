// Stand-in for the Unity engine's Camera (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// An orthographic camera looking along its transform's forward (+z unrotated).
	// Screen (0,0) is the bottom-left pixel corner; the view spans Screen.width x Screen.height.
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;

		// Half the view's height in world units.
		public float orthographicSize { get; set; } = 5f;

		public float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		// The first enabled camera on an active GameObject tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		// Screen point (z ignored) to a ray from the camera's plane along its forward.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 origin = t.position + rot * ViewOffset(position.x, position.y, 0f);
			return new Ray(origin, rot * Vector3.forward);
		}

		// World point to screen pixels; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfH = orthographicSize;
			float halfW = orthographicSize * aspect;
			float sx = halfW != 0f ? (local.x / halfW + 1f) * 0.5f * pixelWidth : 0f;
			float sy = halfH != 0f ? (local.y / halfH + 1f) * 0.5f * pixelHeight : 0f;
			return new Vector3(sx, sy, local.z);
		}

		// Camera-space offset of a screen point.
		Vector3 ViewOffset(float sx, float sy, float depth)
		{
			float vx = pixelWidth > 0 ? sx / pixelWidth : 0.5f;
			float vy = pixelHeight > 0 ? sy / pixelHeight : 0.5f;
			return new Vector3((vx * 2f - 1f) * orthographicSize * aspect, (vy * 2f - 1f) * orthographicSize, depth);
		}
	}
}
