using System;
using System.Collections.Generic;

/// <summary>
/// A shell flying straight. Speed (hexes a second) and damage come from the section; mainFrame and
/// hitName do not.
/// </summary>
public class CLineShellData : CShellData
{
	public float speed;
	public float damage;
	public int mainFrame;
	public string hitName;

	public CLineShellData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "speed";
			speed = float.Parse(section["speed"]);
			predKey = "damage";
			damage = float.Parse(section["damage"]);
		}
		catch
		{
			throw new Exception("CLineShellData: key='" + predKey + "' not found");
		}
	}
}
