// Stand-in for HOTween's PlugVector3Path (Holoville.HOTween.Plugins); not HOTween's code.
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	// An end value for a Vector3 property: the value travels along a path through the points
	// instead of in a straight line. Curved paths pass smoothly through every point; the speed
	// along the path is even (by the length of each stretch).
	public class PlugVector3Path
	{
		readonly Vector3[] givenPoints;
		readonly bool isRelative;
		readonly PathType pathType;

		public PlugVector3Path(Vector3[] path, bool isRelative, PathType pathType)
		{
			givenPoints = path != null ? (Vector3[])path.Clone() : new Vector3[0];
			this.isRelative = isRelative;
			this.pathType = pathType;
		}

		// The points a tween starting at 'start' follows. A relative path is moved so that its
		// first point sits on the start value; any other path starts from the start value and
		// then goes through its points.
		internal Vector3[] PointsFrom(Vector3 start)
		{
			if (givenPoints.Length == 0)
				return new Vector3[] { start };

			if (isRelative)
			{
				Vector3 shift = start - givenPoints[0];
				Vector3[] moved = new Vector3[givenPoints.Length];
				for (int i = 0; i < moved.Length; i++)
					moved[i] = givenPoints[i] + shift;
				return moved;
			}

			if (SamePoint(givenPoints[0], start))
				return (Vector3[])givenPoints.Clone();

			Vector3[] withStart = new Vector3[givenPoints.Length + 1];
			withStart[0] = start;
			Array.Copy(givenPoints, 0, withStart, 1, givenPoints.Length);
			return withStart;
		}

		// Total length of the straight stretches between the points.
		internal static float Length(Vector3[] points)
		{
			float length = 0f;
			for (int i = 1; i < points.Length; i++)
				length += (points[i] - points[i - 1]).magnitude;
			return length;
		}

		// The place on the path at part t (0..1) of its length.
		internal Vector3 Evaluate(Vector3[] points, float t)
		{
			int last = points.Length - 1;
			if (last <= 0)
				return points[0];
			if (t <= 0f)
				return points[0];
			if (t >= 1f)
				return points[last];

			float total = Length(points);
			if (total <= 0f)
				return points[last];

			// Finds the stretch that holds the wanted distance.
			float wanted = t * total;
			int i = 0;
			float stretch = 0f;
			for (; i < last; i++)
			{
				stretch = (points[i + 1] - points[i]).magnitude;
				if (wanted <= stretch || i == last - 1)
					break;
				wanted -= stretch;
			}
			float u = stretch > 0f ? Mathf.Min(1f, wanted / stretch) : 1f;

			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			if (pathType != PathType.Curved)
				return p1 + (p2 - p1) * u;

			// Catmull-Rom through p1 and p2, steered by the points either side.
			Vector3 p0 = i > 0 ? points[i - 1] : p1;
			Vector3 p3 = i + 2 <= last ? points[i + 2] : p2;
			float u2 = u * u;
			float u3 = u2 * u;
			return (p1 * 2f
				+ (p2 - p0) * u
				+ (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2
				+ (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
		}

		static bool SamePoint(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude < 1e-5f;
		}
	}
}
