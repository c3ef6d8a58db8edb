using System;
using System.Collections.Generic;

/// <summary>
/// Tower data. The config gives the price of the stage ("gold": the buy price of the first stage,
/// the upgrade price of the others), the radius in hexes and the shop fields; iconFrame and
/// upgradeName (the next stage, empty for the last) are set by DB.init.
/// </summary>
public class CTowerData : CGridPartyData
{
	public int gold;
	public float radius;
	public int iconFrame;
	public int unlockLevel;
	public int unlockSpecs;
	public string name;
	public string description;
	public string upgradeName;

	public CTowerData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "gold";
			gold = int.Parse(section["gold"]);
			predKey = "radius";
			radius = float.Parse(section["radius"]);
			predKey = "unlock_level";
			// Counted from 1 in the config and from 0 here, as in CBonusData.
			unlockLevel = int.Parse(section["unlock_level"]) - 1;
			predKey = "unlock_specs";
			unlockSpecs = int.Parse(section["unlock_specs"]);
			predKey = "name";
			name = section["name"];
			predKey = "description";
			description = section["description"];
		}
		catch
		{
			throw new Exception("CTowerData: key='" + predKey + "' not found");
		}
	}
}
