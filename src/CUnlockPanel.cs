/*
 * Shows a panel that offers to unlock the full version through a purchase whose id and displayed
 * price come from the user config. The buy button and the already_buy button each create a
 * CUnlockAlg, the second with an extra true flag, and that object reports back through
 * onPurseSuccess, onPurseMessage and onPurseEnd. Cancel sends the receiver its cancel action and
 * closes the panel, so setReceiver has to be called before any action that reaches the receiver.
 * When the purchase flow ends after a success, unlockFullVersion is set and saved, the receiver
 * gets its success action and the panel removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CUnlockPanel : CPanel, IActionsReceiver,ITouchHierarchi,IUnlockAlgReceiver
{
	/// <summary>
	/// These ids are passed to the buttons below as the literals 1, 2 and 3 and are matched the
	/// same way in onAction.
	/// </summary>
	private const int ACTION_BUY = 1;

	private const int ACTION_CANCEL = 2;

	private const int ACTION_ALREADY = 3;

	private CTextButton btnBuy;

	private CButton btnCancel;

	private CStaticText text;

	private CSprite back;

	private CButton alreadyBtn;

	private CStaticText alreadyText;

	/// <summary>
	/// Set by onPurseSuccess and read only when the purchase flow ends.
	/// </summary>
	private bool successBuy;

	private IActionsReceiver receiver;

	private CUnlockAlg unlockAlg;

	/// <summary>
	/// Action ids that are sent back to the receiver on success and on cancel.
	/// </summary>
	private int successAction;

	private int cancelAction;

	private string unlockPurseId;

	public CUnlockPanel(CLevelScene scene) : base(scene)
	{
		this.back = new CSprite("@x/gui/unlock.bin", "@x/gui/unlock.png");
		this.back.setCamera(scene.getGuiCamera());
		this.back.setFrame(0);
		// Registered with action 1, the buy branch of onAction.
		this.btnBuy = new CTextButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, null, scene.getFont1(), this, 1, -1, 1, 1, 1);
		this.btnBuy.setCamera(scene.getGuiCamera());
		this.btnBuy.enableTouch();
		this.btnBuy.getText().setText(getScene().getMgr().getGame().getLoc().getText("buy"));
		this.btnBuy.getText().setColor(Color.white);
		if (scene.getMgr().getFonts().isStandart())
		{
			this.btnBuy.setTextDelta(this.btnBuy.getCenterX(), this.btnBuy.getCenterY(), -0.01f);
		}
		else
		{
			// With non-standard fonts the label is offset in y by 9% of the button height.
			this.btnBuy.setTextDelta(this.btnBuy.getCenterX(), this.btnBuy.getCenterY() + this.btnBuy.getSizeY() * 0.09f, -0.01f);
		}
		this.btnCancel = new CButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, (string)null, this, 2, -1, 2, 2, 2);
		this.btnCancel.setCamera(scene.getGuiCamera());
		this.btnCancel.enableTouch();
		this.alreadyBtn = new CButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, (string)null, this, 3, -1, 1, 1, 1);
		this.alreadyBtn.setCamera(scene.getGuiCamera());
		this.alreadyBtn.enableTouch();
		this.alreadyText = new CStaticText(scene.getFont1());
		this.alreadyText.setCamera(scene.getGuiCamera());
		this.alreadyText.setText("[ " + getScene().getMgr().getGame().getLoc().getText("already_buy") + " ]");
		this.alreadyText.setColor(Color.yellow);
		this.alreadyText.setVerAlign(E_VALIGN.MIDDLE);
		// The purchase id is kept for CUnlockAlg, and the price is only inserted into the message
		// text.
		this.unlockPurseId = ((CUserConfig)Config.getUserConfig()).tryAndBuyPurchase;
		string tryAndBuyPrice = ((CUserConfig)Config.getUserConfig()).tryAndBuyPrice;
		this.text = new CStaticText(scene.getFont1());
		this.text.setCamera(scene.getGuiCamera());
		this.text.setColor(Color.white);
		this.text.setLineWidth(this.back.getSizeX() * 0.7f);
		// New users see the pre_unlock wording and others the post_unlock wording, both laid out
		// as first part, price, second part.
		if (scene.getMgr().getGame().getStore().newUser)
		{
			this.text.setText(string.Concat(new string[]
			{
				getScene().getMgr().getGame().getLoc().getText("pre_unlock"),
				" ",
				tryAndBuyPrice,
				" ",
				getScene().getMgr().getGame().getLoc().getText("pre_unlock2")
			}));
		}
		else
		{
			this.text.setText(string.Concat(new string[]
			{
				getScene().getMgr().getGame().getLoc().getText("post_unlock"),
				" ",
				tryAndBuyPrice,
				" ",
				getScene().getMgr().getGame().getLoc().getText("post_unlock2")
			}));
		}
		this.text.setVerAlign(E_VALIGN.MIDDLE);
		this.text.setHorAlign(E_HALIGN.MIDDLE);
		// Places every part once all of them exist.
		this.repeatPosite();
	}

	public override void release()
	{
		base.release();
		this.btnBuy.release();
		this.btnCancel.release();
		this.back.release();
		this.text.release();
		this.alreadyText.release();
		this.alreadyBtn.release();
		// unlockAlg exists only between a buy or already_buy press and onPurseEnd.
		if (this.unlockAlg != null)
		{
			this.unlockAlg.release();
		}
	}

	public void setReceiver(IActionsReceiver _receiver, int _successAction, int _cancelAction)
	{
		this.receiver = _receiver;
		this.successAction = _successAction;
		this.cancelAction = _cancelAction;
	}

	public override void draw()
	{
		base.draw();
		this.btnBuy.draw();
		this.btnCancel.draw();
		this.back.draw();
		this.alreadyText.draw();
		this.text.draw();
		if (this.unlockAlg != null)
		{
			this.unlockAlg.draw();
		}
	}

	public override void process()
	{
		base.process();
		if (this.unlockAlg != null)
		{
			this.unlockAlg.process();
		}
	}

	/// <summary>
	/// The panel's bounds are the back sprite's; onChangePosite positions the text through getMinY
	/// and getSizeY.
	/// </summary>
	public override Vector3 getSize()
	{
		return this.back.getSize();
	}

	public override Vector3 getMin()
	{
		return this.back.getMin();
	}

	public void onAction(int actId)
	{
		if (actId == 1)
		{
			// Each press creates a fresh CUnlockAlg, and the collector records the buy attempt.
			this.unlockAlg = new CUnlockAlg((CDarkScene)this.getScene(), this, this.unlockPurseId);
			this.getScene().getMgr().getGame().getCollector().onUnlockBuy();
		}
		else if (actId == 2)
		{
			// The receiver gets the cancel action before the panel removes itself.
			this.receiver.onAction(this.cancelAction);
			this.getScene().removePanel(this);
			this.getScene().getMgr().getGame().getCollector().onUnlockCancel();
		}
		else if (actId == 3)
		{
			this.unlockAlg = new CUnlockAlg((CDarkScene)this.getScene(), this, this.unlockPurseId, true);
		}
	}

	public override void onConsoleHelp(LinkedList<string> helps)
	{
		this.addHelp(helps, "buyfull", "buy full version");
	}

	/// <summary>
	/// The buyfull console command reports success to the receiver and closes the panel without
	/// setting the store's unlock flag.
	/// </summary>
	public override bool onConsole(CCommand cmd)
	{
		bool flag = base.onConsole(cmd);
		if (cmd.isEqual("buyfull"))
		{
			this.receiver.onAction(this.successAction);
			this.getScene().removePanel(this);
			return true;
		}
		return flag;
	}

	public void onPurseSuccess()
	{
		this.successBuy = true;
	}

	public void onPurseMessage(CMessage msg)
	{
		// Centers the message on screen and places it one unit lower in z than the panel.
		msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
		msg.setPositeZ(this.getPositeZ() - 1f);
		msg.setCamera(this.getScene().getGuiCamera());
	}

	public void onPurseEnd()
	{
		// The algorithm is dropped whatever the outcome; after a failed purchase the panel stays
		// open.
		this.unlockAlg.release();
		this.unlockAlg = null;
		if (this.successBuy)
		{
			// The unlock is saved before the receiver's success action runs and before the panel
			// is removed.
			this.getScene().getMgr().getGame().getStore().unlockFullVersion = true;
			this.getScene().getMgr().getGame().save(true);
			this.receiver.onAction(this.successAction);
			this.getScene().removePanel(this);
			this.getScene().getMgr().getGame().getCollector().onUnlockSuccess();
			this.getScene().getLevel().changeSpecs(30);
		}
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		// Placement is skipped while back is still null.
		if (this.back != null)
		{
			this.back.setPosite(newPosite);
			this.btnBuy.setPosite(newPosite.x, newPosite.y, newPosite.z - 0.01f);
			// Cancel and alreadyBtn are placed from the screen size, not from the panel position,
			// and alreadyText is then centered on alreadyBtn.
			this.btnCancel.setPosite(Render.getWidth() - this.btnCancel.getSizeX(), Render.getHeight() - this.btnCancel.getSizeY(), newPosite.z - 0.01f);
			this.alreadyBtn.setPosite(-this.alreadyBtn.getMinX() + this.alreadyBtn.getSizeY() * 0.33f, Render.getHeight() - this.alreadyBtn.getMaxY() - this.alreadyBtn.getSizeY() * 0.33f, newPosite.z - 0.01f);
			this.alreadyText.setPosite(this.alreadyBtn.getPositeX() + this.alreadyBtn.getCenterX() - this.alreadyText.getCenterX(), this.alreadyBtn.getPositeY() + this.alreadyBtn.getCenterY() - this.alreadyText.getCenterY(), newPosite.z - 0.02f);
			if (getScene().getMgr().getFonts().isStandart())
			{
				// The text's y depends on the font, at 0.195 or 0.2 of the panel height above its
				// min Y.
				this.text.setPosite(newPosite.x - this.text.getCenterX(), newPosite.y + this.getMinY() + this.getSizeY() * 0.195f, newPosite.z - 0.01f);
			}
			else
			{
				this.text.setPosite(newPosite.x - this.text.getCenterX(), newPosite.y + this.getMinY() + this.getSizeY() * 0.2f, newPosite.z - 0.01f);
			}
		}
		base.onChangePosite(ref newPosite);
	}
}
