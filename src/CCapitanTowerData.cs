/*
 * Reads the stay-tower fields from a section, then the single float "aura" into auraKoef.
 */
using System;
using System.Collections.Generic;

public class CCapitanTowerData : CStayTowerData {
	public float auraKoef;
	
	public CCapitanTowerData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		// A missing or unparsable "aura" is rethrown as an exception naming that key.
		string predKey = string.Empty;
		try {
			predKey = "aura";
			auraKoef = float.Parse(section["aura"]);
		}
		catch {
			throw new Exception("CCapitanTowerData: key='" + predKey + "' not found");
		}
	}
}
