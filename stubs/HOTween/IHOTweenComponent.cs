// Stand-in for HOTween's IHOTweenComponent (Holoville.HOTween); not HOTween's code.

namespace Holoville.HOTween
{
	// Anything a Sequence can hold: a Tweener or another Sequence.
	public interface IHOTweenComponent
	{
	}
}
