// Stand-in for HOTween's TweenParms (Holoville.HOTween); not HOTween's code.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// The settings of a tween, written as a chain. HOTween.To reads them when the tween is made,
	// so one TweenParms can serve several tweens.
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float overshoot = Easing.DefaultOvershoot;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool hasIntId;
		internal int intId;
		internal bool speedBased;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onComplete;

		// A property or field of the target, by name, and the value it goes to (or a path plug-in).
		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType ease)
		{
			easeType = ease;
			return this;
		}

		// The amount is how far Back curves overshoot; other curves ignore it.
		public TweenParms Ease(EaseType ease, float overshootOrAmplitude)
		{
			easeType = ease;
			overshoot = overshootOrAmplitude;
			return this;
		}

		// Number of loops; -1 loops until the tween is killed.
		public TweenParms Loops(int loopCount, LoopType type)
		{
			loops = loopCount;
			loopType = type;
			return this;
		}

		// A number HOTween.Complete(int) can find the tween by.
		public TweenParms IntId(int id)
		{
			hasIntId = true;
			intId = id;
			return this;
		}

		// The duration given to HOTween.To becomes a speed in units per second.
		public TweenParms SpeedBased()
		{
			speedBased = true;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback function)
		{
			onStart = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}
}
