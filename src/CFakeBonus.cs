using System.Collections.Generic;

/// <summary>
/// A fake cup on the free hex farthest from the cup that creeps can reach, not a wave's start: they
/// walk to it until it is dumped.
/// </summary>
public class CFakeBonus : CBonus
{
	private const float RELOAD_TIME = 40f;

	public CFakeBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		CHexes grid = getLevel().getGrid();
		SHex cup = getLevel().getCupHex();
		SHex best = cup;
		float maxDistance = 0f;
		LinkedList<SHex> starts = getLevel().getWavesMgr().getStarts();

		for (int x = 0; x < grid.getCountX(); x++)
		{
			for (int y = 0; y < grid.getCountY(x); y++)
			{
				SHex hex = new SHex(x, y);
				if (!grid.isBlocked(hex) && grid.getPartys(hex).Count == 0 && hex.getDistance(cup) > maxDistance &&
					!starts.Contains(hex) &&
					grid.calcPath(cup, hex, new LinkedList<SHex>(), E_SEARCH.SIMPLE))
				{
					maxDistance = hex.getDistance(cup);
					best = hex;
				}
			}
		}

		if (best != cup)
		{
			CFakeCup fakeCup = new CFakeCup(getLevel(), "fake_cup");
			fakeCup.setPosite2(grid.fromHex(best));
			fakeCup.activate();
			getLevel().restartMoves();
		}

		getLevel().getModesMgr().startBonus(GetType(), 0f, RELOAD_TIME);
	}
}
