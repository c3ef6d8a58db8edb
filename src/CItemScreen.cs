using UnityEngine;

/// <summary>
/// Shop screen of one item: its icon, name and description; a locked item also shows its price and
/// the level that opens it, and can be bought for spectacles.
/// </summary>
public class CItemScreen : CObject3D, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_BUY = 1;
	private const int ACTION_CLOSE = 2;

	private CShop shop;
	private CSprite back;
	private CSprite icon;
	private CStaticText name;
	private CStaticText description;
	private CStaticText unlockText;
	private CTicket ticket;
	private CTextButton btnBuy;
	private CButton btnClose;

	private E_ITEM_TYPE type;
	private string dataName;
	private int price;

	public CItemScreen(CShop _shop)
	{
		shop = _shop;

		back = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
		back.setFrame(13);

		name = new CStaticText(shop.getScene().getFont2());
		name.setColor(Color.black);

		description = new CStaticText(shop.getScene().getFont1());
		description.setColor(Color.black);
		description.setLineWidth(back.getSizeX() * 0.5f);

		btnClose = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, ACTION_CLOSE, -1, 27, 27, 27);
		btnClose.enableTouch();
	}

	public override void release()
	{
		base.release();

		back.release();
		icon.release();
		name.release();
		description.release();
		btnClose.release();

		if (btnBuy != null)
		{
			btnBuy.release();
			ticket.release();
			unlockText.release();
		}
	}

	/// <summary>
	/// Buy variant: a locked item with its price and unlock level.
	/// </summary>
	public void prepare(CSprite _icon, E_ITEM_TYPE _type, string _dataName, int _price, int unlockLevel, string nameLoc, string descriptionLoc)
	{
		type = _type;
		dataName = _dataName;
		price = _price;

		ticket = new CTicket(shop.getScene(), price);

		unlockText = new CStaticText(shop.getScene().getFont1());
		unlockText.setColor(Color.black);

		btnBuy = new CTextButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, shop.getScene().getFont1(), this, ACTION_BUY, -1, 7, 8, 7);
		btnBuy.getText().setText(shop.getScene().getMgr().getText("buy"));
		btnBuy.setTextDelta(btnBuy.getCenterX(), btnBuy.getCenterY(), 0);
		btnBuy.enableTouch();

		// Before its level is reached the item cannot be bought.
		if (shop.getScene().getMgr().getStore().getMaxLevel() < unlockLevel)
		{
			unlockText.setText(shop.getScene().getMgr().getText("unlock_level") + " " + (unlockLevel + 1));
			btnBuy.disableActive();
		}

		prepare(_icon, nameLoc, descriptionLoc);
	}

	/// <summary>
	/// Info variant: an item already owned.
	/// </summary>
	public void prepare(CSprite _icon, string nameLoc, string descriptionLoc)
	{
		icon = _icon;
		name.setText(shop.getScene().getMgr().getText(nameLoc));
		description.setText(shop.getScene().getMgr().getText(descriptionLoc));

		setPosite(Render.getHalfWidth(), Render.getHalfHeight(), -3f);
	}

	public void process()
	{
	}

	public void draw()
	{
		back.draw();
		icon.draw();
		name.draw();
		description.draw();
		btnClose.draw();

		if (btnBuy != null)
		{
			btnBuy.draw();
			ticket.draw();
			// The unlock level is only written while the item can't be bought yet.
			if (!btnBuy.isActiveEnabled())
				unlockText.draw();
		}
	}

	public bool isTouchEnabled()
	{
		return shop.isScreenTouchEnabled(this);
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_CLOSE)
			shop.closeScreen(this);
		else if (actId == ACTION_BUY)
		{
			// Without enough spectacles the purse is offered; it buys the item itself on success.
			if (shop.getScene().getMgr().getStore().spectacles >= price)
				buy();
			else
				shop.addScreen(typeof(CPurseScreen));
		}
	}

	public bool isCanBuy()
	{
		return btnBuy != null && btnBuy.isActiveEnabled() && shop.getScene().getMgr().getStore().spectacles >= price;
	}

	public void buy()
	{
		CStore store = shop.getScene().getMgr().getStore();

		store.spectacles -= price;

		if (type == E_ITEM_TYPE.TOWER)
			store.getUnlockedTowers().AddLast(dataName);
		else
			store.getUnlockedBonuses().AddLast(dataName);

		shop.getScene().getMgr().getGame().getCollector().onPurseItem(dataName, type);
		Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
		shop.getScene().getMgr().getGame().save(true);
		shop.closeScreen(this);
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (icon == null)
			return;

		back.setPosite(newPosite.x - back.getCenterX(), newPosite.y - back.getCenterY(), newPosite.z);

		float z = newPosite.z - 0.1f;

		// Icon on the left third, texts on the right, buttons at the bottom.
		icon.setPosite(newPosite.x - back.getSizeX() * 0.25f - icon.getCenterX(), newPosite.y + back.getSizeY() * 0.05f - icon.getCenterY(), z);
		name.setPosite(newPosite.x + back.getSizeX() * 0.15f, newPosite.y + back.getSizeY() * 0.3f, z);
		description.setPosite(newPosite.x + back.getSizeX() * 0.15f, newPosite.y + back.getSizeY() * 0.05f, z);
		btnClose.setPosite(back.getPositeX() + back.getMinX() + back.getSizeX() - btnClose.getMaxX(), back.getPositeY() + back.getMinY() + back.getSizeY() - btnClose.getMaxY(), z);

		if (btnBuy != null)
		{
			btnBuy.setPosite(newPosite.x + back.getSizeX() * 0.15f - btnBuy.getCenterX(), newPosite.y - back.getSizeY() * 0.3f - btnBuy.getCenterY(), z);
			ticket.setPosite(newPosite.x - back.getSizeX() * 0.25f, newPosite.y - back.getSizeY() * 0.3f, z);
			unlockText.setPosite(newPosite.x + back.getSizeX() * 0.15f, newPosite.y - back.getSizeY() * 0.15f, z);
		}
	}
}
