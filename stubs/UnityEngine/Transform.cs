// Stand-in for the Unity engine's Transform (UnityEngine); not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		// Only a GameObject makes its Transform.
		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		// World scale as the product of the local scales up the chain (rotation skew ignored).
		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		// Local point to world: scale, rotate, move, then the same for each parent.
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		// worldPositionStays keeps the world position, rotation and scale; otherwise the local values stay.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (destroyed)
			{
				return;
			}
			Transform newParent = Alive(parent) ? parent : null;
			if (ReferenceEquals(newParent, parentTransform))
			{
				return;
			}
			for (Transform t = newParent; t != null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: " + name + " cannot become a child of itself or of its child.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = go.activeInHierarchy;

			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}

			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				localScl = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			if (wasActive != go.activeInHierarchy)
			{
				EngineLoop.RefreshTree(this);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// A name, or a path of names ("a/b") among the children; inactive children count.
		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			return FindPath(this, n.Split('/'), 0);
		}

		static Transform FindPath(Transform from, string[] parts, int i)
		{
			if (i == parts.Length)
			{
				return from;
			}
			foreach (Transform child in from.children)
			{
				if (child.name == parts[i])
				{
					Transform found = FindPath(child, parts, i + 1);
					if (!ReferenceEquals(found, null))
					{
						return found;
					}
				}
			}
			return null;
		}

		// A snapshot, so callers may re-parent children while they loop.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}
	}
}
