using System.Collections.Generic;

/// <summary>
/// Log of errors, warnings, debug lines and exceptions (messages go to the console only).
/// </summary>
public interface ILogger
{
	void addRecord(E_RECORD type, string str);

	void addError(object obj);

	void addWarning(object obj);

	void addDebugle(object obj);

	void addException(System.Exception e);

	// Hands over the records the log kept from before (null if none); later calls give null.
	LinkedList<CRecord> robLog();

	void release();
}
