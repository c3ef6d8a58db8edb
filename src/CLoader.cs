using System.IO;
using UnityEngine;

/// <summary>
/// Loads one resource file through WWW from the resources folder. The name may hold options
/// (" -x", dropped here) and the Pather templates. isDone turns true by itself; getError is null
/// on success. makeResource picks the kind by extension.
/// </summary>
public class CLoader
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private string fileName;
	private WWW www;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CLoader(string _fileName)
	{
		fileName = Pather.noOptionsInPath(_fileName);
		www = new WWW(Platform.getWWWLocalPrefix() + Pather.getPath(fileName));
	}

	public void release()
	{
		www.Dispose();
		www = null;
	}

	// WWW runs on its own; nothing to step.
	public void process()
	{
	}

	public bool isDone()
	{
		return www.isDone;
	}

	public string getError()
	{
		return www.error;
	}

	public CResource makeResource()
	{
		string ext = Path.GetExtension(fileName).ToLower();

		if (ext==".png" || ext==".jpg") return new CResource(www.texture, null, null);
		if (ext==".ogg" || ext==".wav" || ext==".mp3") return new CResource(null, www.audioClip, null);
		return new CResource(null, null, www.bytes);
	}
}
