/// <summary>
/// Creep damage is multiplied while it works (CModesMgr.getDamageMultiply).
/// </summary>
public class CDamageBonus : CBonus
{
	private const float WORK_TIME = 10f;
	private const float RELOAD_TIME = 30f;

	public CDamageBonus(CLevel _level, string dataName) : base(_level, dataName)
	{
	}

	public override void run()
	{
		getLevel().getModesMgr().startBonus(GetType(), WORK_TIME, RELOAD_TIME);
	}
}
