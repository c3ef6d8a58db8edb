using UnityEngine;

/// <summary>
/// Level panel of one tower or bonus: its icon, name and description. The buy variant also shows
/// the price and, before its level is reached, the level that opens it, and buys it for spectacles.
/// </summary>
public class CItemPanel : CPanel, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_BUY = 1;
	private const int ACTION_CLOSE = 2;

	private const int BACK_FRAME = 19;
	private const int CLOSE_FRAME = 20;
	private const int BUY_FRAME = 18;

	private CSprite back;
	private CButton btnClose;
	private CSprite icon;
	private CStaticText name;
	private CStaticText description;
	private CStaticText unlockText;
	private CTicket ticket;
	private CTextButton btnBuy;
	private CMessage msg;

	private E_ITEM_TYPE type;
	private string dataName;
	private int price;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CItemPanel(CLevelScene scene) : base(scene)
	{
		back = new CSprite("@x@/panels.bin", "@x@/panels.png");
		back.setFrame(BACK_FRAME);
		back.setCamera(scene.getGuiCamera());

		btnClose = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_CLOSE, -1, CLOSE_FRAME, CLOSE_FRAME, CLOSE_FRAME);
		btnClose.setCamera(scene.getGuiCamera());
		btnClose.enableTouch();

		name = new CStaticText(scene.getFont2());
		name.setCamera(scene.getGuiCamera());
		name.setColor(Color.black);

		description = new CStaticText(scene.getFont1());
		description.setCamera(scene.getGuiCamera());
		description.setColor(Color.black);
		description.setLineWidth(back.getSizeX() * 0.5f);
	}

	/// <summary>
	/// Buy variant: a locked item with its price and unlock level (a level index).
	/// </summary>
	public void prepare(CSprite _icon, E_ITEM_TYPE _type, string _dataName, int _price, int unlockLevel, string nameLoc, string descriptionLoc)
	{
		type = _type;
		dataName = _dataName;
		price = _price;

		ticket = new CTicket(getScene(), price);
		ticket.setCamera(getScene().getGuiCamera());

		unlockText = new CStaticText(getScene().getFont1());
		unlockText.setCamera(getScene().getGuiCamera());
		unlockText.setColor(Color.black);

		btnBuy = new CTextButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, DB.CLICK_FAIL_SND, getScene().getFont1(), this,
		                         ACTION_BUY, -1, BUY_FRAME, BUY_FRAME, BUY_FRAME);
		btnBuy.setCamera(getScene().getGuiCamera());
		btnBuy.getText().setHorAlign(E_HALIGN.MIDDLE);
		btnBuy.getText().setVerAlign(E_VALIGN.MIDDLE);
		btnBuy.getText().setColor(Color.white);
		btnBuy.getText().setText(getScene().getMgr().getText("buy"));
		btnBuy.setTextDelta(btnBuy.getCenterX(), btnBuy.getCenterY(), 0);
		btnBuy.enableTouch();

		// Before its level is open the item cannot be bought; the text gives the level's number.
		if (getScene().getMgr().getStore().getMaxLevel() < unlockLevel) {
			unlockText.setText(getScene().getMgr().getText("unlock_level") + " " + (unlockLevel + 1));
			btnBuy.disableActive();
		}

		prepare(_icon, nameLoc, descriptionLoc);
	}

	/// <summary>
	/// Info variant: an item to get to know, or one already owned. The panel owns the icon.
	/// </summary>
	public void prepare(CSprite _icon, string nameLoc, string descriptionLoc)
	{
		icon = _icon;
		icon.setCamera(getScene().getGuiCamera());
		name.setText(getScene().getMgr().getText(nameLoc));
		description.setText(getScene().getMgr().getText(descriptionLoc));

		repeatPosite();
	}

	public override void release()
	{
		base.release();

		back.release();
		btnClose.release();
		name.release();
		description.release();

		if (icon != null)
			icon.release();

		if (btnBuy != null) {
			btnBuy.release();
			ticket.release();
			unlockText.release();
		}

		if (msg != null)
			msg.release();
	}

	public override void process()
	{
		base.process();

		if (msg != null && msg.getIndex() >= 0) {
			msg.release();
			msg = null;
		}
	}

	public override void draw()
	{
		base.draw();

		back.draw();
		btnClose.draw();
		name.draw();
		description.draw();

		if (icon != null)
			icon.draw();

		if (btnBuy != null) {
			btnBuy.draw();
			ticket.draw();
			// The unlock level is only written while the item can't be bought yet.
			if (!btnBuy.isActiveEnabled())
				unlockText.draw();
		}

		if (msg != null)
			msg.draw();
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
		else if (actId == ACTION_BUY) {
			if (getScene().getMgr().getStore().spectacles >= price)
				buy();
			else {
				msg = new CMessage(getScene(), getScene().getMgr().getText("not_enough_specs"), true);
				msg.setCamera(getScene().getGuiCamera());
				msg.setPosite(getPositeX() - msg.getCenterX(), getPositeY() - msg.getCenterY(), getPositeZ() - 1f);
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void buy()
	{
		CStore store = getScene().getMgr().getStore();

		// The level's spectacles counter goes down with the store's.
		getScene().getLevel().changeSpecs(-price);

		if (type == E_ITEM_TYPE.TOWER)
			store.getUnlockedTowers().AddLast(dataName);
		else
			store.getUnlockedBonuses().AddLast(dataName);

		getScene().getMgr().getGame().getCollector().onPurseItem(dataName, type);
		Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
		getScene().getMgr().getGame().save(true);
		getScene().removePanel(this);
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (icon == null)
			return;

		float z = newPosite.z - 0.01f;
		float w = back.getSizeX();
		float h = back.getSizeY();
		back.setPosite(newPosite);

		// Icon and price on the left, texts on the right, the buy button under the texts; the close
		// cross in the top right corner.
		icon.setPosite(newPosite.x - w * 0.25f - icon.getCenterX(), newPosite.y + h * 0.05f - icon.getCenterY(), z);
		name.setPosite(newPosite.x + w * 0.15f - name.getCenterX(), newPosite.y + h * 0.3f - name.getCenterY(), z);
		description.setPosite(newPosite.x + w * 0.15f - description.getCenterX(), newPosite.y + h * 0.05f - description.getCenterY(), z);
		btnClose.setPosite(newPosite.x + back.getMinX() + w - btnClose.getMaxX(), newPosite.y + back.getMinY() + h - btnClose.getMaxY(), z);

		if (btnBuy != null) {
			ticket.setPosite(newPosite.x - w * 0.25f, newPosite.y - h * 0.3f, z);
			unlockText.setPosite(newPosite.x + w * 0.15f - unlockText.getCenterX(), newPosite.y - h * 0.15f - unlockText.getCenterY(), z);
			btnBuy.setPosite(newPosite.x + w * 0.15f - btnBuy.getCenterX(), newPosite.y - h * 0.3f - btnBuy.getCenterY(), z);
		}
	}
} // CItemPanel
