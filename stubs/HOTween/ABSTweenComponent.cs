// Stand-in for HOTween's ABSTweenComponent (Holoville.HOTween); not HOTween's code.
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	// What Tweener and Sequence share: loops, callbacks, and the clock that the driver (or the
	// Sequence holding it) moves on.
	public abstract class ABSTweenComponent
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool hasIntId;
		internal int intId;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onComplete;

		// The driver this was made under; once it is destroyed the tween is dropped.
		internal TweenDriver driver;
		// The Sequence that drives this one, or null for a tween driven on its own.
		internal Sequence parent;
		internal bool isPlaying;
		internal bool isKilled;
		internal bool isStarted;
		// Time played so far, all loops together.
		internal float elapsed;

		public void Play()
		{
			if (isKilled || parent != null || driver == null)
				return;
			isPlaying = true;
		}

		// Stops for good, without calling OnComplete.
		public void Kill()
		{
			if (isKilled)
				return;
			isKilled = true;
			isPlaying = false;
			if (parent != null)
			{
				parent.Remove(this);
				parent = null;
			}
		}

		// Length of one loop.
		internal abstract float LoopDuration { get; }

		// True when the target has gone (a destroyed Unity object): the tween is dropped.
		internal abstract bool IsDropped { get; }

		// Shows the state at time 'to' and calls the inner callbacks met after time 'from'
		// (a negative 'from' means nothing has been met yet).
		internal abstract void Advance(float from, float to);

		// Work done once, just before the first frame is shown.
		internal virtual void Startup()
		{
		}

		// Length of all loops; infinite for loops of -1.
		internal float FullDuration
		{
			get
			{
				float d = LoopDuration;
				if (loops < 0)
					return d > 0f ? float.PositiveInfinity : 0f;
				return d * Math.Max(1, loops);
			}
		}

		// Which loop a time falls in, and how far into that loop it is.
		internal void LoopAt(float time, out int loop, out float local)
		{
			float d = LoopDuration;
			int count = loops < 0 ? 0 : Math.Max(1, loops);
			if (d <= 0f)
			{
				loop = Math.Max(0, count - 1);
				local = 0f;
				return;
			}
			if (count > 0 && time >= d * count)
			{
				loop = count - 1;
				local = d;
				return;
			}
			if (time <= 0f)
			{
				loop = 0;
				local = 0f;
				return;
			}
			loop = (int)Math.Floor(time / d);
			local = time - loop * d;
		}

		// Yoyo loops play every second loop backwards.
		internal bool IsBackward(int loop)
		{
			return loopType == LoopType.Yoyo && (loop & 1) == 1;
		}

		// Starts the tween on its first move (from -1: everything before its start is crossed);
		// false when its OnStart killed it.
		bool StartOnce(ref float from)
		{
			if (isStarted)
				return true;
			isStarted = true;
			Startup();
			Call(onStart);
			if (isKilled)
				return false;
			from = -1f;
			return true;
		}

		// One frame for a tween driven on its own (called by the driver only).
		internal void Step(float deltaTime)
		{
			if (IsDropped)
			{
				Kill();
				return;
			}

			float from = elapsed;
			if (!StartOnce(ref from))
				return;

			float full = FullDuration;
			elapsed = Math.Min(elapsed + deltaTime, full);
			Advance(from, elapsed);
			if (isKilled)
				return;

			if (elapsed >= full)
			{
				isKilled = true;
				isPlaying = false;
				Call(onComplete);
			}
			else if (float.IsPositiveInfinity(full))
			{
				// Endless loops: drop whole pairs of loops so the clock keeps its precision.
				float pair = LoopDuration * 2f;
				if (elapsed > pair * 1000f)
					elapsed -= pair * (float)Math.Floor(elapsed / pair);
			}
		}

		// Jumps to the end, shows the end values and calls OnComplete. False for endless loops.
		internal bool CompleteNow()
		{
			if (isKilled || IsDropped)
				return false;
			float full = FullDuration;
			if (float.IsPositiveInfinity(full))
				return false;

			float from = elapsed;
			if (!StartOnce(ref from))
				return true;

			elapsed = full;
			Advance(from, full);
			if (isKilled)
				return true;

			Kill();
			Call(onComplete);
			return true;
		}

		// Calls a callback; an exception in it is logged, as the engine does, and the tweens go on.
		internal static void Call(TweenDelegate.TweenCallback callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
