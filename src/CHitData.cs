/// <summary>
/// A hit spark. None of its fields is read from the section.
/// </summary>
public class CHitData : CPartyData
{
	public int anim;
	public bool rotate;

	public CHitData()
	{
	}
}
