using System;

/// <summary>
/// A tower that throws one shell at a creep each reload. The shell's class and data, the
/// animations and frames are set by DB.init, not read from the section.
/// </summary>
public class CSimpleTowerData : CStayTowerData
{
	public Type shellType;
	public string shellData;
	public int atackAnimFront;
	public int atackAnimBack;
	public int atackFrame;
	public int positeFrameFront;
	public int positeFrameBack;

	public CSimpleTowerData()
	{
	}
}
