// Stand-in for the Unity engine's Handheld (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// No device spinner to stop on the desktop host.
	public static class Handheld
	{
		public static void StopActivityIndicator()
		{
		}
	}
}
