using System;
using UnityEngine;

/// <summary>
/// Bonus buttons of the unlocked bonuses, paid with spectacles; a button reloading or too dear
/// stays closed. The freeze bonus has a switch of its auto mode, which uses it by itself when a
/// creep nears the cup.
/// </summary>
public class CBonusesGui : CObject, IActionsReceiver, ITouchHierarchi
{
	private const float Z = 0f;
	private const int ACTION_AUTO = 100;
	// Hexes left to the cup at which the auto mode throws the freeze.
	private const int AUTO_PATH = 3;

	private CLevelGui gui;
	private CBonusButton[] buttons;
	private SMakeObjectData[] datas;
	private CButton btnAuto;
	private int freezeIndex;

	public CBonusesGui(CLevelGui _gui)
	{
		gui = _gui;

		SMakeObjectData[] all = DB.makeAvailableBonuses();
		int count = 0;

		for (int i = 0; i < all.Length; i++)
			if (gui.getScene().getMgr().getStore().getUnlockedBonuses().Contains(all[i].dataName))
				count++;

		datas = new SMakeObjectData[count];
		buttons = new CBonusButton[count];
		freezeIndex = -1;
		count = 0;

		// A column on the right side, from the bottom up, 84 pixels apart: all six fit under the HUD.
		for (int i = 0; i < all.Length; i++)
		{
			if (!gui.getScene().getMgr().getStore().getUnlockedBonuses().Contains(all[i].dataName))
				continue;

			CBonusData data = (CBonusData)DB.getData(all[i].dataName);

			datas[count] = all[i];
			buttons[count] = new CBonusButton(gui.getLevel(), all[i].type, data.specs, this, count, -1, data.iconFrame);
			buttons[count].setCamera(gui.getScene().getGuiCamera());
			buttons[count].setPosite(Render.getWidth() - 60f - buttons[count].getCenterX(), 100f + 84f * count - buttons[count].getCenterY(), Z);
			buttons[count].enableTouch();

			if (all[i].type == typeof(CFreezeBonus))
			{
				freezeIndex = count;
				btnAuto = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, ACTION_AUTO, -1, 30, 30, 30);
				btnAuto.setCamera(gui.getScene().getGuiCamera());
				btnAuto.setPosite(Render.getWidth() - 120f - btnAuto.getCenterX(), 100f + 84f * count - btnAuto.getCenterY(), Z);
				btnAuto.enableTouch();
				setAutoFrame();
			}

			count++;
		}
	}

	public override void release()
	{
		base.release();

		for (int i = 0; i < buttons.Length; i++)
			buttons[i].release();

		if (btnAuto != null)
			btnAuto.release();
	}

	public CBonusButton findButton(Type bonusType)
	{
		for (int i = 0; i < datas.Length; i++)
			if (datas[i].type == bonusType)
				return buttons[i];

		return null;
	}

	public void process()
	{
		int specs = gui.getScene().getMgr().getStore().spectacles;

		for (int i = 0; i < buttons.Length; i++)
		{
			// Too dear: closed, a tap only sounds the failure.
			bool can = specs >= ((CBonusData)DB.getData(datas[i].dataName)).specs;

			if (buttons[i].isActiveEnabled() != can)
			{
				if (can)
					buttons[i].enableActive();
				else
					buttons[i].disableActive();
			}

			buttons[i].process();
		}

		if (freezeIndex >= 0 && gui.getLevel().getModesMgr().isFreezeEnabled() && gui.isPlayTouchEnabled() && isCreepNear())
			use(freezeIndex);
	}

	public void draw()
	{
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].draw();

		if (btnAuto != null)
			btnAuto.draw();
	}

	public bool isTouchEnabled()
	{
		return gui.isPlayTouchEnabled();
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_AUTO)
		{
			gui.getLevel().getModesMgr().setFreezeEnabled(!gui.getLevel().getModesMgr().isFreezeEnabled());
			setAutoFrame();
		}
		else if (actId >= 0)
			use(actId);
	}

	private void use(int index)
	{
		CLevel level = gui.getLevel();
		CBonusData data = (CBonusData)DB.getData(datas[index].dataName);

		if (level.getModesMgr().isBonusReloaded(datas[index].type) || gui.getScene().getMgr().getStore().spectacles < data.specs)
			return;

		level.changeSpecs(-data.specs);

		CBonus bonus = (CBonus)Activator.CreateInstance(datas[index].type, new object[] { level, datas[index].dataName });
		bonus.run();
		level.getGame().getCollector().onBonusUse(bonus);
	}

	private bool isCreepNear()
	{
		foreach (IParty party in gui.getLevel().getPartys(E_PARTY.CREEP))
			if (!party.isReleased() && !((CCreep)party).isDied() && ((CCreep)party).getPath().Count <= AUTO_PATH)
				return true;

		return false;
	}

	/// <summary>
	/// Frame 31 with the auto mode on, 30 off.
	/// </summary>
	private void setAutoFrame()
	{
		int frame = gui.getLevel().getModesMgr().isFreezeEnabled() ? 31 : 30;
		btnAuto.setUpFrame(frame);
		btnAuto.setDownFrame(frame);
		btnAuto.setUnactiveFrame(frame);
	}
}
