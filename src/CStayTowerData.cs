/// <summary>
/// Data of a tower with a stay animation.
/// </summary>
public class CStayTowerData : CBlockTowerData
{
	public CStayTowerData()
	{
	}
}
