/*
 * Reads this creep's settings from a key-value section: the base fields first, then max_speed,
 * accel and defense as floats. The four animation indices are not set here.
 */
using System;
using System.Collections.Generic;

public class CAccelCreepData : CCreepData {
	public float maxSpeed;
	public float accel;
	public float defense;
	public int accelAnimFront;
	public int accelAnimBack;
	public int accelAnimLeft;
	public int accelAnimRight;
	
	public CAccelCreepData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// predKey tracks the key being read, so a missing key or an unparsable number becomes one
		// exception that names that key. The inner error is not kept.
		string predKey = string.Empty;
		try {
			predKey = "max_speed";
			maxSpeed = float.Parse(section["max_speed"]);
			predKey = "accel";
			accel = float.Parse(section["accel"]);
			predKey = "defense";
			defense = float.Parse(section["defense"]);
		}
		catch {
			throw new Exception("CAccelCreepData: key='" + predKey + "' not found");
		}
	}
}
