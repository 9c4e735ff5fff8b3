// Stand-in for HOTween's LoopType (Holoville.HOTween); not HOTween's code.

namespace Holoville.HOTween
{
	public enum LoopType
	{
		// Each loop starts again from the start value (the default).
		Restart,
		// Odd loops play backwards, so the value goes to the end and back.
		Yoyo
	}
}
