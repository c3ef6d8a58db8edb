/*
 * Reads a bonus from a key-value section: three integers and the name and description strings. Any
 * missing key or bad number is reported under the key being read.
 */
using System;
using System.Collections.Generic;

public class CBonusData : CData {
	public int specs;
	public int iconFrame;
	public int bigIconFrame;
	public int unlockLevel;
	public int unlockSpecs;
	public string name;
	public string description;
	
	public CBonusData() {
	}

	public override void update(Dictionary<string, string> section) {
		base.update(section);
		
		string predKey = string.Empty;
		try {
			predKey = "specs";
			specs = int.Parse(section["specs"]);
			predKey = "unlock_level";
			// The stored level is one below the section's value, so "unlock_level=1" gives 0.
			unlockLevel = int.Parse(section["unlock_level"]) - 1;
			predKey = "unlock_specs";
			unlockSpecs = int.Parse(section["unlock_specs"]);
			predKey = "name";
			// The text keys are copied as they are; a missing one still throws and is reported
			// like a numeric key.
			name = section["name"];
			predKey = "description";
			description = section["description"];
		}
		catch {
			throw new Exception("CBonusData: key='" + predKey + "' not found");
		}
	}
}
