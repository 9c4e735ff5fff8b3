// Stand-in for the Unity engine's Screen (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public static class Screen
	{
		// The setters are not a Unity API: the host and tests choose the screen size.
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}
}
