/// <summary>
/// A creep that jumps over hexes. None of its fields is read from the section.
/// </summary>
public class CJumpCreepData : CCreepData
{
	public int jumpAnimFront;
	public int jumpAnimBack;
	public int jumpAnimRight;
	public int jumpAnimLeft;
	public int startJumpFrame;
	public int endJumpFrame;

	public CJumpCreepData()
	{
	}
}
