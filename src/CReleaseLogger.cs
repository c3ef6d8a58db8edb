using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Log of release builds: only errors and exceptions, to the player's log.
/// </summary>
public class CReleaseLogger : ILogger
{
	public void addRecord(E_RECORD type, string str)
	{
		if (type==E_RECORD.ERROR || type==E_RECORD.EXCEPTION) Debug.LogError(str);
	}

	public void addError(object obj)
	{
		Debug.LogError(obj);
	}

	public void addWarning(object obj)
	{
	}

	public void addDebugle(object obj)
	{
	}

	public void addException(System.Exception e)
	{
		Debug.LogError(e);
	}

	public LinkedList<CRecord> robLog()
	{
		return null;
	}

	public void release()
	{
	}
}
