// Stand-in of the Unity engine (UnityEngine): input, fed by the host through Player. No touch
// screen: the editor uses the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static bool multiTouchEnabled { get; set; }
		public static string inputString { get; internal set; } = "";

		// Keys held, went down and went up in this frame (the mouse button is Mouse0).
		internal static bool mouseHeld;
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains (key); }
		public static bool GetMouseButton (int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down.Contains (KeyCode.Mouse0); }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up.Contains (KeyCode.Mouse0); }
	}
}
