using UnityEngine;

/// <summary>
/// A CObject that owns a GameObject and receives Unity's events through the Com* components on
/// it: ComRelations (update, pause, quit) and ComGuiRelation (OnGUI) on its own GameObject, and
/// the ComRenderRelation of a camera for post-render. createGO must come first.
/// </summary>
public class CRelator : CObject
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private GameObject go;
	private ComRelations relations;
	private ComGuiRelation guiRelation;
	private ComRenderRelation renderRelation;
	private AudioSource audioSource;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public void createGO()
	{
		go = new GameObject(GetType().Name);
		relations = go.AddComponent<ComRelations>();
		relations.callObject = this;
	}

	public GameObject getGO()
	{
		return go;
	}

	/// <summary>
	/// Unregisters post-render and destroys the GameObject with its components; events stop here.
	/// </summary>
	public override void release()
	{
		base.release();

		if (renderRelation!=null) disablePostRender();

		if (go!=null) {

			relations.relUpdate = relations.relPause = relations.relQuit = relations.relPostRender = false;
			Object.Destroy(go);
			go = null;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public void enableUpdate()
	{
		relations.relUpdate = true;
	}

	public void enablePause()
	{
		relations.relPause = true;
	}

	public void enableQuit()
	{
		relations.relQuit = true;
	}

	// OnGUI has no flag: the component's presence switches it.
	public void enableGui()
	{
		guiRelation = go.AddComponent<ComGuiRelation>();
		guiRelation.callObject = this;
	}

	public void disableGui()
	{
		Object.Destroy(guiRelation);
		guiRelation = null;
	}

	public bool isGuiEnabled()
	{
		return guiRelation!=null;
	}

	// Post-render after the main camera has drawn.
	public void enablePostRender()
	{
		renderRelation = MainCamera.getRenderRelation();
		renderRelation.addRelator(this);
	}

	// Post-render after the given camera has drawn.
	public void enablePostRender(CCamera camera)
	{
		renderRelation = camera.getRenderRelation();
		renderRelation.addRelator(this);
	}

	public void disablePostRender()
	{
		renderRelation.removeRelator(this);
		renderRelation = null;
	}

	public bool isPostRenderEnabled()
	{
		return renderRelation!=null && renderRelation.relatorIsExists(this);
	}

	public void enableAudioSource()
	{
		audioSource = go.AddComponent<AudioSource>();
	}

	// Kept after release, so an owner can still stop its clip while releasing.
	public AudioSource getAudioSource()
	{
		return audioSource;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public virtual void onUpdate()
	{
	}

	public virtual void onGui()
	{
	}

	public virtual void onPostRender()
	{
	}

	public virtual void onPause(bool pause)
	{
	}

	public virtual void onQuit()
	{
	}
}
