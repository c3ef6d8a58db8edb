/// <summary>
/// Decoy cup of the fake bonus: while it stands, creeps walk to it instead of the cup. The first
/// creep to reach it dumps it, and the creeps turn back to the real cup.
/// </summary>
public class CFakeCup : CGridParty
{
	public CFakeCup(CLevel _level, string dataName) : base(_level, dataName)
	{
		setGraphics(_level.getFrontGraphics());
		setAnim(getData<CCupData>().mainAnim);
		playAnim(true);
	}

	public override E_PARTY getType()
	{
		return E_PARTY.SINGLETON;
	}

	public void dump()
	{
		if (!isReleased())
		{
			release();
			getLevel().restartMoves();
		}
	}
}
