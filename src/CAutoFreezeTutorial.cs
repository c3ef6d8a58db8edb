using UnityEngine;

/// <summary>
/// Teaches the freeze bonus' auto mode when creeps near the cup and gold is short: points at the
/// freeze button until the auto mode is on. Done once, it is not shown again.
/// </summary>
public class CAutoFreezeTutorial : CTutorial
{
	public CAutoFreezeTutorial(CLevel level) : base(level)
	{
	}

	public override void process()
	{
		base.process();

		CBonusButton button = getLevel().getGui().getBonuses().findButton(typeof(CFreezeBonus));

		if (getLevel().getModesMgr().isFreezeEnabled()) {
			getLevel().getGame().getTutors().autoFire = true;
			complete(true);
		}
		else if (button == null)
			complete(false);
		else
			showHint("tutorial_autofire", button.getPosite2() + new Vector2(button.getCenterX(), button.getMaxY()));
	}
} // CAutoFreezeTutorial
