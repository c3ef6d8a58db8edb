// Stand-in of the Unity engine (UnityEngine): textures. A Texture2D keeps its size and pixels
// (y = 0 is the bottom row, as in Unity). PNG images are decoded for real (8-bit depth, no
// interlace); a JPEG gets its size from its header and opaque white pixels; anything else gives
// Unity's 8x8 "not an image" texture.
// ReadPixels reads the screen, and nothing is ever rendered here: it reads the main camera's
// clear colour (black with no camera). (Its only reader, CGame.checkTexturesCrash, runs on
// Android only.)
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Texture2D keeps its pixels in one flat array indexed y * width + x, which every getter,
	/// setter, loader and encoder reads or replaces directly, while the enums and the Texture base
	/// only hold settings that nothing here acts on.
	/// </summary>
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Clamp }
	public enum FilterMode { Point, Bilinear }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		/// <summary>
		/// Format and mipmap are ignored, so every texture holds one level of Color values, where
		/// Unity allocates in the given format and, with mipmap true, a mip chain.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat format, bool mipmap) { resize (width, height); }

		private void resize (int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped here, whatever wrapMode says, while Unity
		/// clamps or repeats them according to the wrap mode.
		/// </summary>
		public Color GetPixel (int x, int y)
		{
			x = Math.Clamp (x, 0, width - 1);
			y = Math.Clamp (y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel (int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
		}

		public Color[] GetPixels (int x, int y, int w, int h)
		{
			Color[] res = new Color[w * h];
			for (int j = 0; j < h; j++)
				Array.Copy (pixels, (y + j) * width + x, res, j * w, w);
			return res;
		}

		public void SetPixels (int x, int y, int w, int h, Color[] colors, int miplevel)
		{
			for (int j = 0; j < h; j++)
				Array.Copy (colors, j * w, pixels, (y + j) * width + x, w);
		}

		/// <summary>
		/// Empty because pixels set here are seen at once, while Unity's Apply uploads them to the
		/// GPU and can make the texture unreadable.
		/// </summary>
		public void Apply () { }
		public void Apply (bool updateMipmaps) { }
		public void Apply (bool updateMipmaps, bool makeNoLongerReadable) { }

		// Reads the (empty) screen into the texture at (destX, destY).
		public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			Color clear = Camera.main == null ? Color.black : Camera.main.backgroundColor;
			for (int j = 0; j < (int) source.height; j++)
				for (int i = 0; i < (int) source.width; i++)
					SetPixel (destX + i, destY + j, clear);
		}

		public bool LoadImage (byte[] data)
		{
			Color[] img = null;
			int w = 0, h = 0;
			try { img = decodePng (data, out w, out h) ?? jpeg (data, out w, out h); } catch (Exception) { }
			// On failure the 8x8 pixels stay all-zero, transparent black, unlike Unity, which
			// fills them with its question-mark image.
			if (img == null) {
				resize (8, 8);
				return false;
			}
			width = w;
			height = h;
			pixels = img;
			return true;
		}

		// A new texture from image bytes, as WWW.texture and Resources.Load make them.
		internal static Texture2D fromImage (byte[] data, string name)
		{
			Texture2D t = new Texture2D (2, 2, TextureFormat.ARGB32, false);
			t.LoadImage (data);
			t.name = name;
			return t;
		}

		public byte[] EncodeToPNG ()
		{
			byte[] raw = new byte[height * (1 + width * 4)];
			int k = 0;
			for (int row = 0; row < height; row++) {
				raw[k++] = 0;
				for (int x = 0; x < width; x++) {
					Color c = pixels[(height - 1 - row) * width + x];
					raw[k++] = toByte (c.r);
					raw[k++] = toByte (c.g);
					raw[k++] = toByte (c.b);
					raw[k++] = toByte (c.a);
				}
			}
			MemoryStream z = new MemoryStream ();
			using (ZLibStream zs = new ZLibStream (z, CompressionLevel.Optimal, true)) zs.Write (raw, 0, raw.Length);
			MemoryStream png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			putInt (ihdr, 0, width);
			putInt (ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			writeChunk (png, "IHDR", ihdr);
			writeChunk (png, "IDAT", z.ToArray ());
			writeChunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		private static byte toByte (float f) { return (byte) Math.Round (Math.Clamp (f, 0f, 1f) * 255); }

		private static void putInt (byte[] b, int at, int v)
		{
			b[at] = (byte) (v >> 24); b[at + 1] = (byte) (v >> 16); b[at + 2] = (byte) (v >> 8); b[at + 3] = (byte) v;
		}

		private static int getInt (byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		private static void writeChunk (Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			putInt (head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte) type[i];
			s.Write (head);
			s.Write (data);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4];
			putInt (c, 0, (int) ~crc);
			s.Write (c);
		}

		// Opaque white pixels of a JPEG's size (from its SOF marker), or null.
		private static Color[] jpeg (byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 4 || d[0] != 0xff || d[1] != 0xd8) return null;
			for (int at = 2; at + 9 < d.Length; at += 2 + (d[at + 2] << 8 | d[at + 3])) {
				if (d[at] != 0xff) return null;
				if (d[at + 1] >= 0xc0 && d[at + 1] <= 0xc3) {
					h = d[at + 5] << 8 | d[at + 6];
					w = d[at + 7] << 8 | d[at + 8];
					Color[] res = new Color[w * h];
					Array.Fill (res, Color.white);
					return res;
				}
			}
			return null;
		}

		// Decodes a PNG of 8-bit depth (grey, RGB, palette, grey+alpha, RGBA), or returns null.
		private static Color[] decodePng (byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 33 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return null;
			w = getInt (d, 16);
			h = getInt (d, 20);
			int depth = d[24], type = d[25], interlace = d[28];
			int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : 4;
			if (depth != 8 || interlace != 0) return null;
			byte[] palette = null, trns = null;
			MemoryStream idat = new MemoryStream ();
			for (int at = 8; at + 8 <= d.Length;) {
				int len = getInt (d, at);
				string t = System.Text.Encoding.ASCII.GetString (d, at + 4, 4);
				if (t == "IDAT") idat.Write (d, at + 8, len);
				else if (t == "PLTE") palette = d[(at + 8)..(at + 8 + len)];
				else if (t == "tRNS") trns = d[(at + 8)..(at + 8 + len)];
				at += 12 + len;
			}
			idat.Position = 0;
			int stride = w * channels;
			byte[] raw = new byte[h * (stride + 1)];
			using (ZLibStream zs = new ZLibStream (idat, CompressionMode.Decompress)) zs.ReadExactly (raw);
			byte[] prev = new byte[stride], cur = new byte[stride];
			Color[] res = new Color[w * h];
			for (int row = 0; row < h; row++) {
				int f = raw[row * (stride + 1)];
				Array.Copy (raw, row * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++) {
					int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int p = a + b - c, pa = Math.Abs (p - a), pb = Math.Abs (p - b), pc = Math.Abs (p - c);
					int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					cur[i] = (byte) (cur[i] + pred);
				}
				for (int x = 0; x < w; x++) {
					int o = x * channels;
					byte r, g, bl, al = 255;
					if (type == 3) {
						int ix = cur[o];
						r = palette[ix * 3]; g = palette[ix * 3 + 1]; bl = palette[ix * 3 + 2];
						if (trns != null && ix < trns.Length) al = trns[ix];
					}
					else if (type == 0 || type == 4) {
						r = g = bl = cur[o];
						if (type == 4) al = cur[o + 1];
					}
					else {
						r = cur[o]; g = cur[o + 1]; bl = cur[o + 2];
						if (type == 6) al = cur[o + 3];
					}
					res[(h - 1 - row) * w + x] = new Color (r / 255f, g / 255f, bl / 255f, al / 255f);
				}
				(prev, cur) = (cur, prev);
			}
			return res;
		}
	}
}
