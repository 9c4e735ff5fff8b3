// Stand-in for HOTween's easing curves (Holoville.HOTween.Core); not HOTween's code.
using System;

namespace Holoville.HOTween.Core
{
	// Not a HOTween API: maps the played part of a loop (0..1) to the part of the change shown.
	// Plain textbook curves; Back curves overshoot by the given amount.
	internal static class Easing
	{
		internal const float DefaultOvershoot = 1.70158f;

		internal static float Evaluate(EaseType ease, float t, float overshoot)
		{
			if (t <= 0f)
				return 0f;
			if (t >= 1f)
				return 1f;

			float u = 1f - t;
			switch (ease)
			{
				case EaseType.Linear:
					return t;
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return 1f - u * u;
				case EaseType.EaseInOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
				case EaseType.EaseOutCubic:
					return 1f - u * u * u;
				case EaseType.EaseInQuint:
					return t * t * t * t * t;
				case EaseType.EaseOutQuint:
					return 1f - u * u * u * u * u;
				case EaseType.EaseOutSine:
					return (float)Math.Sin(t * Math.PI * 0.5);
				case EaseType.EaseOutBack:
					// Passes the end value, then settles back on it.
					return 1f - u * u * ((overshoot + 1f) * u - overshoot);
				case EaseType.EaseInOutBack:
				{
					float s = overshoot * 1.525f;
					if (t < 0.5f)
					{
						float a = 2f * t;
						return 0.5f * a * a * ((s + 1f) * a - s);
					}
					float b = 2f * t - 2f;
					return 0.5f * (b * b * ((s + 1f) * b + s) + 2f);
				}
			}
			return t;
		}
	}
}
