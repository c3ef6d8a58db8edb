using System;
using System.Collections.Generic;

/// <summary>
/// A kicking tower. The config keys "reload_time" and "damage" are read; the animations, the
/// attack frame and electro are not.
/// </summary>
public class CKickTowerData : CStayTowerData
{
	public float reloadTime;
	public float damage;
	public int atackAnimFront;
	public int atackAnimBack;
	public int reloadAnimCircle;
	public int reloadAnimEnd;
	public int attackFrame;
	public bool electro;

	public CKickTowerData()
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
			predKey = "damage";
			damage = float.Parse(section["damage"]);
		}
		catch
		{
			throw new Exception("CKickTowerData: key='" + predKey + "' not found");
		}
	}
}
