using UnityEngine;

/// <summary>
/// A loaded file: a texture for images, a clip for sounds, the bytes for the rest. Textures are
/// counted in Fwk.getStats() while held. What a CLoader made is destroyed by release; a texture
/// from Resources.Load is an asset and is only let go.
/// </summary>
public class CResource
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private CTexture texture;
	private AudioClip audio;
	private byte[] bytes;
	private bool own;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// A texture from Resources.Load.
	public CResource(Texture2D tex)
	{
		texture = new CTexture(tex, true);
		own = false;
	}

	// What a loader made; any of the three may be null.
	public CResource(Texture2D tex, AudioClip _audio, byte[] _bytes)
	{
		if (tex!=null) texture = new CTexture(tex, true);
		audio = _audio;
		bytes = _bytes;
		own = true;
	}

	public void release()
	{
		if (texture!=null) {

			Fwk.getStats().freeVideoMem(texture.getOrign2D());
			if (own) Object.Destroy(texture.orignTex);
			texture = null;
		}

		if (audio!=null) {

			if (own) Object.Destroy(audio);
			audio = null;
		}

		bytes = null;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CTexture getTexture()
	{
		return texture;
	}

	public AudioClip getAudio()
	{
		return audio;
	}

	public byte[] getBytes()
	{
		return bytes;
	}
}
