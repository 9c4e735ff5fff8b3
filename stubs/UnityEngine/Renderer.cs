// Stand-in for the Unity engine's Renderer, SpriteRenderer and MeshRenderer (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		Material own;

		// World box around the transform position: what it draws, a unit quad (1, 1, 0), scaled
		// by lossyScale and turned with the transform.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Quaternion r = t.rotation;
				Vector3 ax = r * new Vector3(s.x, 0f, 0f);
				Vector3 ay = r * new Vector3(0f, s.y, 0f);
				Vector3 size = new Vector3(
					Mathf.Abs(ax.x) + Mathf.Abs(ay.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z));
				return new Bounds(t.position, size);
			}
		}

		// This renderer's own material: the first read copies a shared one, as the engine does.
		public Material material
		{
			get
			{
				if ((object)own == null && (object)shared != null)
				{
					own = new Material(shared);
					own.name = shared.name + " (Instance)";
					shared = own;
				}
				return own;
			}
			set
			{
				shared = value;
				own = value;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}
}
