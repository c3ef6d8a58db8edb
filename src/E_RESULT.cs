
/// <summary>
/// Result of a plugin request. The Android bridges cast the Java plugin's int to it, so the order
/// is fixed: NONE while pending.
/// </summary>
public enum E_RESULT
{
	NONE,
	SUCCESS,
	FAIL,
	CANCEL,
}
