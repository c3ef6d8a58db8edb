
/// <summary>
/// Plugin mode from the config: AUTO picks by platform, DEBUG takes the test plugins, WEB the
/// web ones.
/// </summary>
public enum E_PLUGINS
{
	AUTO,
	DEBUG,
	WEB,
}
