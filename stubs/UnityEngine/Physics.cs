// Stand-in for the Unity engine's Physics (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public static class Physics
	{
		// The nearest enabled collider on an active GameObject along the ray, within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			Collider best = null;
			float bestDistance = 0f;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
					continue;
				float d;
				if (!c.HitByRay(ray, out d) || d > maxDistance)
					continue;
				if ((object)best == null || d < bestDistance)
				{
					best = c;
					bestDistance = d;
				}
			}
			if ((object)best == null)
				return false;
			hitInfo = new RaycastHit(best, ray.GetPoint(bestDistance), bestDistance);
			return true;
		}
	}
}
