// Stand-in of the Unity engine (UnityEngine): input, fed by the host through Player. No touch
// screen: the editor uses the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

	public enum KeyCode { Escape = 27, Mouse0 = 323 }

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
	}
}
