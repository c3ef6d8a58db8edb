
/// <summary>
/// Gesture kinds; COUNT sizes the gesture table and must stay last.
/// </summary>
public enum E_GESTURE
{
	TAP,
	HOLD,
	DRAG,
	COUNT,
}
