/// <summary>
/// Data of a party: its sprite sheet and texture, set by DB.init.
/// </summary>
public class CPartyData : CData
{
	public string spriteName;
	public string texName;

	public CPartyData()
	{
	}
}
