/*
 * Reads this shell's settings from a key-value section: the base fields first, then damage, radius
 * and fly_time as floats. The other fields are not set by this method.
 */
using System;
using System.Collections.Generic;

public class CArcShellData : CShellData {
	public float damage;
	public float radius;
	public float flyTime;
	public int mainFrame;
	public bool navigate;
	public string explodeName;
	public int traceStartFrame;
	public int traceFramesCount;

	public CArcShellData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// predKey holds the key being read, so a missing key or a bad number is reported under
		// that key's name.
		string predKey = string.Empty;
		try {
			predKey = "damage";
			damage = float.Parse(section["damage"]);
			predKey = "radius";
			radius = float.Parse(section["radius"]);
			predKey = "fly_time";
			flyTime = float.Parse(section["fly_time"]);
		}
		catch {
			throw new Exception("CArcShellData: key='" + predKey + "' not found");
		}
	}
}
