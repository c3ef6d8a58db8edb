using UnityEngine;

/// <summary>
/// A 1x1 texture of one colour, to be stretched by a CImage.
/// </summary>
public class CPixel : CObject
{
	private CTexture tex;

	public CPixel(Color color)
	{
		tex = new CTexture();
		tex.width = 1;
		tex.height = 1;
		tex.orignTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		tex.getOrign2D().SetPixel(0, 0, color);
		tex.getOrign2D().Apply();
	}

	public override void release()
	{
		base.release();
		Object.DestroyImmediate(tex.orignTex);
	}

	public CTexture getTexture()
	{
		return tex;
	}
}
