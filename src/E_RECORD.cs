
/// <summary>
/// Kind of a log or console record.
/// </summary>
public enum E_RECORD
{
	ERROR,
	WARNING,
	MESSAGE,
	DEBUGLE,
	EXCEPTION,
	INPUT,
}
