/// <summary>
/// Adds animation and TNT frame indices to grid party data; this class parses nothing itself.
/// </summary>
public class CCupData : CGridPartyData {
	public int mainAnim;
	public int beautyAnim;
	public int tnt1Frame;
	public int tnt2Frame;
	public int tnt3Frame;
	
	public CCupData() {
	}
}
