/// <summary>
/// Kind of a party; the level keeps one list of parties per kind.
/// </summary>
public enum E_PARTY
{
	CREEP,
	TOWER,
	SHELL,
	EFFECT,
	SINGLETON,
}
