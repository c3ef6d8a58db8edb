/*
 * Bonus that gives every live creep its own snowball freezing it for FREEZE_TIME, then starts its
 * reload of RELOAD_TIME through the level's modes manager.
 */
using System.Collections.Generic;

/// <summary>
/// A snowball falls on every live creep and freezes it.
/// </summary>
public class CFreezeBonus : CBonus
{
	private const float FREEZE_TIME = 5f;
	private const float RELOAD_TIME = 30f;

	public CFreezeBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		for (LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.CREEP).First; node != null; node = node.Next)
		{
			CCreep creep = (CCreep)node.Value;
			// Released or already dead creeps still in the list get no snowball.
			if (!creep.isReleased() && !creep.isDied())
			{
				CSnowball snowball = new CSnowball(getLevel(), "snowball");
				snowball.run(creep, FREEZE_TIME);
				snowball.activate();
			}
		}

		getLevel().getModesMgr().startBonus(GetType(), 0f, RELOAD_TIME);
	}
}
