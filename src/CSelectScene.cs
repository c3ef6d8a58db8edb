using UnityEngine;

/// <summary>
/// Editor start: the level files are listed and the one chosen opens in the level scene with the
/// editor's tools.
/// </summary>
public class CSelectScene : CDarkScene
{
	private CGuiSelectFile select;

	public CSelectScene(CScenesMgr mgr) : base(mgr)
	{
	}

	public override void start()
	{
		base.start();

		select = new CGuiSelectFile(Platform.getResourcesPath() + "/levels", "lvl", false);
	}

	public override void release()
	{
		base.release();

		if (select != null)
			select.release();
	}

	public override void process()
	{
		if (select.getResult() == 1)
		{
			CLevelScene.editorFile = select.getFilePath();
			getMgr().switchScene(typeof(CLevelScene));
		}
		// A touch outside the window only closes it; the list opens again.
		else if (select.getResult() == 0)
		{
			select.release();
			select = new CGuiSelectFile(Platform.getResourcesPath() + "/levels", "lvl", false);
		}
	}
}
