// Stand-in for HOTween's PathType (Holoville.HOTween); not HOTween's code.

namespace Holoville.HOTween
{
	public enum PathType
	{
		// A smooth curve through every point of the path.
		Curved
	}
}
