// Stand-in for 2D Toolkit's tk2dSlicedSprite; not 2D Toolkit's code.
using UnityEngine;

// A sprite stretched to a size (in pixels) without stretching its borders.
public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 _dimensions;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
