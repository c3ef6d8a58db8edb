/// <summary>
/// Vertical text alignment about the text's y = 0.
/// </summary>
public enum E_VALIGN
{
	TOP,
	MIDDLE,
	BOTTOM
}
