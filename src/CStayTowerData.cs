/// <summary>
/// Data of a tower with a stay animation, which is not read from the section.
/// </summary>
public class CStayTowerData : CBlockTowerData
{
	public int stayAnim;

	public CStayTowerData()
	{
	}
}
