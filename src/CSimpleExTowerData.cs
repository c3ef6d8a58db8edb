/// <summary>
/// A simple tower with four attack directions. None of its fields is read from the section.
/// </summary>
public class CSimpleExTowerData : CSimpleTowerData
{
	public int atackAnimFront2;
	public int atackAnimBack2;
	public int positeFrameFront2;
	public int positeFrameBack2;

	public CSimpleExTowerData()
	{
	}
}
