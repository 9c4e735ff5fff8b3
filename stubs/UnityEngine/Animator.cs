// Stand-in for the Unity engine's Animator (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// No clips: setting a parameter or playing a state shows nothing.
	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value)
		{
		}

		public void Play(string stateName)
		{
		}
	}
}
