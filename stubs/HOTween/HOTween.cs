// Stand-in for HOTween's HOTween class (Holoville.HOTween); not HOTween's code.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// Makes tweens and finds them again to kill or complete them. Tweens move in the Update of a
	// driver object (see Core/TweenDriver), never inside these calls.
	public static class HOTween
	{
		// Makes a tween that starts playing at once; it moves from the next driver Update.
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms ?? new TweenParms());
			Register(tweener);
			tweener.isPlaying = true;
			return tweener;
		}

		// The same for a single property.
		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		// Kills the given Tweener or Sequence, or every tween of the given target (in sequences
		// too, which go on without them). Returns how many were killed.
		public static int Kill(object target)
		{
			List<ABSTweenComponent> found = Find(target);
			foreach (ABSTweenComponent c in found)
				c.Kill();
			return found.Count;
		}

		// Sends the given Tweener or Sequence, or every tween of the given target, to its end at
		// once and calls its OnComplete now. A tween completed inside a sequence leaves it; endless
		// loops are left alone. Returns how many were completed.
		public static int Complete(object target)
		{
			return CompleteAll(Find(target));
		}

		// The same for the tweens made with TweenParms.IntId(intId).
		public static int Complete(int intId)
		{
			return CompleteAll(FindWhere(c => c.hasIntId && c.intId == intId));
		}

		// Puts a new tween or sequence under the driver (made if needed).
		internal static void Register(ABSTweenComponent component)
		{
			TweenDriver driver = TweenDriver.Get();
			component.driver = driver;
			driver.tweens.Add(component);
		}

		static int CompleteAll(List<ABSTweenComponent> found)
		{
			int count = 0;
			foreach (ABSTweenComponent c in found)
			{
				if (c.CompleteNow())
					count++;
			}
			return count;
		}

		static List<ABSTweenComponent> Find(object target)
		{
			if (target == null)
				return new List<ABSTweenComponent>();
			ABSTweenComponent component = target as ABSTweenComponent;
			if (component != null)
			{
				List<ABSTweenComponent> one = new List<ABSTweenComponent>();
				if (!component.isKilled)
					one.Add(component);
				return one;
			}
			return FindWhere(c =>
			{
				Tweener tweener = c as Tweener;
				return tweener != null && ReferenceEquals(tweener.target, target);
			});
		}

		// Every live tween that matches, whether on its own or inside a sequence.
		static List<ABSTweenComponent> FindWhere(Predicate<ABSTweenComponent> match)
		{
			List<ABSTweenComponent> found = new List<ABSTweenComponent>();
			TweenDriver driver = TweenDriver.Existing();
			if (driver == null)
				return found;
			foreach (ABSTweenComponent c in driver.tweens.ToArray())
			{
				if (c.parent == null)
					Collect(c, match, found);
			}
			return found;
		}

		static void Collect(ABSTweenComponent c, Predicate<ABSTweenComponent> match, List<ABSTweenComponent> found)
		{
			if (c.isKilled)
				return;
			if (match(c))
				found.Add(c);
			Sequence sequence = c as Sequence;
			if (sequence != null)
			{
				foreach (ABSTweenComponent member in sequence.Members())
					Collect(member, match, found);
			}
		}
	}
}
