/// <summary>
/// The cup's armor absorbs the creeps that reach it while it works (CCup.lowArmor).
/// </summary>
public class CDefenseBonus : CBonus
{
	private const float WORK_TIME = 15f;
	private const float RELOAD_TIME = 40f;

	public CDefenseBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		getLevel().getModesMgr().startBonus(GetType(), WORK_TIME, RELOAD_TIME);
	}
}
