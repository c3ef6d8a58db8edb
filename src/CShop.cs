using System;
using UnityEngine;

/// <summary>
/// Shop of the menu: pages of towers and bonuses (CItems) with the player's spectacles on top; an
/// item screen and the purse screen open over the pages.
/// </summary>
public class CShop : CScroll, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_PURSE = 1;

	private CItemScreen itemScreen;
	private CPurseScreen purseScreen;
	private CButton btnPurse;
	private CDynamicText specs;

	public CShop(CMenuScene scene, int page) : base(scene, page, typeof(CItems), 2)
	{
		btnPurse = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, ACTION_PURSE, -1, 28, 28, 28);
		btnPurse.setPosite(Render.getWidth() - 50f - btnPurse.getCenterX(), Render.getHeight() - 50f - btnPurse.getCenterY(), -1f);
		btnPurse.enableTouch();

		specs = new CDynamicText(scene.getNumsFont2());
		specs.setHorAlign(E_HALIGN.RIGHT);
	}

	public override void release()
	{
		base.release();

		closeScreen(itemScreen);
		closeScreen(purseScreen);
		btnPurse.release();
		specs.release();
	}

	public override void process()
	{
		if (purseScreen != null)
			purseScreen.process();
		else if (itemScreen != null)
			itemScreen.process();

		base.process();

		specs.setText(getScene().getMgr().getStore().spectacles.ToString());
		specs.setPosite(btnPurse.getPositeX() + btnPurse.getMinX() - btnPurse.getSizeX() * 0.1f, btnPurse.getPositeY() + btnPurse.getCenterY(), -1f);
	}

	public override void draw()
	{
		base.draw();

		btnPurse.draw();
		specs.draw();

		if (itemScreen != null)
		{
			getScene().drawDark(-2f);
			itemScreen.draw();
		}

		if (purseScreen != null)
		{
			getScene().drawDark(-6f);
			purseScreen.draw();
		}
	}

	public override bool isTouchEnabled()
	{
		return base.isTouchEnabled() && itemScreen == null && purseScreen == null;
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_PURSE)
			addScreen(typeof(CPurseScreen));
	}

	/// <summary>
	/// Opens a CItemScreen or a CPurseScreen (ctor (CShop)); the purse screen may open over an
	/// item screen.
	/// </summary>
	public CObject3D addScreen(Type screenType)
	{
		CObject3D screen = (CObject3D)Activator.CreateInstance(screenType, new object[] { this });

		if (screen is CPurseScreen)
		{
			closeScreen(purseScreen);
			purseScreen = (CPurseScreen)screen;
		}
		else
		{
			closeScreen(itemScreen);
			itemScreen = (CItemScreen)screen;
		}

		return screen;
	}

	public void closeScreen(CObject3D screen)
	{
		if (screen == null)
			return;

		screen.release();

		if (screen == purseScreen)
			purseScreen = null;
		else if (screen == itemScreen)
		{
			itemScreen = null;

			// A purchase may have unlocked the item.
			recreate();
		}
	}

	public CItemScreen getItemScreen()
	{
		return itemScreen;
	}

	public bool isScreenTouchEnabled(CObject3D screen)
	{
		// Only the top screen takes touches.
		return getScene().isTouchEnabled() && (screen == purseScreen || purseScreen == null);
	}

	public float getUpLine()
	{
		// Fixed, since the pages ask for it while the scroll is being built.
		return Render.getHeight() * 0.85f;
	}

	public float getDownLine()
	{
		return 0f;
	}

	public void recreate()
	{
		IScrolled[] pages = getScrolleds();

		for (int i = 0; i < pages.Length; i++)
			((CItems)pages[i]).recreate();
	}
}
