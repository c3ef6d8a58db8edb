// Stand-in of the Unity engine (UnityEngine): the camera. It draws nothing; a GameObject that has
// one gets OnPostRender each frame.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Nothing = 4 }

	public class Camera : Behaviour
	{
		// The first camera made that is still alive.
		public static Camera main { get { return Player.mainCamera (); } }

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color (0.19f, 0.3f, 0.47f, 0);
		public Rect pixelRect { get { return new Rect (0, 0, Screen.width, Screen.height); } }
	}
}
