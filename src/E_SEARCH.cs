/// <summary>
/// Path search mode of CHexes.calcPath: DEFAULT and SIMPLE walk to neighbours, WEIGHTS also pays for
/// hexes under towers' weight, JUMPS may jump two hexes.
/// </summary>
public enum E_SEARCH
{
	DEFAULT,
	SIMPLE,
	WEIGHTS,
	JUMPS,
}
