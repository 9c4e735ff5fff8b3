// Stand-in for the Unity engine's Bounds (UnityEngine); not Unity's code.
using System;

namespace UnityEngine
{
	// An axis-aligned box.
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x
				&& point.y >= lo.y && point.y <= hi.y
				&& point.z >= lo.z && point.z <= hi.z;
		}

		// Slab test: distance along the ray to where it enters the box (0 if it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			double tNear = double.NegativeInfinity;
			double tFar = double.PositiveInfinity;
			if (!Slab(o.x, d.x, lo.x, hi.x, ref tNear, ref tFar)
				|| !Slab(o.y, d.y, lo.y, hi.y, ref tNear, ref tFar)
				|| !Slab(o.z, d.z, lo.z, hi.z, ref tNear, ref tFar))
				return false;
			if (tFar < 0.0)
				return false;
			distance = (float)Math.Max(tNear, 0.0);
			return true;
		}

		static bool Slab(float o, float d, float lo, float hi, ref double tNear, ref double tFar)
		{
			if (Math.Abs(d) < 1e-12f)
				return o >= lo && o <= hi;
			double t1 = (lo - o) / (double)d;
			double t2 = (hi - o) / (double)d;
			if (t1 > t2)
			{
				double t = t1;
				t1 = t2;
				t2 = t;
			}
			if (t1 > tNear)
				tNear = t1;
			if (t2 < tFar)
				tFar = t2;
			return tNear <= tFar;
		}

		public override string ToString()
		{
			return "Center: " + m_Center + ", Extents: " + m_Extents;
		}
	}
}
