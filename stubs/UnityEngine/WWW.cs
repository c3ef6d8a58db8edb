// Stand-in of the Unity engine (UnityEngine): WWW and Resources over the local disk. A file://
// URL is read when the WWW is made (isDone at once); a missing file ends with "404 not found",
// any other URL with "no network".
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW (string url)
		{
			this.url = url;
			if (!url.StartsWith ("file://")) {
				error = "no network";
				return;
			}
			string path = Uri.UnescapeDataString (url.Substring ("file://".Length));
			if (File.Exists (path)) bytes = File.ReadAllBytes (path);
			else error = "404 not found: " + path;
		}

		// A new texture on each access, as in Unity; 8x8 when the bytes are not an image.
		public Texture2D texture { get { return Texture2D.fromImage (bytes, Path.GetFileNameWithoutExtension (url)); } }

		public AudioClip audioClip { get { return AudioClip.fromBytes (bytes ?? new byte[0], Path.GetFileNameWithoutExtension (url)); } }

		public void Dispose () { }
	}

	public static class Resources
	{
		// Reads a PNG of that name in Assets/Resources; else a blank texture sized from a trailing
		// "<W>x<H>" in the name (e.g. "logo640x960"); else nothing.
		public static Object Load (string path, Type systemTypeInstance)
		{
			string file = Application.dataPath + "/Resources/" + path + ".png";
			if (File.Exists (file)) return Texture2D.fromImage (File.ReadAllBytes (file), path);
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match (path, @"(\d+)x(\d+)$");
			if (!m.Success) return null;
			return new Texture2D (int.Parse (m.Groups[1].Value), int.Parse (m.Groups[2].Value), TextureFormat.ARGB32, false) { name = path };
		}

		public static void UnloadUnusedAssets () { }
	}
}
