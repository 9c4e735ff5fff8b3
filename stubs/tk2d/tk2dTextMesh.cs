// Stand-in for 2D Toolkit's tk2dTextMesh; not 2D Toolkit's code.
using UnityEngine;

// A line of text with a tint and a scale, drawn by a renderer on the same GameObject (one is
// added if missing). The stand-in draws no mesh: text, color and scale hold what it shows.
public class tk2dTextMesh : MonoBehaviour
{
	string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color { get; set; } = Color.white;

	public Vector3 scale { get; set; } = Vector3.one;

	// Makes the changes show now; with no mesh to rebuild they already do.
	public void Commit()
	{
	}

	void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}
}
