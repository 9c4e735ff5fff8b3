// Stand-in for HOTween's Sequence (Holoville.HOTween); not HOTween's code.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// A timeline of tweens and callbacks. The tweens put in it are driven by it, not on their own.
	// It waits for Play().
	public class Sequence : ABSTweenComponent
	{
		// One thing on the timeline: a tween, or a callback (with or without parameters).
		sealed class Entry
		{
			internal float time;
			internal ABSTweenComponent tween;
			internal TweenDelegate.TweenCallback callback;
			internal TweenDelegate.TweenCallbackWParms callbackWParms;
			internal object[] parms;
		}

		// Something met during a frame, called once every tween has been shown.
		struct Happening
		{
			internal float time;
			internal int order;
			internal Entry entry;
			internal bool isTweenStart;
		}

		readonly List<Entry> entries = new List<Entry>();
		float duration;

		public Sequence() : this(null)
		{
		}

		public Sequence(SequenceParms parms)
		{
			if (parms != null)
			{
				loops = parms.loops;
				loopType = parms.loopType;
				onComplete = parms.onComplete;
			}
			HOTween.Register(this);
		}

		// Places a tween so that it starts at 'time' (seconds from the sequence start).
		public Sequence Insert(float time, ABSTweenComponent tween)
		{
			if (tween == null || tween == this || tween.isKilled)
				return this;
			if (tween.parent != null)
				tween.parent.Remove(tween);
			tween.parent = this;
			tween.isPlaying = false;

			Add(new Entry { time = time, tween = tween });
			duration = Math.Max(duration, time + tween.FullDuration);
			return this;
		}

		// Places a tween after everything already in the sequence.
		public Sequence Append(ABSTweenComponent tween)
		{
			return Insert(duration, tween);
		}

		// Adds an empty wait at the end.
		public Sequence AppendInterval(float interval)
		{
			duration += Math.Max(0f, interval);
			return this;
		}

		// Calls the callback, with the given values in TweenEvent.parms, when the sequence reaches
		// its current end.
		public Sequence AppendCallback(TweenDelegate.TweenCallbackWParms callback, params object[] callbackParms)
		{
			Add(new Entry { time = duration, callbackWParms = callback, parms = callbackParms });
			return this;
		}

		// Calls the callback when the sequence reaches 'time'.
		public Sequence InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			Add(new Entry { time = time, callback = callback });
			duration = Math.Max(duration, time);
			return this;
		}

		// Keeps the entries in time order; equal times keep the order they were added in.
		void Add(Entry entry)
		{
			int i = entries.Count;
			while (i > 0 && entries[i - 1].time > entry.time)
				i--;
			entries.Insert(i, entry);
		}

		// Takes a tween out (killed or completed on its own); the timeline keeps its length.
		internal void Remove(ABSTweenComponent tween)
		{
			entries.RemoveAll(e => e.tween == tween);
		}

		// The tweens held, for HOTween.Kill and HOTween.Complete.
		internal List<ABSTweenComponent> Members()
		{
			List<ABSTweenComponent> list = new List<ABSTweenComponent>();
			foreach (Entry e in entries)
			{
				if (e.tween != null)
					list.Add(e.tween);
			}
			return list;
		}

		internal override float LoopDuration
		{
			get { return duration; }
		}

		internal override bool IsDropped
		{
			get { return false; }
		}

		internal override void Advance(float from, float to)
		{
			if (to < from)
			{
				// Only a sequence nested in a yoyo sequence plays backwards: show that moment.
				int backLoop;
				float backLocal;
				LoopAt(to, out backLoop, out backLocal);
				ShowBackward(duration + 1f, IsBackward(backLoop) ? duration - backLocal : backLocal);
				return;
			}

			if (duration <= 0f)
			{
				if (from < 0f)
					PlayForward(-1f, 0f);
				return;
			}

			int firstLoop;
			float firstLocal;
			if (from < 0f)
			{
				firstLoop = 0;
				firstLocal = -1f;
			}
			else
			{
				LoopAt(from, out firstLoop, out firstLocal);
			}
			int lastLoop;
			float lastLocal;
			LoopAt(to, out lastLoop, out lastLocal);

			for (int loop = firstLoop; loop <= lastLoop && !isKilled; loop++)
			{
				float a = loop == firstLoop ? firstLocal : -1f;
				float b = loop == lastLoop ? lastLocal : duration;
				if (IsBackward(loop))
					ShowBackward(a < 0f ? duration + 1f : duration - a, duration - b);
				else
					PlayForward(a, b);
			}
		}

		// Plays the timeline forward from time a (exclusive; negative: from the very start) to b:
		// shows every tween running in that span, then calls what was met, in time order.
		void PlayForward(float a, float b)
		{
			Entry[] now = entries.ToArray();
			List<Happening> met = new List<Happening>();

			for (int i = 0; i < now.Length; i++)
			{
				Entry e = now[i];
				if (e.tween == null)
				{
					if (e.time > a && e.time <= b)
						met.Add(new Happening { time = e.time, order = i, entry = e });
					continue;
				}

				ABSTweenComponent tween = e.tween;
				if (tween.parent != this || tween.isKilled)
					continue;
				if (tween.IsDropped)
				{
					tween.Kill();
					continue;
				}

				float full = tween.FullDuration;
				float end = e.time + full;
				if (e.time > b || end <= a)
					continue;

				float localFrom = a < e.time ? -1f : a - e.time;
				float localTo = Math.Min(b - e.time, full);
				if (!tween.isStarted)
				{
					tween.isStarted = true;
					tween.Startup();
				}
				tween.elapsed = localTo;
				tween.Advance(localFrom, localTo);

				if (e.time > a)
					met.Add(new Happening { time = e.time, order = i, entry = e, isTweenStart = true });
				if (end > a && end <= b)
					met.Add(new Happening { time = end, order = i, entry = e });
			}

			met.Sort((x, y) => x.time != y.time ? x.time.CompareTo(y.time) : x.order.CompareTo(y.order));
			foreach (Happening h in met)
			{
				if (isKilled)
					return;
				Entry e = h.entry;
				if (e.tween != null)
				{
					// A tween taken out meanwhile calls nothing more.
					if (e.tween.parent != this || e.tween.isKilled)
						continue;
					Call(h.isTweenStart ? e.tween.onStart : e.tween.onComplete);
				}
				else if (e.callback != null)
				{
					Call(e.callback);
				}
				else if (e.callbackWParms != null)
				{
					CallWithParms(e.callbackWParms, e.parms);
				}
			}
		}

		// Plays the timeline backward from time 'from' down to 'to' (yoyo loops): shows the tweens
		// only; callbacks are called going forward.
		void ShowBackward(float from, float to)
		{
			Entry[] now = entries.ToArray();
			for (int i = now.Length - 1; i >= 0; i--)
			{
				ABSTweenComponent tween = now[i].tween;
				if (tween == null || tween.parent != this || tween.isKilled)
					continue;
				if (tween.IsDropped)
				{
					tween.Kill();
					continue;
				}

				float start = now[i].time;
				float full = tween.FullDuration;
				if (start >= from || start + full < to)
					continue;

				if (!tween.isStarted)
				{
					tween.isStarted = true;
					tween.Startup();
				}
				float localTo = Math.Max(0f, Math.Min(to - start, full));
				float localFrom = Math.Max(localTo, Math.Min(from - start, full));
				tween.elapsed = localTo;
				tween.Advance(localFrom, localTo);
			}
		}

		static void CallWithParms(TweenDelegate.TweenCallbackWParms callback, object[] parms)
		{
			try
			{
				callback(new TweenEvent(parms));
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
			}
		}
	}
}
