using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level scene: owns the level, its interface and the panels over it. A modal panel pauses the
/// level until it is removed.
/// </summary>
public class CLevelScene : CDarkScene
{
	/// <summary>
	/// Full path of a level file chosen in the editor (CSelectScene); null in the game.
	/// </summary>
	public static string editorFile;

	// Level whose tower choice was already offered, so a restart does not offer it again.
	private static int selTowersLevel = -1;

	private CCamera guiCamera;
	private CLevel level;
	private CLevelGui gui;
	private CMrBot editor;
	private LinkedList<CPanel> panels;
	private LinkedList<CPanel> modals;
	private LinkedList<CPanel> removes;

	public CLevelScene(CScenesMgr mgr) : base(mgr)
	{
		panels = new LinkedList<CPanel>();
		modals = new LinkedList<CPanel>();
		removes = new LinkedList<CPanel>();

		guiCamera = new CCamera();
		guiCamera.setDepth(1);
	}

	public override void addFiles(LinkedList<string> files)
	{
		if (editorFile == null)
			files.AddLast(getLevelFile());

		files.AddLast(CMenuScene.SCENES_BIN);
		files.AddLast(CMenuScene.SCENES_PNG);
		files.AddLast("@x/gui/interface@small.bin");
		files.AddLast("@x/gui/interface@small.png");
		files.AddLast("@x@/panels.bin");
		files.AddLast("@x@/panels.png");
		files.AddLast("@x/gui/gc.bin");
		files.AddLast("@x/gui/gc.png");
		files.AddLast("@x/gui/unlock.bin");
		files.AddLast("@x/gui/unlock.png");
		DB.addLevelFiles(files);
	}

	public override void start()
	{
		base.start();

		Stream stream;
		string name;

		if (editorFile != null)
		{
			stream = File.OpenRead(editorFile);
			name = Path.GetFileNameWithoutExtension(editorFile);
		}
		else
		{
			stream = new MemoryStream(Fwk.getResMgr().getResource(getLevelFile()).getBytes());
			name = "level" + (getMgr().getStore().getCurLevel() + 1);
		}

		level = new CLevel(this, name, stream);
		stream.Close();

		gui = new CLevelGui(this);

		if (editorFile != null)
		{
			// The bot's tools are drawn by Unity's GUI pass.
			editor = new CMrBot(level);
			editor.createGO();
			editor.enableGui();
		}
		else if (getMgr().getStore().getUnlockedTowers().Count > CStore.SLOTS_COUNT && getMgr().getStore().getCurLevel() != selTowersLevel)
		{
			// More towers than slots: the player picks them before the match.
			selTowersLevel = getMgr().getStore().getCurLevel();
			addPanel(typeof(CSelTowers));
		}
	}

	public override void release()
	{
		base.release();

		releaseRemoves();

		foreach (CPanel panel in panels)
			panel.release();

		if (gui != null)
			gui.release();

		if (editor != null)
			editor.release();

		if (level != null)
			level.release();

		guiCamera.release();
	}

	public override void process()
	{
		// The level stands still while a modal panel or the interface asks for a pause.
		bool pause = modals.Count > 0 || gui.isPauseNeed();
		if (level.isPaused() != pause)
			level.setPause(pause);

		level.process(true);
		gui.process();

		if (editor != null)
			editor.process();

		// A copy, since a panel may add another one while it works.
		CPanel[] list = new CPanel[panels.Count];
		panels.CopyTo(list, 0);

		foreach (CPanel panel in list)
			if (!removes.Contains(panel))
				panel.process();

		releaseRemoves();
	}

	public override void draw()
	{
		level.draw();
		gui.draw();

		if (modals.Count > 0)
			drawDark(-4f);

		foreach (CPanel panel in panels)
			panel.draw();
	}

	public bool isTouchEnabled()
	{
		return modals.Count == 0 && !CMessage.isExists();
	}

	public override CCamera getGuiCamera()
	{
		return guiCamera;
	}

	public CLevel getLevel()
	{
		return level;
	}

	public CLevelGui getGui()
	{
		return gui;
	}

	public CMrBot getEditor()
	{
		return editor;
	}

	public CPanel addPanel(Type panelType)
	{
		return addPanel(panelType, false);
	}

	/// <summary>
	/// A free panel (true) lies over the level without pausing it or dimming the screen.
	/// </summary>
	public CPanel addPanel(Type panelType, bool free)
	{
		CPanel panel = (CPanel)Activator.CreateInstance(panelType, new object[] { this });
		panels.AddLast(panel);

		if (!free)
			modals.AddLast(panel);

		panel.show();
		return panel;
	}

	/// <summary>
	/// The panel is released after the current step, since it is often removed from its own
	/// handlers.
	/// </summary>
	public void removePanel(CPanel panel)
	{
		if (!removes.Contains(panel))
			removes.AddLast(panel);
	}

	public void refreshLevel()
	{
		level.refresh();
		getMgr().switchScene(typeof(CLevelScene));
	}

	private void releaseRemoves()
	{
		while (removes.Count > 0)
		{
			panels.Remove(removes.First.Value);
			modals.Remove(removes.First.Value);
			removes.First.Value.release();
			removes.RemoveFirst();
		}
	}

	private string getLevelFile()
	{
		return "levels/level" + (getMgr().getStore().getCurLevel() + 1) + ".lvl";
	}
}
