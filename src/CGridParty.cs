using UnityEngine;

/// <summary>
/// A party standing on the grid: it follows its hex as it moves and, once activated, is listed on
/// that hex in the level's grid until it is released.
/// </summary>
public class CGridParty : CParty, IGridParty
{
	private SHex hex;

	public CGridParty(CLevel _level, string dataName) : base(_level, dataName)
	{
		hex = getGrid().toHex(getPosite2());
	}

	public override void activate()
	{
		base.activate();

		getGrid().addParty(this, hex);
	}

	public override void release()
	{
		if (!isReleased())
		{
			base.release();

			if (isActivated())
				getGrid().removeParty(this, hex);
		}
	}

	public SHex getHex()
	{
		return hex;
	}

	public int getHexX()
	{
		return hex.x;
	}

	public int getHexY()
	{
		return hex.y;
	}

	public virtual bool isBuildBlock()
	{
		return true;
	}

	protected CHexes getGrid()
	{
		return getLevel().getGrid();
	}

	/// <summary>
	/// Called once the party stands on a new hex; getHex already returns it.
	/// </summary>
	protected virtual void onChangeHex(ref SHex newHex)
	{
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		SHex newHex = getGrid().toHex(newPosite);
		if (newHex != hex)
		{
			if (isActivated() && !isReleased())
			{
				getGrid().removeParty(this, hex);
				getGrid().addParty(this, newHex);
			}

			hex = newHex;
			onChangeHex(ref newHex);
		}
	}
}
