/// <summary>
/// A bonus the player spends spectacles on in a match; run applies it at once. The level's modes
/// manager keeps what it enables and its reload.
/// </summary>
public class CBonus
{
	private CLevel level;
	private string dataName;

	public CBonus(CLevel _level, string _dataName)
	{
		level = _level;
		dataName = _dataName;
	}

	public string getDataName()
	{
		return dataName;
	}

	public CLevel getLevel()
	{
		return level;
	}

	public virtual void run()
	{
	}
}
