// Stand-in for 2D Toolkit's tk2dBaseSprite; not 2D Toolkit's code.
using UnityEngine;

// What every sprite has: the name of the sprite shown, a tint and a scale of its own (apart from
// the transform). It is drawn by a renderer on the same GameObject; one is added if missing.
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName { get; set; } = "";

	public Color color { get; set; } = Color.white;

	public Vector3 scale { get; set; } = Vector3.one;

	protected void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}
}
