/// <summary>
/// A liftable tower that stands in its stay animation between its actions.
/// </summary>
public class CStayTower : CBlockTower
{
	public CStayTower(CLevel _level, string dataName) : base(_level, dataName)
	{
		makeStay();
	}

	/// <summary>
	/// Back to the looped stay animation (animation 0); the facing is kept.
	/// </summary>
	protected void makeStay()
	{
		setAnim(0);
		playAnim(true);
	}
}
