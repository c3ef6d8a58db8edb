using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's hex grid and its path graph. Columns run along x, rows along y; odd columns are
/// shifted half a row up and hold one row fewer. Each hex keeps the grid parties standing on it.
/// A hex is walkable unless it is rock or a tower blocks it; only free hexes take towers.
/// </summary>
public class CHexes
{
	public const byte FREE = 0;
	public const byte ROCK = 2;

	private const float HEX_LENGTH_960 = 64f;
	/// <summary>
	/// Cost per hex length of distance from the straight line between the ends: among paths of
	/// equal length the straightest wins.
	/// </summary>
	private const float STRAIGHT_KOEF = 0.001f;
	/// <summary>
	/// A jump costs a little less than the walk it replaces, so a jumper jumps where it can.
	/// </summary>
	private const float JUMP_GAIN = 0.01f;

	/// <summary>
	/// SHex units (column spacing 3, row spacing 2*sqrt(3)) per hex length.
	/// </summary>
	private static readonly float UNITS = Mathf.Sqrt(12f);

	private int countX;
	private int countY;
	private byte[,] cells;
	private bool[,] blocked;
	private float[,] weights;
	private LinkedList<IGridParty>[,] partys;
	private LinkedList<CTower> towers;

	private float hexLength;
	private Vector2 origin;

