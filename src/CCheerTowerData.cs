/*
 * Reads the stay-tower fields from a section, then the float "aura". The three animation indices
 * are not set here.
 */
using System;
using System.Collections.Generic;

public class CCheerTowerData : CStayTowerData {
	public float aura;
	public int poserAnim1;
	public int poserAnim2;
	public int poserAnim3;
	
	public CCheerTowerData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// A missing or unparsable "aura" is rethrown as an exception naming the key.
		string predKey = string.Empty;
		try {
			predKey = "aura";
			aura = float.Parse(section["aura"]);
		}
		catch {
			throw new Exception("CCheerTowerData: key='" + predKey + "' not found");
		}
	}
}
