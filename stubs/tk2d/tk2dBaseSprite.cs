// Stand-in for 2D Toolkit's tk2dBaseSprite; not 2D Toolkit's code.
using UnityEngine;

// What every sprite has: the name of the sprite shown, a tint and a scale of its own (apart from
// the transform). It is drawn by a renderer on the same GameObject; one is added if missing.
public abstract class tk2dBaseSprite : MonoBehaviour
{
	string _spriteName = "";
	Color _color = Color.white;
	Vector3 _scale = Vector3.one;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	protected void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}
}