	public CHexes(int _countX, int _countY, byte[,] _cells)
	{
		countX = _countX;
		countY = _countY;
		cells = _cells;
		blocked = new bool[countX, countY];
		weights = new float[countX, countY];
		partys = new LinkedList<IGridParty>[countX, countY];
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < countY; y++)
			{
				partys[x, y] = new LinkedList<IGridParty>();
			}
		}
		towers = new LinkedList<CTower>();

		// The grid is centred on the screen.
		hexLength = HEX_LENGTH_960 * DB.getKoef();
		float unit = hexLength / UNITS;
		origin.x = (Render.getWidth() - (3 * (countX - 1) + 4) * unit) / 2;
		origin.y = (Render.getHeight() - 2 * countY * Mathf.Sqrt(3f) * unit) / 2;
	}

	public float getHexLength()
	{
		return hexLength;
	}

	/// <summary>
	/// Distance between the centres of two rows.
	/// </summary>
	public float getHexHeight()
	{
		return hexLength;
	}

	public int getCountX()
	{
		return countX;
	}

	public int getCountY(int column)
	{
		return column % 2 == 0 ? countY : countY - 1;
	}

	public bool isHexExists(SHex hex)
	{
		return hex.x >= 0 && hex.x < countX && hex.y >= 0 && hex.y < getCountY(hex.x);
	}

	public byte getCell(SHex hex)
	{
		return cells[hex.x, hex.y];
	}

	public Vector2 fromHex(SHex hex)
	{
		float unit = hexLength / UNITS;
		float y = hex.x % 2 == 0 ? 2 * hex.y + 1 : 2 * hex.y + 2;
		return origin + new Vector2((hex.x * 3 + 2) * unit, y * Mathf.Sqrt(3f) * unit);
	}

	/// <summary>
	/// The hex whose centre is nearest; it may lie outside the grid.
	/// </summary>
	public SHex toHex(Vector2 posite)
	{
		float unit = hexLength / UNITS;
		Vector2 p = (posite - origin) / unit;
		int column = Mathf.RoundToInt((p.x - 2) / 3);

		SHex best = new SHex(column, 0);
		float bestDistance = -1;
		for (int x = column - 1; x <= column + 1; x++)
		{
			SHex hex = new SHex(x, Mathf.RoundToInt((p.y / Mathf.Sqrt(3f) - (x % 2 == 0 ? 1 : 2)) / 2));
			float distance = (fromHex(hex) - posite).magnitude;
			if (bestDistance < 0 || distance < bestDistance)
			{
				best = hex;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Parties standing on the hex; a hex outside the grid has none.
	/// </summary>
	public LinkedList<IGridParty> getPartys(SHex hex)
	{
		if (isHexExists(hex))
		{
			return partys[hex.x, hex.y];
		}
		return new LinkedList<IGridParty>();
	}

	public void addParty(IGridParty party, SHex hex)
	{
		if (isHexExists(hex))
		{
			partys[hex.x, hex.y].AddLast(party);
		}
	}

	public void removeParty(IGridParty party, SHex hex)
	{
		if (isHexExists(hex))
		{
			partys[hex.x, hex.y].Remove(party);
		}
	}

	/// <summary>
	/// The actual target of the finder with the lowest priority within radiusHexes of its position.
	/// </summary>
	public IGridParty findTarget(float radiusHexes, CGridFinder finder)
	{
		IGridParty result = null;
		float priority = 0;
		foreach (IGridParty party in findAllTargets(radiusHexes, finder))
		{
			finder.setTarget(party);
			if (result == null || finder.getTargetPriority() < priority)
			{
				result = party;
				priority = finder.getTargetPriority();
			}
		}
		return result;
	}

	/// <summary>
	/// Every actual target of the finder within radiusHexes: by its own position with high
	/// accuracy, else by the centre of its hex.
	/// </summary>
	public LinkedList<IGridParty> findAllTargets(float radiusHexes, CGridFinder finder)
	{
		LinkedList<IGridParty> result = new LinkedList<IGridParty>();
		float radius = radiusHexes * hexLength;
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < getCountY(x); y++)
			{
				SHex hex = new SHex(x, y);
				float hexDistance = (fromHex(hex) - finder.getPosite2()).magnitude;
				if (hexDistance > radius + hexLength)
				{
					continue;
				}

				foreach (IGridParty party in partys[x, y])
				{
					finder.setTarget(party);
					if (finder.isTargetActual() &&
						(finder.isHighAccuracy() ? finder.getDistance() <= radius : hexDistance <= radius))
					{
						result.AddLast(party);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Not walkable: outside the grid, rock, or under a tower.
	/// </summary>
	public bool isBlocked(SHex hex)
	{
		return !isHexExists(hex) || cells[hex.x, hex.y] == ROCK || blocked[hex.x, hex.y];
	}

	/// <summary>
	/// The tower's hex becomes unwalkable. update recomputes the WEIGHTS field (every caller asks for it).
	/// </summary>
	public void block(CTower tower, bool update)
	{
		setBlocked(tower.getHex(), true);
		towers.AddLast(tower);
		if (update)
		{
			calcWeights();
		}
	}

	public void unblock(CTower tower, bool update)
	{
		setBlocked(tower.getHex(), false);
		towers.Remove(tower);
		if (update)
		{
			calcWeights();
		}
	}

	public void setBlocked(SHex hex, bool _blocked)
	{
		if (isHexExists(hex))
		{
			blocked[hex.x, hex.y] = _blocked;
		}
	}

	/// <summary>
	/// Cheapest path by hex-centre distance; outPath gets every hex from from to to, both included.
	/// The start and the goal may themselves be blocked.
	/// </summary>
	public bool calcPath(SHex from, SHex to, LinkedList<SHex> outPath, E_SEARCH mode)
	{
		if (!isHexExists(from) || !isHexExists(to))
		{
			return false;
		}

		float[,] cost = new float[countX, countY];
		SHex[,] prev = new SHex[countX, countY];
		bool[,] done = new bool[countX, countY];
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < countY; y++)
			{
				cost[x, y] = -1;
			}
		}
		cost[from.x, from.y] = 0;

		while (true)
		{
			// Dijkstra over at most countX*countY hexes: take the cheapest open one.
			SHex cur = from;
			float curCost = -1;
			for (int x = 0; x < countX; x++)
			{
				for (int y = 0; y < getCountY(x); y++)
				{
					if (!done[x, y] && cost[x, y] >= 0 && (curCost < 0 || cost[x, y] < curCost))
					{
						cur = new SHex(x, y);
						curCost = cost[x, y];
					}
				}
			}
			if (curCost < 0)
			{
				return false;
			}
			if (cur == to)
			{
				break;
			}
			done[cur.x, cur.y] = true;

			for (int i = 0; i < 6; i++)
			{
				SHex next = cur.getNeight(i);
				relax(cur, next, from, to, 1, mode, cost, prev, done);

				if (mode == E_SEARCH.JUMPS)
				{
					// A jump goes two hexes straight on, or between two blocked neighbours.
					relax(cur, next.getNeight(i), from, to, 2 - JUMP_GAIN, mode, cost, prev, done);
					int j = (i + 1) % 6;
					if (isBlocked(next) && isBlocked(cur.getNeight(j)))
					{
						relax(cur, next.getNeight(j), from, to, Mathf.Sqrt(3f) - JUMP_GAIN, mode, cost, prev, done);
					}
				}
			}
		}

		outPath.Clear();
		for (SHex hex = to; hex != from; hex = prev[hex.x, hex.y])
		{
			outPath.AddFirst(hex);
		}
		outPath.AddFirst(from);
		return true;
	}

	private void relax(SHex cur, SHex next, SHex from, SHex to, float length, E_SEARCH mode, float[,] cost, SHex[,] prev, bool[,] done)
	{
		if (!isHexExists(next) || done[next.x, next.y] || (next != to && isBlocked(next)))
		{
			return;
		}

		Vector2 line = fromHex(to) - fromHex(from);
		Vector2 side = fromHex(next) - fromHex(from);
		float offLine = line.magnitude > 0 ? Mathf.Abs(line.x * side.y - line.y * side.x) / line.magnitude / hexLength : 0;
		float nextCost = cost[cur.x, cur.y] + length + STRAIGHT_KOEF * offLine;
		if (mode == E_SEARCH.WEIGHTS)
		{
			nextCost += length * weights[next.x, next.y];
		}
		if (cost[next.x, next.y] < 0 || nextCost < cost[next.x, next.y])
		{
			cost[next.x, next.y] = nextCost;
			prev[next.x, next.y] = cur;
		}
	}

	/// <summary>
	/// Each hex weighs the sum of getWeightKoef of the towers whose radius covers it.
	/// </summary>
	private void calcWeights()
	{
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < countY; y++)
			{
				weights[x, y] = 0;
				foreach (CTower tower in towers)
				{
					if (tower.getHex().getDistance(x, y) / UNITS <= tower.getRadius())
					{
						weights[x, y] += tower.getWeightKoef();
					}
				}
			}
		}
	}
}
