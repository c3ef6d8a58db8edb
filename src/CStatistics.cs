using UnityEngine;

/// <summary>
/// Counts the video memory of the textures the game makes (4 bytes a pixel).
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
}
