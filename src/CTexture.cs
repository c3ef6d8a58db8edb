using UnityEngine;

/// <summary>
/// A texture with its image size. width and height may be less than orignTex's size when the
/// image is padded into a larger texture. The owner destroys orignTex.
/// </summary>
public class CTexture
{
	public int width;
	public int height;
	public Texture orignTex;

	public CTexture()
	{
	}

	// statistics: count the texture in Fwk.getStats(); whoever destroys it then calls freeVideoMem.
	public CTexture(Texture2D tex, bool statistics)
	{
		orignTex = tex;
		width = tex.width;
		height = tex.height;

		if (statistics) Fwk.getStats().addVideoMem(tex);
	}

	public Texture2D getOrign2D()
	{
		return (Texture2D)orignTex;
	}
}
