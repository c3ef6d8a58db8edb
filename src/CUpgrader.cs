/*
 * Shows two buttons and their price tickets over one tower at a time. setTarget builds them at the
 * tower's screen position on the GUI camera, and resetTarget releases them. A null target means
 * nothing is shown. A button press first closes the upgrader, then upgrades the tower (if it still
 * can be and the level has the gold) or sells it. process closes the upgrader when its tower has
 * been released elsewhere.
 */
using UnityEngine;

/// <summary>
/// Upgrade and sell buttons beside the chosen tower, with the upgrade price and the sell refund.
/// </summary>
public class CUpgrader : CObject, IActionsReceiver, ITouchHierarchi
{
	private const int ACTION_UPGRADE = 1;
	private const int ACTION_SELL = 2;
	private const float Z = -1f;

	private CTowersGui towers;
	/// <summary>
	/// Tower being shown, or null. The buttons and tickets exist only while it is set.
	/// </summary>
	private CTower target;
	private CButton btnUpgrade;
	private CButton btnSell;
	private CTicket upgradeTicket;
	private CTicket sellTicket;

	public CUpgrader(CTowersGui _towers)
	{
		towers = _towers;
	}

	public override void release()
	{
		base.release();

		resetTarget();
	}

	public CTower getTarget()
	{
		return target;
	}

	public void setTarget(CTower tower)
	{
		// Releases the parts built for any earlier tower, so calling setTarget again does not leak
		// them.
		resetTarget();
		target = tower;

		CDarkScene scene = towers.getGui().getScene();
		Vector2 posite = towers.getGui().getLevel().hexToScreen(target.getHex());

		// Upgrade to the upper left of the tower, sell to the upper right.
		btnUpgrade = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, DB.CLICK_FAIL_SND, this, ACTION_UPGRADE, -1, 25, 25, 25);
		btnUpgrade.setCamera(scene.getGuiCamera());
		btnUpgrade.setPosite(posite.x - 50f - btnUpgrade.getCenterX(), posite.y + 60f - btnUpgrade.getCenterY(), Z);
		btnUpgrade.enableTouch();

		btnSell = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, ACTION_SELL, -1, 26, 26, 26);
		btnSell.setCamera(scene.getGuiCamera());
		btnSell.setPosite(posite.x + 50f - btnSell.getCenterX(), posite.y + 60f - btnSell.getCenterY(), Z);
		btnSell.enableTouch();

		// The sell ticket shows half the tower's gold, using integer division: 75 shows 37.
		sellTicket = new CTicket(scene, target.getGold() / 2, true);
		sellTicket.setCamera(scene.getGuiCamera());
		sellTicket.setPosite(posite.x + 50f, posite.y + 60f - btnSell.getSizeY() * 0.5f, Z - 0.01f);

		if (target.isUpgradable())
		{
			upgradeTicket = new CTicket(scene, target.getUpgradeGold(), true);
			upgradeTicket.setCamera(scene.getGuiCamera());
			upgradeTicket.setPosite(posite.x - 50f, posite.y + 60f - btnUpgrade.getSizeY() * 0.5f, Z - 0.01f);
		}
		else
			btnUpgrade.disableActive();
	}

	public void resetTarget()
	{
		// Returns at once when nothing is shown, so release and repeated calls do nothing.
		if (target == null)
			return;

		target = null;
		btnUpgrade.release();
		btnSell.release();
		sellTicket.release();

		if (upgradeTicket != null)
		{
			upgradeTicket.release();
			upgradeTicket = null;
		}
	}

	public void process()
	{
		// A tower gone meanwhile (lifted, sold by other means) closes the upgrader.
		if (target != null && target.isReleased())
			resetTarget();
	}

	public void draw()
	{
		if (target == null)
			return;

		btnUpgrade.draw();
		btnSell.draw();
		sellTicket.draw();

		if (upgradeTicket != null)
			upgradeTicket.draw();
	}

	public bool isTouchEnabled()
	{
		return towers.isTouchEnabled();
	}

	public void onAction(int actId)
	{
		// The tower is kept aside because resetTarget below nulls target and releases the buttons
		// before the action runs.
		CTower tower = target;
		CLevel level = towers.getGui().getLevel();

		resetTarget();

		if (actId == ACTION_UPGRADE)
		{
			// Checked again when pressed, since the gold may have changed after the panel opened.
			if (tower.isUpgradable() && level.isHaveGold(tower.getUpgradeGold()))
			{
				level.changeGold(-tower.getUpgradeGold());
				tower.upgrade();
			}
			else
				Fwk.getSndMgr().playSound(DB.CLICK_FAIL_SND);
		}
		else if (actId == ACTION_SELL)
			tower.sell();
	}
}
