// Stand-in for the Unity engine's Input (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Mouse button 0 only; the host and tests feed it through SetMouse.
	public static class Input
	{
		static Vector3 position;
		static bool pressed;
		// Changes since the last frame, and the flags the current frame shows.
		static bool downPending, upPending;
		static bool downNow, upNow;

		public static Vector3 mousePosition
		{
			get { return position; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pressed;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && upNow;
		}

		// Not a Unity API: moves the mouse (screen pixels, (0,0) bottom-left) and sets button 0.
		// A release shows in GetMouseButtonUp during the next Frame only.
		public static void SetMouse(Vector3 screenPosition, bool pressed)
		{
			position = screenPosition;
			if (pressed != Input.pressed)
			{
				Input.pressed = pressed;
				if (pressed)
				{
					downPending = true;
				}
				else
				{
					upPending = true;
				}
			}
		}

		internal static void BeginFrame()
		{
			downNow = downPending;
			upNow = upPending;
			downPending = false;
			upPending = false;
		}

		internal static void EndFrame()
		{
			downNow = false;
			upNow = false;
		}

		internal static void Reset()
		{
			position = Vector3.zero;
			pressed = false;
			downPending = upPending = downNow = upNow = false;
		}
	}
}
