// Stand-in for HOTween's update loop (Holoville.HOTween.Core); not HOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	// Not a HOTween API: the behaviour on the GameObject "HOTween" (kept across scenes) that moves
	// every playing tween by Time.deltaTime in its Update. Made on first use and made again once
	// destroyed; the tweens of a destroyed driver are dropped with it.
	internal sealed class TweenDriver : MonoBehaviour
	{
		static TweenDriver current;

		// Every tween and sequence made under this driver that is not inside a sequence.
		internal readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		internal static TweenDriver Get()
		{
			if (current == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				current = go.AddComponent<TweenDriver>();
			}
			return current;
		}

		// The live driver, or null.
		internal static TweenDriver Existing()
		{
			return current != null ? current : null;
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;
			// Tweens made during this pass (by callbacks) first move in the next frame.
			foreach (ABSTweenComponent c in tweens.ToArray())
			{
				if (c.isKilled || !c.isPlaying || c.parent != null)
					continue;
				try
				{
					c.Step(deltaTime);
				}
				catch (Exception e)
				{
					c.Kill();
					Debug.LogException(e);
				}
			}
			tweens.RemoveAll(c => c.isKilled || c.parent != null);
		}
	}
}
