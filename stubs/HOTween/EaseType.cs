// Stand-in for HOTween's EaseType (Holoville.HOTween); not HOTween's code.

namespace Holoville.HOTween
{
	// The curves the game asks for (see Core/Easing for their shapes).
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutCubic,
		EaseInQuint,
		EaseOutQuint,
		EaseOutSine,
		EaseOutBack,
		EaseInOutBack
	}
}
