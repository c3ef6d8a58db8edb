using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Comic of the current episode, one page a tap. It goes on to the level, or to the menu when it
/// opens the game for a new player.
/// </summary>
public class CComicsScene : CDarkScene
{
	private CSprite comic;
	private int page;

	public CComicsScene(CScenesMgr mgr) : base(mgr)
	{
	}

	public override void addFiles(LinkedList<string> files)
	{
		files.AddLast(getComicName() + ".bin");
		files.AddLast(getComicName() + ".png");
	}

	public override void start()
	{
		base.start();

		// The pages are the frames of the sheet's first animation.
		comic = new CSprite(getComicName() + ".bin", getComicName() + ".png");
		comic.setAnim(0);
		showPage();

		getMgr().getGame().getCollector().onComicsStart();
	}

	public override void release()
	{
		base.release();

		if (comic != null)
			comic.release();
	}

	public override void process()
	{
		// The Back key skips the comic; a touch that answers a dialog turns no page.
		if (Input.GetKeyDown(KeyCode.Escape))
			page = comic.getAnimFramesCount(0);
		else if (Fwk.getTouch().isDown() && !CGuiDialog.isExists())
			page++;
		else
			return;

		if (page < comic.getAnimFramesCount(0))
			showPage();
		else if (getMgr().getLastSceneType() == null)
			getMgr().switchScene(typeof(CMenuScene));
		else
			getMgr().switchScene(typeof(CLevelScene));
	}

	public override void draw()
	{
		comic.draw();
	}

	private void showPage()
	{
		comic.setAnimFrame(page);
		comic.setPosite(Render.getHalfWidth() - comic.getCenterX(), Render.getHalfHeight() - comic.getCenterY(), 0f);
	}

	private string getComicName()
	{
		return "@x@/comics" + (getMgr().getStore().getCurEpisode() + 1);
	}
}
