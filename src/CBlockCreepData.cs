/*
 * Reads a creep's settings from a section: the base creep fields first, then the keys "time" and
 * "radius". Only blockTime and radius are filled here.
 */
using System;
using System.Collections.Generic;

public class CBlockCreepData : CCreepData {
	public float blockTime;
	public int blockAnim;
	public int invisAnim;
	public int startBlockFrame;
	public int endBlockFrame;
	public float radius;
	public float finalDistance;
	public int pushFrame1;
	public int pushFrame2;
	public int pushFrame3;
	
	public CBlockCreepData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// Any missing key or bad number is rethrown as one exception naming the key that was being
		// read.
		string predKey = string.Empty;
		try {
			predKey = "time";
			blockTime = float.Parse(section["time"]);
			predKey = "radius";
			radius = float.Parse(section["radius"]);
		}
		catch {
			throw new Exception("CBlockCreepData: key='" + predKey + "' not found");
		}
	}
}
