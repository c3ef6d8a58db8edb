using System.Collections.Generic;

/// <summary>
/// Links of the level's queue towers: a tower reaches every passive tower within its radius. A
/// tower throws at a creep in its own radius, else along the shortest chain of passive towers
/// that ends at one with a creep in reach.
/// </summary>
public class CQueueGraph
{
	private CLevel level;
	private LinkedList<CQueueTower> towers;
	private Dictionary<CQueueTower, LinkedList<CQueuePassiveTower>> links;
	/// <summary>
	/// Creep found in each tower's radius this round of tower processing (null = none).
	/// </summary>
	private Dictionary<CQueueTower, CCreep> calcedCreeps;

	public CQueueGraph(CLevel _level)
	{
		level = _level;
		towers = new LinkedList<CQueueTower>();
		calcedCreeps = new Dictionary<CQueueTower, CCreep>();
	}

	public void addTower(CQueueTower tower)
	{
		towers.AddLast(tower);
		links = null;
	}

	public void removeTower(CQueueTower tower)
	{
		towers.Remove(tower);
		calcedCreeps.Remove(tower);
		links = null;
	}

	public void moveTower()
	{
		links = null;
	}

	public void resetCalcedCreeps()
	{
		calcedCreeps.Clear();
	}

	public void findTarget(CQueueTower tower, out CCreep creep, out CQueuePassiveTower passive)
	{
		passive = null;
		creep = getCreep(tower);
		if (creep != null)
		{
			return;
		}

		if (links == null)
		{
			calcLinks();
		}

		// Breadth-first over the links; first[p] is the passive tower of the first hop towards p.
		Dictionary<CQueueTower, CQueuePassiveTower> first = new Dictionary<CQueueTower, CQueuePassiveTower>();
		LinkedList<CQueueTower> queue = new LinkedList<CQueueTower>();
		first[tower] = null;
		queue.AddLast(tower);
		while (queue.Count > 0)
		{
			CQueueTower cur = queue.First.Value;
			queue.RemoveFirst();
			if (!links.ContainsKey(cur))
			{
				continue;
			}

			foreach (CQueuePassiveTower next in links[cur])
			{
				if (first.ContainsKey(next) || next.isBlocked())
				{
					continue;
				}

				first[next] = first[cur] ?? next;
				if (getCreep(next) != null)
				{
					passive = first[next];
					return;
				}
				queue.AddLast(next);
			}
		}
	}

	private CCreep getCreep(CQueueTower tower)
	{
		CCreep creep;
		if (!calcedCreeps.TryGetValue(tower, out creep) || (creep != null && (creep.isDied() || creep.isReleased())))
		{
			creep = (CCreep)level.getGrid().findTarget(tower.getRadius(), new CFindCreep(tower.getPosite2()));
			calcedCreeps[tower] = creep;
		}
		return creep;
	}

	/// <summary>
	/// Each tower's reachable passive towers, nearest first.
	/// </summary>
	private void calcLinks()
	{
		links = new Dictionary<CQueueTower, LinkedList<CQueuePassiveTower>>();
		foreach (CQueueTower tower in towers)
		{
			List<CQueuePassiveTower> reached = new List<CQueuePassiveTower>();
			foreach (CQueueTower other in towers)
			{
				if (other != tower && other is CQueuePassiveTower &&
					(other.getPosite2() - tower.getPosite2()).magnitude <= tower.getRadius() * level.getGrid().getHexLength())
				{
					reached.Add((CQueuePassiveTower)other);
				}
			}
			reached.Sort((a, b) => (a.getPosite2() - tower.getPosite2()).magnitude.CompareTo((b.getPosite2() - tower.getPosite2()).magnitude));
			links[tower] = new LinkedList<CQueuePassiveTower>(reached);
		}
	}
}
