/*
 * Reads a bowling shell from a section: the base shell fields, then damage, distance, speed and
 * attenuate as floats. The animation indices, fire and hitName are not set here.
 */
using System;
using System.Collections.Generic;

public class CBowlingShellData : CShellData {
	public float damage;
	public float distance;
	public float speed;
	public float attenuate;
	public int moveAnimDown;
	public int moveAnimUp;
	public int moveAnimRight;
	public int moveAnimRightDown;
	public int moveAnimRightUp;
	public int crashAnim;
	public bool fire;
	public string hitName;
	
	public CBowlingShellData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// predKey follows the reads, so whichever key is missing or fails to parse is the one
		// named in the exception.
		string predKey = string.Empty;
		try {
			predKey = "damage";
			damage = float.Parse(section["damage"]);
			predKey = "distance";
			distance = float.Parse(section["distance"]);
			predKey = "speed";
			speed = float.Parse(section["speed"]);
			predKey = "attenuate";
			attenuate = float.Parse(section["attenuate"]);
		}
		catch {
			throw new Exception("CBowlingShellData: key='" + predKey + "' not found");
		}
	}
}
