/// <summary>
/// Kind of a shop item.
/// </summary>
public enum E_ITEM_TYPE
{
	TOWER,
	BONUS
}
