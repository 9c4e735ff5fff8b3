// Stand-in for HOTween's TweenDelegate (Holoville.HOTween.Core); not HOTween's code.

namespace Holoville.HOTween.Core
{
	// The callback types tweens and sequences call.
	public static class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate void TweenCallbackWParms(TweenEvent callbackData);
	}
}
