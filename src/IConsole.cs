
/// <summary>
/// Console that shows messages and log records to the user.
/// </summary>
public interface IConsole
{
	void addRecord(E_RECORD recType, object obj);

	void addMessage(object obj);

	void addError(object obj);

	void addWarning(object obj);

	void addDebugle(object obj);

	void addException(object obj);

	bool isReleased();

	void release();
}
