/*
 * Builds a panel with a close button and one text button for each purchase the purchases loader
 * lists, each labelled with its spectacles and dollar price. A pack click stores that purchase in
 * buyIndex, asks the purchase plugin to buy it and shows a connecting message. process then polls
 * the plugin every frame for as long as a message exists. Success adds the spectacles to the
 * store, reports to the collector, saves and plays a sound; failure swaps in an error message;
 * cancel closes the message. While any message shows, touches are off.
 */
using UnityEngine;

/// <summary>
/// Purse screen: packs of spectacles bought through the store plugin. A pack bought while an item
/// screen waits for spectacles buys that item at once.
/// </summary>
public class CPurseScreen : CObject3D, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_CLOSE = 1;
	private const int ACTION_PACK = 2;

	private CShop shop;
	private CSprite back;
	private CButton btnClose;
	private CTextButton[] packs;
	private int[] ids;
	/// <summary>
	/// Key into the user config's purchases for the pack being bought, or -1 when no purchase is
	/// pending; process asks the plugin for a result only while it is 0 or more.
	/// </summary>
	private int buyIndex;
	/// <summary>
	/// Current message, or null. While it is set, isTouchEnabled is false and process has work to
	/// do.
	/// </summary>
	private CMessage msg;

	public CPurseScreen(CShop _shop)
	{
		shop = _shop;
		buyIndex = -1;

		back = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
		back.setFrame(13);

		btnClose = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, ACTION_CLOSE, -1, 27, 27, 27);
		btnClose.enableTouch();

		// Buttons of the purchases the loader names, in config order.
		ids = shop.getScene().getMgr().getGame().getPurchasesLoader().getButtonsIds();
		packs = new CTextButton[ids.Length];

		for (int i = 0; i < packs.Length; i++)
		{
			CPurchaseItem purchase = ((CUserConfig)Config.getUserConfig()).purchases[ids[i]];

			// The action id is ACTION_PACK + i so onAction can find the pack again: the third pack
			// (i = 2) gets action 4, and onAction reads ids[4 - 2].
			packs[i] = new CTextButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, shop.getScene().getFont1(), this, ACTION_PACK + i, -1, 29, 29, 29);
			// The label shows the spectacles and a price with two decimals: specs 100 and dollars
			// 1.5 give "+100  $1.50".
			packs[i].getText().setText("+" + purchase.specs + "  $" + purchase.dollars.ToString("0.00"));
			packs[i].setTextDelta(packs[i].getCenterX(), packs[i].getCenterY(), 0);
			packs[i].enableTouch();
		}

		shop.getScene().getMgr().getGame().getCollector().onPurseScreenEnter();
		// setPosite lays out every part through onChangePosite, so it has to come after all parts
		// are built.
		setPosite(Render.getHalfWidth(), Render.getHalfHeight(), -7f);
	}

	public override void release()
	{
		base.release();

		back.release();
		btnClose.release();

		for (int i = 0; i < packs.Length; i++)
			packs[i].release();

		freeMessage();
	}

	public void process()
	{
		if (msg == null)
			return;

		if (buyIndex >= 0)
		{
			// This is polled once per frame. A result other than the three handled below changes
			// nothing, so polling goes on next frame.
			E_RESULT result = Plugins.getPurs().getResult();

			if (result == E_RESULT.SUCCESS)
			{
				CStore store = shop.getScene().getMgr().getStore();
				store.spectacles += ((CUserConfig)Config.getUserConfig()).purchases[buyIndex].specs;
				shop.getScene().getMgr().getGame().getCollector().onPurseSuccess(buyIndex);
				shop.getScene().getMgr().getGame().save(true);
				Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
				// The pending state and the connecting message are cleared before the auto-buy
				// check, so the purse is idle if it closes.
				buyIndex = -1;
				freeMessage();

				// The item that asked for the spectacles is bought now, if they suffice.
				if (shop.getItemScreen() != null && shop.getItemScreen().isCanBuy())
				{
					shop.getScene().getMgr().getGame().getCollector().onPurseAutobuy();
					shop.closeScreen(this);
					shop.getItemScreen().buy();
				}
			}
			else if (result == E_RESULT.FAIL)
			{
				buyIndex = -1;
				// newMessage frees the connecting message first. With buyIndex back at -1, the
				// error message is later freed by the branch below.
				newMessage(new CMessage(shop.getScene(), shop.getScene().getMgr().getText("error"), true));
			}
			else if (result == E_RESULT.CANCEL)
			{
				buyIndex = -1;
				freeMessage();
			}
		}
		else if (msg.getIndex() >= 0)
			freeMessage();
	}

	public void draw()
	{
		back.draw();
		btnClose.draw();

		for (int i = 0; i < packs.Length; i++)
			packs[i].draw();

		if (msg != null)
			msg.draw();
	}

	public bool isTouchEnabled()
	{
		return msg == null && shop.isScreenTouchEnabled(this);
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_CLOSE)
			shop.closeScreen(this);
		else
		{
			// Gets the pack's position from its action id, then its purchase key.
			buyIndex = ids[actId - ACTION_PACK];
			shop.getScene().getMgr().getGame().getCollector().onPurseButtonClick(buyIndex);
			Plugins.getPurs().buy(((CUserConfig)Config.getUserConfig()).purchases[buyIndex].id);
			newMessage(new CMessage(shop.getScene(), shop.getScene().getMgr().getText("connect"), false));
		}
	}

	private void freeMessage()
	{
		if (msg != null)
		{
			msg.release();
			msg = null;
		}
	}

	private void newMessage(CMessage _msg)
	{
		freeMessage();
		msg = _msg;
		// One unit lower z than the panel, so the message draws in front of it.
		msg.setPositeZ(getPositeZ() - 1f);
		// Centres the message on the screen.
		msg.setPosite2(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY());
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		// This runs before the constructor has built the parts; skip the layout until the packs
		// exist.
		if (packs == null)
			return;

		back.setPosite(newPosite.x - back.getCenterX(), newPosite.y - back.getCenterY(), newPosite.z);
		// Places the close button so its max corner lines up with the panel's max corner, slightly
		// in front of the panel.
		btnClose.setPosite(back.getPositeX() + back.getMinX() + back.getSizeX() - btnClose.getMaxX(), back.getPositeY() + back.getMinY() + back.getSizeY() - btnClose.getMaxY(), newPosite.z - 0.1f);

		// Packs in a column from the top of the panel.
		for (int i = 0; i < packs.Length; i++)
			packs[i].setPosite(newPosite.x - packs[i].getCenterX(),
				newPosite.y + back.getSizeY() * (0.3f - 0.2f * i) - packs[i].getCenterY(), newPosite.z - 0.1f);
	}
}
