
/// <summary>
/// The game's main object, made by CStarter from the type given to Fwk.startInit.
/// </summary>
public interface IMain
{
	void process();

	void release();
}
