/// <summary>
/// How a creep died; it decides the death animation and whether the kill pays.
/// </summary>
public enum E_DEATH
{
	BOOM,
	ELECTRO,
	KICK,
	BOSS,
	INVISIBLE,
	CUPPED,
}
