using System;

/// <summary>
/// A data name with the class that is built from it.
/// </summary>
public struct SMakeObjectData
{
	public string dataName;
	public Type type;

	public SMakeObjectData(string _dataName, Type _type)
	{
		dataName = _dataName;
		type = _type;
	}
}
