using UnityEngine;

/// <summary>
/// Panel where tower icons move between top slots (chosen) and bottom cells (not chosen). A tap on
/// an icon sends it up to the first free top slot or back down to its cell; the icons glide there.
/// The subclass builds back, moveds, slots and selectText; action 2 is the confirm button.
/// </summary>
public class CSelPanel : CPanel, IActionsReceiver, ITouchHierarchi
{
	public const int ACTION_CONFIRM = 2;
	public const int ACTION_MOVED = 3;

	private const int CONFIRM_FRAME = 18;

	public class CSlot
	{
		/// <summary>
		/// Offset of an icon placed here from the panel's position.
		/// </summary>
		public Vector2 delta;
	}

	public class CBottomSlot : CSlot
	{
		public CSprite icon;
	}

	public enum E_STATE
	{
		UP,
		DOWN,
		LOCKED,
		MOVE_UP,
		MOVE_DOWN
	}

	public class CMoved
	{
		public SMakeObjectData data;
		public CTapButton icon;
		public CTicket label;
		/// <summary>
		/// Current offset of the icon; it moves to slot.delta.
		/// </summary>
		public Vector2 delta;
		public CSlot slot;
		public E_STATE state;
	}

	protected CSprite back;
	protected CMoved[] moveds;
	protected CSlot[] topSlots;
	protected CBottomSlot[] bottomSlots;
	protected CStaticText selectText;

	private CTextButton btnConfirm;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CSelPanel(CLevelScene scene) : base(scene)
	{
		btnConfirm = new CTextButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, scene.getFont1(), this,
		                             ACTION_CONFIRM, -1, CONFIRM_FRAME, CONFIRM_FRAME, CONFIRM_FRAME);
		btnConfirm.setCamera(scene.getGuiCamera());
		btnConfirm.getText().setHorAlign(E_HALIGN.MIDDLE);
		btnConfirm.getText().setVerAlign(E_VALIGN.MIDDLE);
		btnConfirm.getText().setColor(Color.white);
		btnConfirm.getText().setText(scene.getMgr().getText("ok"));
		btnConfirm.setTextDelta(btnConfirm.getCenterX(), btnConfirm.getCenterY(), 0);
		btnConfirm.enableTouch();
	}

	public override void release()
	{
		base.release();

		btnConfirm.release();
		back.release();
		selectText.release();
		for (int i = 0; i < moveds.Length; ++i) {
			moveds[i].icon.release();
			moveds[i].label.release();
		}
		for (int i = 0; i < bottomSlots.Length; ++i)
			bottomSlots[i].icon.release();
	}

	public override void draw()
	{
		base.draw();

		back.draw();
		for (int i = 0; i < bottomSlots.Length; ++i)
			bottomSlots[i].icon.draw();
		for (int i = 0; i < moveds.Length; ++i) {
			moveds[i].icon.draw();
			// The price shows only on towers still to buy.
			if (moveds[i].state == E_STATE.LOCKED)
				moveds[i].label.draw();
		}
		selectText.draw();
		btnConfirm.draw();
	}

	/// <summary>
	/// Glides moving icons to their slots, at two panel widths a second, and frees the icons of
	/// towers bought meanwhile.
	/// </summary>
	public override void process()
	{
		base.process();

		bool moved = false;
		float step = back.getSizeX() * 2f * Timer.delta;

		for (int i = 0; i < moveds.Length; ++i) {
			CMoved m = moveds[i];
			// A tower bought meanwhile (in the item panel over this one) can be chosen now.
			if (m.state == E_STATE.LOCKED && getScene().getMgr().getStore().getUnlockedTowers().Contains(m.data.dataName)) {
				m.state = E_STATE.DOWN;
				m.icon.enableActive();
			}
			else if (m.state == E_STATE.MOVE_UP || m.state == E_STATE.MOVE_DOWN) {
				Vector2 path = m.slot.delta - m.delta;
				if (path.magnitude <= step) {
					m.delta = m.slot.delta;
					m.state = m.state == E_STATE.MOVE_UP ? E_STATE.UP : E_STATE.DOWN;
				}
				else
					m.delta += path.normalized * step;
				moved = true;
			}
		}

		if (moved)
			repeatPosite();
	}

	public override Vector3 getSize()
	{
		return back.getSize();
	}

	public override Vector3 getMin()
	{
		return back.getMin();
	}

	/// <summary>
	/// ACTION_MOVED + j is a tap on icon j: a chosen tower goes back to its cell, another one to the
	/// first free top slot (none free: it stays).
	/// </summary>
	public virtual void onAction(int actId)
	{
		int j = actId - ACTION_MOVED;
		if (j < 0 || j >= moveds.Length)
			return;

		CMoved m = moveds[j];
		if (m.state == E_STATE.UP || m.state == E_STATE.MOVE_UP) {
			m.slot = bottomSlots[j];
			m.state = E_STATE.MOVE_DOWN;
		}
		else if (m.state == E_STATE.DOWN || m.state == E_STATE.MOVE_DOWN) {
			CSlot free = findFreeTopSlot();
			if (free != null) {
				m.slot = free;
				m.state = E_STATE.MOVE_UP;
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private CSlot findFreeTopSlot()
	{
		for (int k = 0; k < topSlots.Length; ++k) {
			bool busy = false;
			for (int i = 0; i < moveds.Length; ++i)
				if (moveds[i].slot == topSlots[k] && (moveds[i].state == E_STATE.UP || moveds[i].state == E_STATE.MOVE_UP))
					busy = true;
			if (busy == false)
				return topSlots[k];
		}
		return null;
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		// Layout starts once the scene places the built panel.
		if (back == null)
			return;

		back.setPosite(newPosite);

		for (int i = 0; i < bottomSlots.Length; ++i)
			bottomSlots[i].icon.setPosite(newPosite.x + bottomSlots[i].delta.x, newPosite.y + bottomSlots[i].delta.y, newPosite.z - 0.01f);

		for (int i = 0; i < moveds.Length; ++i) {
			CTapButton icon = moveds[i].icon;
			icon.setPosite(newPosite.x + moveds[i].delta.x, newPosite.y + moveds[i].delta.y, newPosite.z - 0.02f);
			// The price sits at the lower right of the icon.
			moveds[i].label.setPosite(icon.getPositeX() + icon.getMinX() + icon.getSizeX() * 0.75f,
			                          icon.getPositeY() + icon.getMinY() + icon.getSizeY() * 0.2f, newPosite.z - 0.03f);
		}

		btnConfirm.setPosite(newPosite.x - btnConfirm.getCenterX(),
		                     newPosite.y + back.getMinY() + btnConfirm.getSizeY() * 0.6f - btnConfirm.getCenterY(), newPosite.z - 0.01f);
	}
} // CSelPanel
