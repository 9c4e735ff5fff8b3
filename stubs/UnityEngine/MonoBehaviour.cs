// Stand-in for the Unity engine's MonoBehaviour (UnityEngine); not Unity's code.
using System.Collections;

namespace UnityEngine
{
	// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name and run by EngineLoop.
	public class MonoBehaviour : Behaviour
	{
		// Awake has run; Start has run; OnEnable has run and OnDisable not since.
		internal bool awoken;
		internal bool started;
		internal bool live;

		// Runs to the first yield at once; the rest is stepped by EngineLoop.Frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		// Only a coroutine started by name can be stopped by name.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineLoop.CallRoutineByName(this, methodName, value);
			if (routine == null)
			{
				return null;
			}
			return EngineLoop.StartRoutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
		}

		// Calls the parameterless method of that name after time seconds of game time.
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}
	}
}
