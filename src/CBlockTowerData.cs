/// <summary>
/// Adds a single frame index to tower data; this class parses nothing itself.
/// </summary>
public class CBlockTowerData : CTowerData {
	public int blockFrame;
	
	public CBlockTowerData() {
	}
}
