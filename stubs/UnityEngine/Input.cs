// Stand-in for the Unity engine's Input (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Mouse button 0 only; the host and tests feed it through SetMouse.
	public static class Input
	{
		static Vector3 position;
		static bool pressed;
		// A release since the last frame, and the flag the current frame shows.
		static bool upPending;
		static bool upNow;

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
				if (!pressed)
				{
					upPending = true;
				}
			}
		}

		internal static void BeginFrame()
		{
			upNow = upPending;
			upPending = false;
		}

		internal static void EndFrame()
		{
			upNow = false;
		}

		internal static void Reset()
		{
			position = Vector3.zero;
			pressed = false;
			upPending = upNow = false;
		}
	}
}
