using System;
using System.Collections.Generic;

/// <summary>
/// A relay tower of a queue chain. The config keys "damage_multiplier", "speed_multiplier" and
/// "capacity" (shells a second) are read; the animations and frames are not.
/// </summary>
public class CQueuePassiveTowerData : CStayTowerData
{
	public float damageMultiplier;
	public float speedMultiplier;
	public int capacity;
	public int atackAnimFront;
	public int atackAnimBack;
	public int atackFrame;
	public int positeFrameFront;
	public int positeFrameBack;
	public int positeFrameMulti;

	public CQueuePassiveTowerData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "damage_multiplier";
			damageMultiplier = float.Parse(section["damage_multiplier"]);
			predKey = "speed_multiplier";
			speedMultiplier = float.Parse(section["speed_multiplier"]);
			predKey = "capacity";
			capacity = int.Parse(section["capacity"]);
		}
		catch
		{
			throw new Exception("CQueuePassiveTowerData: key='" + predKey + "' not found");
		}
	}
}
