using UnityEngine;

/// <summary>
/// Teaches the tower choice panel (CSelTowers): a tap on a tower moves it between the level's five
/// slots at the top and the cells below. It ends at the player's first touch and is not shown again.
/// </summary>
public class CTowerSlotTutorial : CTutorial
{
	public CTowerSlotTutorial(CLevel level) : base(level)
	{
		// The panel sits in the middle of the screen; the pointer shows its top slots.
		showHint("tutorial_tower_slot", new Vector2(Render.getHalfWidth(), Render.getHalfHeight()));
	}

	public override void process()
	{
		base.process();

		if (Fwk.getTouch().isDown()) {
			getLevel().getGame().getTutors().towerSlot = true;
			complete(true);
		}
	}
} // CTowerSlotTutorial
