/*
 * Reads a creep's base settings from a section: speed, hp and gold are required, and an optional
 * "color" key holds red, green and blue values from 0 to 255.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCreepData : CPartyData {
	public float speed;
	public float hp;
	public int gold;
	public int mainFrame;
	public int freezeFrame;
	public bool boss;
	public int moveAnimFront;
	public int moveAnimBack;
	public int moveAnimLeft;
	public int moveAnimRight;
	public int deathBossAnim;
	public string deathSound1;
	public string deathSound2;
	public Color color;
	
	public CCreepData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		string predKey = string.Empty;
		try {
			predKey = "speed";
			speed = float.Parse(section["speed"]);
			predKey = "hp";
			hp = float.Parse(section["hp"]);
			predKey = "gold";
			gold = int.Parse(section["gold"]);

			// "color=255,128,0" gives (1, about 0.502, 0) with alpha 1. Without the key the creep
			// is white. Fewer than three parts or a bad number throws, and that is reported as
			// "key='color' not found".
			predKey = "color";
			if (section.ContainsKey("color")) {
				string[] strs = section["color"].Split(new char[]{','});
				color.a = 1f;
				color.r = float.Parse(strs[0]) / 255f;
				color.g = float.Parse(strs[1]) / 255f;
				color.b = float.Parse(strs[2]) / 255f;
			}
			else {
				color = Color.white;
			}
		}catch {
			throw new Exception("CCreepData: key='" + predKey + "' not found");
		}
	}
}
