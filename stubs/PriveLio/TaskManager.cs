// Stand-in for the maker's framework task runner (TaskManager); not the maker's code.
using System;
using System.Collections;
using UnityEngine;

public static class TaskManager
{
	static TaskRunner runner;

	// The behaviour that runs the tasks; lives across scenes and is made again when destroyed.
	static TaskRunner Runner
	{
		get
		{
			if( runner == null )
			{
				GameObject go = new GameObject( "TaskManager" );
				UnityEngine.Object.DontDestroyOnLoad( go );
				runner = go.AddComponent<TaskRunner>();
			}
			return runner;
		}
	}

	// Runs action once, seconds of game time from now.
	public static void DoSecondsAfter( Action action, float seconds )
	{
		if( action == null )
			return;

		Runner.StartCoroutine( CoDoSecondsAfter( action, seconds ) );
	}

	public static Coroutine StartCoroutine( IEnumerator routine )
	{
		if( routine == null )
			return null;

		return Runner.StartCoroutine( routine );
	}

	static IEnumerator CoDoSecondsAfter( Action action, float seconds )
	{
		yield return new WaitForSeconds( seconds );
		action();
	}
}

// Host behaviour of TaskManager's coroutines.
internal class TaskRunner : MonoBehaviour
{
}
