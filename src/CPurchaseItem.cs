
/// <summary>
/// One in-app purchase of the user config: its store id, its price in dollars and the specs it
/// gives.
/// </summary>
public class CPurchaseItem
{
	public string id;
	public float dollars;
	public int specs;
}
