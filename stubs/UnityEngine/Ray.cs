// Stand-in for the Unity engine's Ray and RaycastHit (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		// The direction is stored at unit length.
		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	// What Physics.Raycast hit.
	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point;
		float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
	}
}
