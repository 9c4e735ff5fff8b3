// Stand-in for the Unity engine's SendMessageOptions (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0
	}
}
