// Stand-in for the Unity engine's GUI (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Nothing is drawn here: the host prints the screen itself.
	public static class GUI
	{
		public static void Label(Rect position, string text)
		{
		}
	}
}
