/// <summary>
/// A tower that starts a queue chain. Its reload comes from its shell's data; none of its fields
/// is read from the section.
/// </summary>
public class CQueueActiveTowerData : CStayTowerData
{
	public string shellData;
	public int atackAnimFront;
	public int atackAnimBack;
	public int atackFrame;
	public int positeFrameFront;
	public int positeFrameBack;

	public CQueueActiveTowerData()
	{
	}
}
