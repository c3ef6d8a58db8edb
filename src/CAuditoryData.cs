/// <summary>
/// Adds stand and smile animation time ranges and an array of viewer entries to the party data;
/// this class parses nothing itself.
/// </summary>
public class CAuditoryData : CPartyData {
	public float minStayAnimTime;
	public float maxStayAnimTime;
	public float minSmileAnimTime;
	public float maxSmileAnimTime;
	public SViewerData[] viewers;
	
	public CAuditoryData() {
	}
}
