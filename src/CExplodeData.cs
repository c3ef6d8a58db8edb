using System;
using System.Collections.Generic;

/// <summary>
/// An explosion. The config key "scale" sizes it; the animation and frame that give its width are
/// not read here.
/// </summary>
public class CExplodeData : CData
{
	public int widthAnim;
	public int widthFrame;
	public float scale;

	public CExplodeData()
	{
	}

	public override void update(Dictionary<string, string> section)
	{
		base.update(section);

		string predKey = string.Empty;
		try
		{
			predKey = "scale";
			scale = float.Parse(section["scale"]);
		}
		catch
		{
			throw new Exception("CExplodeData: key='" + predKey + "' not found");
		}
	}
}
