// Stand-in for HOTween's Tweener (Holoville.HOTween); not HOTween's code.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	// Moves one or more properties of a target to their end values over a duration. The start
	// values are read when the tween first plays.
	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		readonly float duration;
		readonly bool speedBased;
		readonly EaseType easeType;
		readonly float overshoot;
		readonly TweenProperty[] properties;

		bool isReady;
		float speedDuration;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			speedBased = parms.speedBased;
			easeType = parms.easeType;
			overshoot = parms.overshoot;
			loops = parms.loops;
			loopType = parms.loopType;
			hasIntId = parms.hasIntId;
			intId = parms.intId;
			onStart = parms.onStart;
			onComplete = parms.onComplete;

			List<TweenProperty> found = new List<TweenProperty>();
			if (!IsDropped)
			{
				Type type = target.GetType();
				foreach (KeyValuePair<string, object> prop in parms.props)
				{
					TweenProperty p = new TweenProperty(prop.Key, prop.Value);
					if (p.Bind(type))
						found.Add(p);
					else
						Debug.LogWarning("tween: " + type.Name + " has no property " + prop.Key + " to tween");
				}
			}
			properties = found.ToArray();
		}

		internal override bool IsDropped
		{
			get
			{
				if (target == null)
					return true;
				UnityEngine.Object unityObject = target as UnityEngine.Object;
				return !ReferenceEquals(unityObject, null) && unityObject == null;
			}
		}

		// A speed-based tween takes the distance divided by the speed it was given.
		internal override float LoopDuration
		{
			get
			{
				if (!speedBased)
					return duration;
				Startup();
				return speedDuration;
			}
		}

		internal override void Startup()
		{
			if (isReady || IsDropped)
				return;
			isReady = true;

			float distance = 0f;
			foreach (TweenProperty p in properties)
			{
				p.Capture(target);
				distance = Math.Max(distance, p.Distance);
			}
			speedDuration = duration > 0f ? distance / duration : 0f;
		}

		internal override void Advance(float from, float to)
		{
			if (IsDropped)
				return;
			Startup();

			int loop;
			float local;
			LoopAt(to, out loop, out local);
			float d = LoopDuration;
			float part = d > 0f ? local / d : 1f;
			if (IsBackward(loop))
				part = 1f - part;

			float eased = Easing.Evaluate(easeType, part, overshoot);
			foreach (TweenProperty p in properties)
				p.Apply(target, eased);
		}
	}
}
