// Stand-in for the Unity engine's Collider and BoxCollider (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Physics.Raycast tests enabled colliders on active GameObjects.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// Not a Unity API: distance along the ray to where it enters this collider.
		internal virtual bool HitByRay(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	// The box size in the GameObject's local space, centred on it, scaled by lossyScale and
	// turned with the transform around its world position.
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		// A ray starting inside the box does not hit it, as in the engine.
		internal override bool HitByRay(Ray ray, out float distance)
		{
			distance = 0f;
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Quaternion toLocal = Quaternion.Inverse(t.rotation);
			Vector3 boxSize = Vector3.Scale(size, scale);
			boxSize = new Vector3(Mathf.Abs(boxSize.x), Mathf.Abs(boxSize.y), Mathf.Abs(boxSize.z));
			Bounds box = new Bounds(Vector3.zero, boxSize);
			// The ray in the box's frame (turned, not scaled, so distances stay the same).
			Ray local = new Ray(toLocal * (ray.origin - t.position), toLocal * ray.direction);
			if (box.Contains(local.origin))
				return false;
			return box.IntersectRay(local, out distance);
		}
	}
}
