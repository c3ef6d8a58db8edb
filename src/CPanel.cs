using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the modal popups of a level. The scene creates it, shows it and releases it on
/// removePanel. show() places it at the screen centre (its position is its centre), in front of the
/// scene's veil and of the older panels; the constructor does not, because a subclass lays out its
/// parts on onChangePosite only once they are built.
/// </summary>
public class CPanel : CObject3D
{
	private const float PANEL_Z = -5f;
	private const float PANEL_DZ = 0.5f;

	// Live panels in creation order; the newest one takes the touches.
	private static LinkedList<CPanel> panels = new LinkedList<CPanel>();

	private CLevelScene scene;
	private bool showed;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CPanel(CLevelScene _scene)
	{
		scene = _scene;
		panels.AddLast(this);
	}

	public CLevelScene getScene()
	{
		return scene;
	}

	public virtual void show()
	{
		setPosite(Render.getHalfWidth(), Render.getHalfHeight(), PANEL_Z - PANEL_DZ * (panels.Count - 1));
		showed = true;
	}

	public bool isShowed()
	{
		return showed;
	}

	public virtual void process()
	{
	}

	public virtual void draw()
	{
	}

	public override void release()
	{
		base.release();
		panels.Remove(this);
	}

	/// <summary>
	/// Touches reach a shown panel only when no newer panel covers it and no message is open.
	/// </summary>
	public virtual bool isTouchEnabled()
	{
		return showed && panels.Last.Value == this && CMessage.isExists() == false;
	}
} // CPanel
