using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Log of debug builds. Every record goes to the Unity log, and the last MAX_RECORDS are kept.
/// An exception writes them to crash.log in the save folder; the next run takes that file over,
/// and robLog hands its records to the debug console, which shows them as the previous log.
/// crash.log: i32 count, then count x (i32 E_RECORD, string text).
/// </summary>
public class CDebugLogger : ILogger
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private const int MAX_RECORDS = 100;
	private const string FILE_NAME = "/crash.log";

	private LinkedList<CRecord> records;
	private LinkedList<CRecord> previous;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CDebugLogger()
	{
		records = new LinkedList<CRecord>();
		previous = null;

		string path = Platform.getSavePath() + FILE_NAME;

		try {

			if (File.Exists(path)) {

				BinaryReader reader = new BinaryReader(File.OpenRead(path));
				previous = new LinkedList<CRecord>();

				for (int n=reader.ReadInt32(); n>0; --n) {

					E_RECORD type = (E_RECORD)reader.ReadInt32();
					previous.AddLast(new CRecord(type, reader.ReadString()));
				}

				reader.Close();
				File.Delete(path);
			}

		} catch (System.Exception e) {

			Debug.LogError("Can't read " + path + ": " + e.Message);
		}
	}

	public void addRecord(E_RECORD type, string str)
	{
		if (type==E_RECORD.ERROR || type==E_RECORD.EXCEPTION) Debug.LogError(str);
		else if (type==E_RECORD.WARNING) Debug.LogWarning(str);
		else Debug.Log(str);

		records.AddLast(new CRecord(type, str));
		if (records.Count>MAX_RECORDS) records.RemoveFirst();
	}

	public void addError(object obj)
	{
		addRecord(E_RECORD.ERROR, toStr(obj));
	}

	public void addWarning(object obj)
	{
		addRecord(E_RECORD.WARNING, toStr(obj));
	}

	public void addDebugle(object obj)
	{
		addRecord(E_RECORD.DEBUGLE, toStr(obj));
	}

	public void addException(System.Exception e)
	{
		addRecord(E_RECORD.EXCEPTION, toStr(e));

		string path = Platform.getSavePath() + FILE_NAME;

		try {

			BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create));
			writer.Write(records.Count);

			foreach (CRecord rec in records) {

				writer.Write((int)rec.type);
				writer.Write(rec.str);
			}

			writer.Close();

		} catch (System.Exception exp) {

			Debug.LogError("Can't write " + path + ": " + exp.Message);
		}
	}

	public LinkedList<CRecord> robLog()
	{
		LinkedList<CRecord> ret = previous;
		previous = null;
		return ret;
	}

	public void release()
	{
		records.Clear();
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static string toStr(object obj)
	{
		return (obj!=null) ? obj.ToString() : "(null)";
	}
}
