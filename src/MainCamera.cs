using UnityEngine;

/// <summary>
/// The main orthographic camera. One world unit is getScale() screen pixels and the world origin
/// is the bottom-left corner of the screen. Relators get post-render from it through the
/// ComRenderRelation on its GameObject.
/// </summary>
public static class MainCamera
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static GameObject go;
	private static Camera camera;
	private static ComRenderRelation renderRelation;
	private static float scale;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// A scale of zero or less means one world unit a pixel.
	public static void init(float _scale)
	{
		scale = (_scale > 0.0f) ? _scale : 1.0f;

		go = new GameObject("MainCamera");
		camera = go.AddComponent<Camera>();
		setup(camera);
		renderRelation = go.AddComponent<ComRenderRelation>();
	}

	public static void release()
	{
		Object.Destroy(go);
		go = null;
		camera = null;
		renderRelation = null;
	}

	/// <summary>
	/// Makes a camera orthographic over the render area with the origin at the bottom-left.
	/// </summary>
	public static void setup(Camera cam)
	{
		cam.orthographic = true;
		cam.orthographicSize = Render.getSclHalfHeight();
		cam.transform.position = new Vector3(Render.getSclHalfWidth(), Render.getSclHalfHeight(), -1000.0f);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void setColor(Color color)
	{
		camera.backgroundColor = color;
	}

	public static Camera getCamera()
	{
		return camera;
	}

	public static float getScale()
	{
		return scale;
	}

	public static ComRenderRelation getRenderRelation()
	{
		return renderRelation;
	}

	public static Vector2 toScreenCoords(IGraphics graphics, Vector3 posite)
	{
		return Utils.toScreenCoords(camera, graphics, posite);
	}
}
