using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every scene: the manager, the fonts, and a half-black veil that dims the screen behind
/// modal messages and panels.
/// </summary>
public class CDarkScene : CObject
{
	private CScenesMgr mgr;
	private CPixel pixel;
	private CImage dark;

	public CDarkScene(CScenesMgr _mgr)
	{
		mgr = _mgr;
	}

	public override void release()
	{
		base.release();

		if (dark != null)
		{
			dark.release();
			pixel.release();
		}
	}

	/// <summary>
	/// Files the scene needs cached before start().
	/// </summary>
	public virtual void addFiles(LinkedList<string> files)
	{
	}

	/// <summary>
	/// Called once the files are cached; scenes build their sprites here.
	/// </summary>
	public virtual void start()
	{
		pixel = new CPixel(new Color(0f, 0f, 0f, 0.5f));
		dark = new CImage(pixel.getTexture());
		dark.setScale2(Render.getWidth(), Render.getHeight());
		if (getGuiCamera() != null)
			dark.setCamera(getGuiCamera());
	}

	public virtual void process()
	{
	}

	public virtual void draw()
	{
	}

	public void drawDark(float z)
	{
		dark.setPositeZ(z);
		dark.draw();
	}

	public CScenesMgr getMgr()
	{
		return mgr;
	}

	/// <summary>
	/// The camera of the scene's interface; null means the main camera.
	/// </summary>
	public virtual CCamera getGuiCamera()
	{
		return null;
	}

	public CFont getFont1()
	{
		return mgr.getFonts().getFont1();
	}

	public CFont getFont2()
	{
		return mgr.getFonts().getFont2();
	}

	public CFont getNumsFont2()
	{
		return mgr.getFonts().getNumsFont2();
	}
}
