using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the video memory of the textures the game makes (4 bytes a pixel). Console: "videomem".
/// </summary>
public class CStatistics : CObject
{
	private long videoMem = 0;
	private int texturesCount = 0;

	public void addVideoMem(Texture2D tex)
	{
		videoMem += (long)tex.width * tex.height * 4;
		++texturesCount;
	}

	public void freeVideoMem(Texture2D tex)
	{
		videoMem -= (long)tex.width * tex.height * 4;
		--texturesCount;
	}

	public override void onConsoleHelp(LinkedList<string> helps)
	{
		addHelp(helps, "videomem", "textures count and video memory");
	}

	public override bool onConsole(CCommand cmd)
	{
		bool ret = base.onConsole(cmd);

		if (cmd.isEqual("videomem")) {

			message("textures: " + texturesCount + ", video memory: " + (videoMem / 1024) + " Kb");
			return true;
		}

		return ret;
	}
}
