using System.Collections.Generic;

/// <summary>
/// Base of every data record in DB; update reads the record's keys from its params.txt section.
/// </summary>
public class CData
{
	public CData()
	{
	}

	public virtual void update(Dictionary<string, string> section)
	{
	}
}
