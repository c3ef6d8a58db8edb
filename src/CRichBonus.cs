/// <summary>
/// Killed creeps give double gold while it works.
/// </summary>
public class CRichBonus : CBonus
{
	private const float WORK_TIME = 15f;
	private const float RELOAD_TIME = 40f;

	public CRichBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		getLevel().getModesMgr().startBonus(GetType(), WORK_TIME, RELOAD_TIME);
	}
}
