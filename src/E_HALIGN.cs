/// <summary>
/// Horizontal text alignment about the text's x = 0.
/// </summary>
public enum E_HALIGN
{
	LEFT,
	MIDDLE,
	RIGHT
}
