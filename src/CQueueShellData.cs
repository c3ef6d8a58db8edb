using System;
using System.Collections.Generic;

/// <summary>
/// A shell passed along queue towers. The config key "max_damage" caps its boosted damage;
/// mainFrame2 is not read here.
/// </summary>
public class CQueueShellData : CLineShellData
{
	public int mainFrame2;
	public float maxDamage;

	public CQueueShellData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "max_damage";
			maxDamage = float.Parse(section["max_damage"]);
		}
		catch
		{
			throw new Exception("CQueueShellData: key='" + predKey + "' not found");
		}
	}
}
