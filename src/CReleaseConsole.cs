
/// <summary>
/// Console of release builds: shows nothing.
/// </summary>
public class CReleaseConsole : CObject, IConsole
{
	public void addRecord(E_RECORD recType, object obj)
	{
	}

	public void addMessage(object obj)
	{
	}

	public void addError(object obj)
	{
	}

	public void addWarning(object obj)
	{
	}

	public void addDebugle(object obj)
	{
	}

	public void addException(object obj)
	{
	}
}
