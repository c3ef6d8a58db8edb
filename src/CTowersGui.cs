using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Towers bar: one button a tower slot of the store with its gold price. A slot chosen, a tap on a
/// free hex builds that tower there; a tap on a tower opens the upgrader on it.
/// </summary>
public class CTowersGui : CObject, IActionsReceiver, ITouchHierarchi
{
	private const float Z = 0f;

	private CLevelGui gui;
	private CUpgrader upgrader;
	private CSprite select;
	private CTapButton[] buttons;
	private CTicket[] tickets;
	private SMakeObjectData[] datas;
	private int selected;

	public CTowersGui(CLevelGui _gui)
	{
		gui = _gui;
		upgrader = new CUpgrader(this);

		select = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
		select.setCamera(gui.getScene().getGuiCamera());
		select.setFrame(24);

		create();
	}

	public override void release()
	{
		base.release();

		upgrader.release();
		select.release();
		free();
	}

	public CLevelGui getGui()
	{
		return gui;
	}

	public CUpgrader getUpgrader()
	{
		return upgrader;
	}

	/// <summary>
	/// The bar is built again from the store's slots (after the towers choice).
	/// </summary>
	public void recreate()
	{
		free();
		create();
	}

	public void process()
	{
		// A tower that costs more than the gold there is stays grey.
		for (int i = 0; i < buttons.Length; i++)
		{
			bool can = gui.getLevel().isHaveGold(((CTowerData)DB.getData(datas[i].dataName)).gold);

			if (buttons[i].isActiveEnabled() != can)
			{
				if (can)
					buttons[i].enableActive();
				else
					buttons[i].disableActive();
			}
		}

		upgrader.process();
	}

	public void draw()
	{
		if (selected >= 0)
			select.draw();

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].draw();
			tickets[i].draw();
		}

		upgrader.draw();
	}

	public bool isTouchEnabled()
	{
		return gui.isPlayTouchEnabled();
	}

	public void onAction(int actId)
	{
		upgrader.resetTarget();

		// A second tap on the chosen tower drops the choice.
		if (actId < 0 || actId == selected)
			selected = -1;
		else
		{
			selected = actId;
			select.setPosite(buttons[actId].getPositeX() + buttons[actId].getCenterX() - select.getCenterX(),
				buttons[actId].getPositeY() + buttons[actId].getCenterY() - select.getCenterY(), Z + 0.1f);
		}
	}

	/// <summary>
	/// A touch on the field, in screen pixels.
	/// </summary>
	public void onFieldTouch(Vector2 posite)
	{
		CLevel level = gui.getLevel();
		SHex hex;

		upgrader.resetTarget();

		if (!level.screenToHex(posite, out hex))
		{
			selected = -1;
			return;
		}

		foreach (IGridParty party in level.getGrid().getPartys(hex))
		{
			if (party is CTower && !party.isReleased())
			{
				selected = -1;
				upgrader.setTarget((CTower)party);
				return;
			}
		}

		if (selected >= 0)
		{
			CTower tower = (CTower)Activator.CreateInstance(datas[selected].type, new object[] { level, datas[selected].dataName });

			if (!level.buyTower(tower, hex))
			{
				tower.release();
				Fwk.getSndMgr().playSound(DB.CLICK_FAIL_SND);
			}

			selected = -1;
		}
	}

	private void create()
	{
		// The store fills free slots with the unlocked towers first.
		gui.getScene().getMgr().getStore().autoTowers();
		LinkedList<SMakeObjectData> slots = gui.getScene().getMgr().getStore().getTowersSlots();

		datas = new SMakeObjectData[slots.Count];
		slots.CopyTo(datas, 0);
		buttons = new CTapButton[datas.Length];
		tickets = new CTicket[datas.Length];
		selected = -1;

		// Slots along the bottom, 110 pixels apart around the centre.
		for (int i = 0; i < datas.Length; i++)
		{
			CTowerData data = (CTowerData)DB.getData(datas[i].dataName);

			buttons[i] = new CTapButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, DB.CLICK_FAIL_SND, this, i, -1, data.iconFrame, data.iconFrame + 1);
			buttons[i].setCamera(gui.getScene().getGuiCamera());
			buttons[i].setPosite(Render.getHalfWidth() + (i - (datas.Length - 1) / 2f) * 110f - buttons[i].getCenterX(), 60f - buttons[i].getCenterY(), Z);
			buttons[i].enableTouch();

			tickets[i] = new CTicket(gui.getScene(), data.gold, true);
			tickets[i].setCamera(gui.getScene().getGuiCamera());
			tickets[i].setPosite(buttons[i].getPositeX() + buttons[i].getMinX() + buttons[i].getSizeX() * 0.75f,
				buttons[i].getPositeY() + buttons[i].getMinY() + buttons[i].getSizeY() * 0.2f, Z - 0.01f);
		}
	}

	private void free()
	{
		if (buttons == null)
			return;

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].release();
			tickets[i].release();
		}
	}
}
