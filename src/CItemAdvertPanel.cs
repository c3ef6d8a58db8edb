using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level panel that advertises the towers not bought yet ("gray" towers): their icons in a row; a tap
/// on one opens its CItemPanel to buy it. With nothing left to buy it closes itself.
/// </summary>
public class CItemAdvertPanel : CPanel, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_CLOSE = 1;
	private const int ACTION_TOWER = 2;

	private const int BACK_FRAME = 19;
	private const int CLOSE_FRAME = 20;

	/// <summary>
	/// True while the panel is on screen, so purchases made from it can be told apart.
	/// </summary>
	public static bool anyAdvertGrayTowersOnScreen;

	private CSprite back;
	private CButton btnClose;
	private CStaticText title;
	private List<string> towers = new List<string>();
	private List<CTapButton> icons = new List<CTapButton>();

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CItemAdvertPanel(CLevelScene scene) : base(scene)
	{
		back = new CSprite("@x@/panels.bin", "@x@/panels.png");
		back.setFrame(BACK_FRAME);
		back.setCamera(scene.getGuiCamera());

		btnClose = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_CLOSE, -1, CLOSE_FRAME, CLOSE_FRAME, CLOSE_FRAME);
		btnClose.setCamera(scene.getGuiCamera());
		btnClose.enableTouch();

		title = new CStaticText(scene.getFont2());
		title.setCamera(scene.getGuiCamera());
		title.setColor(Color.black);
		title.setText(scene.getMgr().getText("advert_towers"));

		recreate();
	}

	public override void show()
	{
		base.show();
		anyAdvertGrayTowersOnScreen = true;
	}

	public override void release()
	{
		base.release();
		anyAdvertGrayTowersOnScreen = false;

		back.release();
		btnClose.release();
		title.release();
		releaseIcons();
	}

	/// <summary>
	/// Drops the towers bought meanwhile (from the item panel over it) and closes when none is left.
	/// </summary>
	public override void process()
	{
		base.process();

		int left = 0;
		foreach (string name in towers)
			if (getScene().getMgr().getStore().getUnlockedTowers().Contains(name) == false)
				left++;

		if (left == 0)
			getScene().removePanel(this);
		else if (left != towers.Count)
			recreate();
	}

	public override void draw()
	{
		base.draw();

		back.draw();
		btnClose.draw();
		title.draw();
		foreach (CTapButton icon in icons)
			icon.draw();
	}

	public override Vector3 getSize()
	{
		return back.getSize();
	}

	public override Vector3 getMin()
	{
		return back.getMin();
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_CLOSE)
			getScene().removePanel(this);
		else if (actId >= ACTION_TOWER) {
			CTapButton icon = icons[actId - ACTION_TOWER];
			CTowerData data = (CTowerData)DB.getData(towers[actId - ACTION_TOWER]);

			CSprite sprite = icon.cloneSprite();
			sprite.setFrame(icon.getCurFrame());

			CItemPanel panel = (CItemPanel)getScene().addPanel(typeof(CItemPanel));
			panel.prepare(sprite, E_ITEM_TYPE.TOWER, towers[actId - ACTION_TOWER], data.unlockSpecs, data.unlockLevel, data.name, data.description);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void releaseIcons()
	{
		foreach (CTapButton icon in icons)
			icon.release();
		icons.Clear();
	}

	/// <summary>
	/// An icon for every available tower still locked, in data order.
	/// </summary>
	private void recreate()
	{
		releaseIcons();
		towers.Clear();

		SMakeObjectData[] available = DB.makeAvailableTowers();
		for (int i = 0; i < available.Length; ++i) {
			if (getScene().getMgr().getStore().getUnlockedTowers().Contains(available[i].dataName))
				continue;

			int frame = ((CTowerData)DB.getData(available[i].dataName)).iconFrame;
			CTapButton icon = new CTapButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, this,
			                                 ACTION_TOWER + towers.Count, -1, frame, frame);
			icon.setCamera(getScene().getGuiCamera());
			icon.enableTouch();

			towers.Add(available[i].dataName);
			icons.Add(icon);
		}

		repeatPosite();
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (title == null)
			return;

		float z = newPosite.z - 0.01f;
		back.setPosite(newPosite);
		title.setPosite(newPosite.x - title.getCenterX(), newPosite.y + back.getSizeY() * 0.3f - title.getCenterY(), z);
		btnClose.setPosite(newPosite.x + back.getMinX() + back.getSizeX() - btnClose.getMaxX(),
		                   newPosite.y + back.getMinY() + back.getSizeY() - btnClose.getMaxY(), z);

		// Icons in one row across the middle, e.g. three icons at 1/4, 2/4 and 3/4 of the width.
		for (int i = 0; i < icons.Count; ++i)
			icons[i].setPosite(newPosite.x + back.getMinX() + back.getSizeX() * (i + 1) / (icons.Count + 1) - icons[i].getCenterX(),
			                   newPosite.y - icons[i].getCenterY(), z);
	}
} // CItemAdvertPanel
