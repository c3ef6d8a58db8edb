/*
 * Reads the base creep fields from a section, then move_time, wait_time and armor. The value of
 * "armor" goes into waitArmor.
 */
using System;
using System.Collections.Generic;

public class CBodyCreepData : CCreepData {
	public float moveTime;
	public float waitTime;
	public float waitArmor;
	public int poserAnim1;
	public int poserAnim2;
	
	public CBodyCreepData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// predKey names the key being read, so a failure on any of the three keys is reported
		// under that key.
		string predKey = string.Empty;
		try {
			predKey = "move_time";
			moveTime = float.Parse(section["move_time"]);
			predKey = "wait_time";
			waitTime = float.Parse(section["wait_time"]);
			predKey = "armor";
			waitArmor = float.Parse(section["armor"]);
		}
		catch {
			throw new Exception("CBodyCreepData: key='" + predKey + "' not found");
		}
	}
}
