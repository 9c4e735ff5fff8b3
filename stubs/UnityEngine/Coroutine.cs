// Stand-in for the Unity engine's Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame (UnityEngine); not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running routine; EngineLoop steps it. Yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		// Set when started by name, so StopCoroutine(name) can find it.
		internal readonly string methodName;

		internal bool done;
		internal bool running;
		// What it waits for: a frame number, a time, the end of a frame, or another coroutine.
		internal int resumeFrame;
		internal double wakeTime;
		internal bool waitEndOfFrame;
		internal Coroutine waitFor;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}
	}
}
