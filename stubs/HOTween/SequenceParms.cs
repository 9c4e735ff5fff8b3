// Stand-in for HOTween's SequenceParms (Holoville.HOTween); not HOTween's code.
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// The settings of a Sequence, written as a chain.
	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;

		// Number of loops; -1 loops until the sequence is killed.
		public SequenceParms Loops(int loopCount)
		{
			loops = loopCount;
			return this;
		}

		public SequenceParms Loops(int loopCount, LoopType type)
		{
			loops = loopCount;
			loopType = type;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}
}
