using System;
using System.Collections.Generic;

/// <summary>
/// Shell data. The config key "reload_time" is the reload of the tower that throws the shell.
/// </summary>
public class CShellData : CPartyData
{
	public float reloadTime;

	public CShellData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "reload_time";
			reloadTime = float.Parse(section["reload_time"]);
		}
		catch
		{
			throw new Exception("CShellData: key='" + predKey + "' not found");
		}
	}
}
