using UnityEngine;

/// <summary>
/// An extra camera on its own GameObject, set up like the main one. Relators get post-render from
/// it through enablePostRender(camera).
/// </summary>
public class CCamera : CRelator
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private Camera camera;
	private ComRenderRelation renderRelation;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CCamera()
	{
		createGO();
		camera = getGO().AddComponent<Camera>();
		MainCamera.setup(camera);
		renderRelation = getGO().AddComponent<ComRenderRelation>();
	}

	public void setDepth(float depth)
	{
		camera.depth = depth;
	}

	public void setClearFlags(CameraClearFlags flags)
	{
		camera.clearFlags = flags;
	}

	public Camera getCamera()
	{
		return camera;
	}

	public ComRenderRelation getRenderRelation()
	{
		return renderRelation;
	}
}
