/// <summary>
/// Data of a party that stands on the grid.
/// </summary>
public class CGridPartyData : CPartyData
{
	public CGridPartyData()
	{
	}
}
