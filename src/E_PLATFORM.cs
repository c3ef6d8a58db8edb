
/// <summary>
/// Platform the game runs on (Platform.getCurrent) or is built for (Config.getPlatform). PC covers
/// every player without a branch of its own.
/// </summary>
public enum E_PLATFORM
{
	EDITOR,
	ANDROID,
	IOS,
	PC,
}
