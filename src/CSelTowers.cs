/*
 * Builds and runs the tower selection panel: seven tower icons, CStore.SLOTS_COUNT top slots
 * placed from five x offsets, and eight bottom slots in two rows. The constructor snapshots the
 * store's current tower slot names into beforeSlots. show() puts each tower into a top slot if the
 * store already holds it, and otherwise into its own bottom slot, active when unlocked and locked
 * when not. An info press (action ids from 100) opens a CItemPanel for that tower, while confirm
 * rebuilds the store's tower slots from the top-slot occupants in slot order. After confirm the
 * level scene is reloaded if any chosen tower is missing from the snapshot; otherwise only this
 * panel closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSelTowers : CSelPanel,IActionsReceiver,ITouchHierarchi
{
	/// <summary>
	/// Tower data names held in the store's slots when the panel was built; confirm compares the
	/// new slot list against these to tell whether a tower was added.
	/// </summary>
	private LinkedList<string> beforeSlots;

	public CSelTowers(CLevelScene scene) : base(scene)
	{
		back = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		back.setCamera(scene.getGuiCamera());
		back.setFrame(44);
		// X offsets of the five top slots, given against a width of 845 and scaled to the real
		// back sprite width; e.g. with a back 1690 wide the first slot sits at -628.
		float[] slotsX = new float[]{back.getSizeX() * -314f / 845f, back.getSizeX() * -156f / 845f, back.getSizeX() * 0f / 845f, back.getSizeX() * 164f / 845f, back.getSizeX() * 321f / 845f};
		this.moveds = new CSelPanel.CMoved[7];
		for (int i = 0; i < this.moveds.Length; i++)
		{
			this.moveds[i] = new CSelPanel.CMoved();
		}
		// The array index also serves as the tower's bottom-slot index and, as 100 + index, as the
		// info action id, so this order fixes both layout and callbacks.
		this.moveds[0].data = new SMakeObjectData("active_tower", typeof(CQueueActiveTower));
		this.moveds[1].data = new SMakeObjectData("splash_tower", typeof(CSimpleExTower));
		this.moveds[2].data = new SMakeObjectData("kick_tower", typeof(CKickTower));
		this.moveds[3].data = new SMakeObjectData("cheer_tower", typeof(CCheerTower));
		this.moveds[4].data = new SMakeObjectData("passive_tower", typeof(CQueuePassiveTower));
		this.moveds[5].data = new SMakeObjectData("bowling_tower", typeof(CSimpleTower));
		this.moveds[6].data = new SMakeObjectData("capitan_tower", typeof(CCapitanTower));
		for (int j = 0; j < this.moveds.Length; j++)
		{
			// The cast requires every listed data name to resolve to a CTowerData entry in DB.
			CTowerData towerData = (CTowerData)DB.getData(this.moveds[j].data.dataName);
			this.moveds[j].icon = new CTapButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", null, this, ACTION_MOVED + j, 100 + j, towerData.iconFrame, towerData.iconFrame);
			this.moveds[j].icon.enableTouch();
			this.moveds[j].icon.setCamera(scene.getGuiCamera());
			this.moveds[j].label = new CTicket(scene, towerData.unlockSpecs);
			this.moveds[j].label.setCamera(scene.getGuiCamera());
		}
		this.topSlots = new CSelPanel.CSlot[CStore.SLOTS_COUNT];
		for (int k = 0; k < this.topSlots.Length; k++)
		{
			this.topSlots[k] = new CSelPanel.CSlot();
			// Deltas are relative to the first icon's center, so an icon moved by a slot's delta
			// is centered on that slot; all top slots share the height of 0.64 of the back's max
			// Y.
			this.topSlots[k].delta = -this.moveds[0].icon.getCenter2() + new Vector2(slotsX[k], back.getMaxY() * 0.64f);
		}
		// There are eight bottom slots: the seven towers, plus index 7, which only shows a fixed
		// frame.
		this.bottomSlots = new CSelPanel.CBottomSlot[8];
		for (int l = 0; l < this.bottomSlots.Length; l++)
		{
			this.bottomSlots[l] = new CSelPanel.CBottomSlot();
			this.bottomSlots[l].icon = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
			this.bottomSlots[l].icon.setCamera(scene.getGuiCamera());
			if (l == 7)
			{
				this.bottomSlots[l].icon.setFrame(50);
			}
			else
			{
				// A tower's bottom slot uses the frame right after that tower's icon frame.
				this.bottomSlots[l].icon.setFrame(((CTowerData)DB.getData(this.moveds[l].data.dataName)).iconFrame + 1);
			}
			// Slots 0-3 form the upper row and 4-7 the lower one, spaced 1.5 icon widths apart
			// from 2.25 widths left of center; e.g. with icon width 100 the x values are -225,
			// -75, 75 and 225.
			if (l <= 3)
			{
				this.bottomSlots[l].delta = -this.moveds[0].icon.getCenter2() + new Vector2(-this.moveds[0].icon.getSizeX() * 0.75f + this.moveds[0].icon.getSizeX() * 1.5f * (l - 1), back.getMaxY() * 0.43f);
			}
			else
			{
				// The lower row reuses the same columns through l % 4 and sits 1.1 icon heights
				// below slot 0.
				this.bottomSlots[l].delta = new Vector2(-this.moveds[0].icon.getCenterX(), 0f) + new Vector2(-this.moveds[0].icon.getSizeX() * 0.75f + this.moveds[0].icon.getSizeX() * 1.5f * (l % 4 - 1), this.bottomSlots[0].delta.y - this.moveds[0].icon.getSizeY() * 1.1f);
			}
		}
		this.selectText = new CStaticText(getScene().getMgr().getFonts().getFont1());
		this.selectText.setCamera(scene.getGuiCamera());
		this.selectText.setColor(Color.black);
		this.selectText.setText(getScene().getMgr().getText("select_towers"));
		this.beforeSlots = new LinkedList<string>();
		// The snapshot is taken once, here, so later show() calls do not refresh it.
		for (LinkedListNode<SMakeObjectData> node = getScene().getMgr().getStore().getTowersSlots().First; node != null; node = node.Next)
		{
			this.beforeSlots.AddLast(node.Value.dataName);
		}
	}

	public override void show()
	{
		base.show();
		// autoTowers runs first so that the slot list read below already includes its changes.
		getScene().getMgr().getStore().autoTowers();
		int topCount = 0;
		for (int i = 0; i < this.moveds.Length; i++)
		{
			bool inSlots = false;
			for (LinkedListNode<SMakeObjectData> node = getScene().getMgr().getStore().getTowersSlots().First; node != null; node = node.Next)
			{
				if (node.Value.dataName == this.moveds[i].data.dataName)
				{
					inSlots = true;
					break;
				}
			}
			if (inSlots)
			{
				// Towers already in the store's slot list fill top slots in moveds order, not
				// stored order; topCount can reach 5 only if the store holds at most five.
				this.moveds[i].delta = this.topSlots[topCount].delta;
				// The slot reference stored here is what confirm later matches against topSlots.
				this.moveds[i].slot = this.topSlots[topCount];
				this.moveds[i].state = CSelPanel.E_STATE.UP;
				topCount++;
			}
			else
			{
				// A tower not in the store's slots goes back to the bottom slot with its own
				// index.
				this.moveds[i].slot = this.bottomSlots[i];
				this.moveds[i].delta = this.bottomSlots[i].delta;
				// A linear search of the store's unlocked names decides between DOWN with an
				// active icon and LOCKED with an inactive one.
				LinkedListNode<string> unlockedNode = getScene().getMgr().getStore().getUnlockedTowers().First;
				bool unlocked = false;
				while (unlockedNode != null)
				{
					if (unlockedNode.Value == this.moveds[i].data.dataName)
					{
						unlocked = true;
						break;
					}
					unlockedNode = unlockedNode.Next;
				}
				if (unlocked)
				{
					this.moveds[i].state = CSelPanel.E_STATE.DOWN;
					this.moveds[i].icon.enableActive();
				}
				else
				{
					this.moveds[i].state = CSelPanel.E_STATE.LOCKED;
					this.moveds[i].icon.disableActive();
				}
			}
		}
		this.repeatPosite();
		// The tower slot tutorial is queued each time the panel shows while the towerSlot tutor
		// flag is still false.
		if (!getScene().getMgr().getGame().getTutors().towerSlot)
		{
			getScene().getLevel().addTutorial(typeof(CTowerSlotTutorial));
		}
	}

	public override void onAction(int actId)
	{
		// Ids of 100 and up are info presses; subtracting 100 gives the moveds index, e.g. 103
		// opens cheer_tower.
		if (actId >= 100)
		{
			actId -= 100;
			CItemPanel panel = (CItemPanel)getScene().addPanel(typeof(CItemPanel));
			// The clone is given the icon's current frame explicitly.
			CSprite icon = this.moveds[actId].icon.cloneSprite();
			icon.setFrame(this.moveds[actId].icon.getCurFrame());
			CTowerData towerData = (CTowerData)DB.getData(this.moveds[actId].data.dataName);
			panel.prepare(icon, E_ITEM_TYPE.TOWER, this.moveds[actId].data.dataName, towerData.unlockSpecs, towerData.unlockLevel, towerData.name, towerData.description);
		}
		else if (actId == ACTION_CONFIRM)
		{
			// The store's slots are rebuilt from scratch. The outer loop over top slots keeps
			// left-to-right order, and only towers resting there (UP) or moving up into one
			// (MOVE_UP) are added.
			getScene().getMgr().getStore().getTowersSlots().Clear();
			for (int i = 0; i < this.topSlots.Length; i++)
			{
				for (int j = 0; j < this.moveds.Length; j++)
				{
					if (this.moveds[j].slot == this.topSlots[i])
					{
						if (this.moveds[j].state == CSelPanel.E_STATE.UP || this.moveds[j].state == CSelPanel.E_STATE.MOVE_UP)
						{
							getScene().getMgr().getStore().getTowersSlots().AddLast(this.moveds[j].data);
						}
					}
				}
			}
			// autoTowers runs again before the comparison, so any towers it adds also count as new
			// against the snapshot.
			getScene().getMgr().getStore().autoTowers();
			bool added = false;
			for (LinkedListNode<SMakeObjectData> node = getScene().getMgr().getStore().getTowersSlots().First; node != null; node = node.Next)
			{
				if (!this.beforeSlots.Contains(node.Value.dataName))
				{
					added = true;
					break;
				}
			}
			// The GUI towers are recreated in both outcomes, before any scene switch.
			getScene().getLevel().getGui().recreateTowers();
			if (added)
			{
				// A newly added tower triggers a full CLevelScene switch; otherwise only this
				// panel is removed.
				getScene().getMgr().switchScene(typeof(CLevelScene));
			}
			else
			{
				getScene().removePanel(this);
			}
		}
		else
		{
			base.onAction(actId);
		}
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		if (getScene().getMgr().getFonts().isStandart())
		{
			// The select text sits at 0.8 of the back's max Y above the panel position, 0.01 lower
			// in z.
			this.selectText.setPosite(newPosite.x, newPosite.y + this.back.getMaxY() * 0.8f, newPosite.z - 0.01f);
		}
		else
		{
			this.selectText.setPosite(newPosite.x, newPosite.y + this.back.getMaxY() * 0.8f, newPosite.z - 0.01f);
		}
	}
}
