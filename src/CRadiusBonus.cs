using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A meteor shower on the creep nearest the cup: the main meteor kills the creeps in its radius
/// (bosses only take damage), the others fall around it for show.
/// </summary>
public class CRadiusBonus : CBonus
{
	private const float RADIUS = 1.5f;
	private const float BOSS_DAMAGE = 50f;
	private const int METEORS_COUNT = 6;
	private const float RELOAD_TIME = 30f;

	public CRadiusBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		Vector2 cup = getLevel().getGrid().fromHex(getLevel().getCupHex());
		// With no creep on the field the shower falls on the cup.
		Vector2 target = cup;
		float minDistance = float.MaxValue;

		for (LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.CREEP).First; node != null; node = node.Next)
		{
			CCreep creep = (CCreep)node.Value;
			if (!creep.isReleased() && !creep.isDied() && (creep.getPosite2() - cup).magnitude < minDistance)
			{
				minDistance = (creep.getPosite2() - cup).magnitude;
				target = creep.getPosite2();
			}
		}

		CMeteor meteor = new CMeteor(getLevel(), "meteor");
		meteor.run(target, RADIUS, BOSS_DAMAGE, true, false);
		meteor.activate();

		for (int i = 0; i < METEORS_COUNT; i++)
		{
			meteor = new CMeteor(getLevel(), "meteor");
			meteor.run(target, RADIUS, 0f, false, false);
			meteor.activate();
		}

		getLevel().getModesMgr().startBonus(GetType(), 0f, RELOAD_TIME);
	}
}
