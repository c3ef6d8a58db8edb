
/// <summary>
/// Build parameters of the framework, from the [config] section of config.ini.
/// </summary>
public class CConfigParams
{
	public E_PLUGINS plugins;
	public string googleAnalitycsAccount;
	public string facebookAppId;
	// Passed to the Android plugin's init as they are.
	public int purchasesType;
	public string purchasesData1;
	public string purchasesData2;
	// Base folder of downloadable resources (Pather.getDownloadPath).
	public string downloadPath;
}
