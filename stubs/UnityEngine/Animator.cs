// Stand-in for the Unity engine's Animator (UnityEngine); not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	// No clips: it remembers its bool parameters and the state last played.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// Not a Unity API: the state name last given to Play (null before).
		public string playedState { get; private set; }

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void Play(string stateName)
		{
			playedState = stateName;
		}
	}
}
