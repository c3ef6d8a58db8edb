/// <summary>
/// The cup the creeps walk to. While the defense bonus works its armor stops creeps at the cup,
/// and it plays its beauty animation for each one.
/// </summary>
public class CCup : CGridParty
{
	public CCup(CLevel _level, string dataName) : base(_level, dataName)
	{
		setGraphics(_level.getFrontGraphics());
		setAnim(getData<CCupData>().mainAnim);
		playAnim(true);
	}

	public override E_PARTY getType()
	{
		return E_PARTY.SINGLETON;
	}

	public override void process()
	{
		base.process();

		if (getCurAnim() == getData<CCupData>().beautyAnim && isAnimEnded())
		{
			setAnim(getData<CCupData>().mainAnim);
			playAnim(true);
		}
	}

	/// <summary>
	/// True when the armor takes a creep that reached the cup, so no life is lost.
	/// </summary>
	public bool lowArmor()
	{
		if (!getLevel().getModesMgr().isBonusWorking(typeof(CDefenseBonus)))
		{
			return false;
		}

		setAnim(getData<CCupData>().beautyAnim);
		playAnim(false);
		return true;
	}
}
