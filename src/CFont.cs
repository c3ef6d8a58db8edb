/*
 * Builds a glyph atlas texture for a font on demand and hands out CChar objects cut from it. The
 * texture is split into a grid of cells sized to the largest glyph plus a one-pixel border.
 * useChars draws missing glyphs into free cells and reference-counts them, and unuseChars lowers
 * those counts. Once the grid is full, findFreeCell reuses the cell of a glyph whose count has
 * dropped to zero. getChar falls back to the space glyph, which useChars adds on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class CFont : CObject
{
	/// <summary>
	/// uses is the reference count; i and j give the glyph's cell in cells.
	/// </summary>
	private class CCache
	{
		public CChar ch;
		public long uses;
		public int i, j;
	}

	private CTexture tex;
	private CFontData fontData;
	private int regionWidth, regionHeight;
	private Dictionary<char, CCache> caches;
	private CCache[][] cells;

	public CFont(CFontData _fontData)
	{
		fontData = _fontData;
		// The extra 2 leaves a one-pixel gap on each side, matching the +1 offset at which glyphs
		// are drawn.
		regionWidth = fontData.calcMaxWidth() + 2;
		regionHeight = fontData.calcMaxHeight() + 2;

		tex = new CTexture();
		// From 81 glyphs up, the texture is sized for a 9 by 9 grid, and glyphs beyond its cells
		// can only be placed by evicting unused ones.
		if(fontData.getCount() >= 81)
		{
			tex.width = Utils.calcMultiply2(regionWidth * 9);
			tex.height = Utils.calcMultiply2(regionHeight * 9);
		}
		else
		{
			// The grid is roughly square. For 50 glyphs: w = h = 7, 49 < 50, so w becomes 8; for 60,
			// 56 < 60 too, so h becomes 8 as well.
			int w = (int)Mathf.Pow(fontData.getCount(), 0.5f);
			int h = w;
			if(w * h < fontData.getCount()) w += 1;
			if(w * h < fontData.getCount()) h += 1;
			tex.width = Utils.calcMultiply2(regionWidth * w);
			tex.height = Utils.calcMultiply2(regionHeight * h);
		}

		tex.orignTex = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
		Fwk.getStats().addVideoMem((Texture2D)tex.orignTex);
		for(int i = 0; i < tex.width; i++)
		{
			for(int j = 0; j < tex.height; j++)
			{
				((Texture2D)tex.orignTex).SetPixel(i, j, new Color(0f, 0f, 0f, 0f));
			}
		}

		tex.getOrign2D().filterMode = FilterMode.Bilinear;
		tex.getOrign2D().anisoLevel = 0;
		tex.getOrign2D().wrapMode = TextureWrapMode.Clamp;
		tex.getOrign2D().anisoLevel = 0;

		// Cell counts come from the final texture size, so any extra room it gained adds cells.
		int count_i = tex.width / regionWidth;
		int count_j = tex.height / regionHeight;
		
		cells = new CCache[count_i][];
		for(int i = 0; i < cells.Length; i++)
		{
			cells[i] = new CCache[count_j];
			for(int j = 0; j < cells[i].Length; j++)
				cells[i][j] = null;
		}

		caches = new Dictionary<char, CCache>();
	}

	public override void release()
	{
		base.release();

		foreach(CCache i in caches.Values)
		{
			i.ch.release();
		}
		Fwk.getStats().freeVideoMem((Texture2D)tex.orignTex);
		Object.DestroyImmediate(tex.orignTex);
	}

	public void useChars(string text)
	{
		bool changed = false; 
		// The appended space keeps the space glyph cached, since getChar falls back to it.
		text += " ";
		for(int i = 0; i < text.Length; i++)
		{
			if(fontData.findChar(text[i]) != null)
			{
				// Characters the font lacks are skipped. Each occurrence of a known character adds
				// one use, so "aa" adds two.
				if(!caches.ContainsKey(text[i]))
				{
					int oi, oj;
					findFreeCell(out oi, out oj);
					if(oi >= 0 && oj >= 0)
					{
						CCharData data = fontData.findChar(text[i]);
						if(data == null) error("char data for '" + text[i] + "' not found");

						CCache cache = new CCache();
						cache.ch = new CChar(this,
							oi * regionWidth + 1f, oj * regionHeight + 1f,
							data.getWidth(), data.getHeight(),
							data.getDeltaX(), - data.getDeltaY() - data.getHeight(),
							data.getRealWidth());

						// The whole cell is cleared first because it may still hold an evicted
						// glyph's pixels. The row is flipped because SetPixel counts rows from the
						// bottom.
						for(int a = 0; a < regionWidth; a++)
						{
							for(int b = 0; b < regionHeight; b++)
							{
								tex.getOrign2D().SetPixel(oi * regionWidth + a, tex.height - 1 - (oj * regionHeight + b), new Color(0f, 0f, 0f, 0f));
							}
						}

						data.drawToTexture(tex.getOrign2D(), (int)cache.ch.getTexStartX(), (int)cache.ch.getTexStartY());
						changed = true;

						cache.uses = 1;
						cache.i = oi;
						cache.j = oj;
						cells[oi][oj] = cache;
						caches.Add(text[i], cache);
					}
					else error("free cell for '" + text[i] + "' not found");
				}
				else
				{
					caches[text[i]].uses++;
				}
			}
		}

		if(changed)
		{
			// Apply uploads once per call, and only when a glyph was drawn.
			tex.getOrign2D().Apply();
		}
	}

	public void unuseChars(string text)
	{
		// Mirrors useChars, decrementing once per occurrence. A count may reach zero, but the
		// glyph stays cached until its cell is needed.
		text += " ";
		for(int i = 0; i < text.Length; i++)
		{
			if(caches.ContainsKey(text[i]))
			{
				caches[text[i]].uses--;
			}
		}
	}

	public CChar getChar(char c)
	{
		if(caches.ContainsKey(c))
			return caches[c].ch;
		else
		{
			warning("char '" + c + "' not found");
			return caches[' '].ch;
		}
	}

	public CTexture getTexture()
	{
		return tex;
	}

	public float getHeight()
	{
		return fontData.getHeight();
	}

	public override void onConsoleHelp(LinkedList<string> helps)
	{
		addHelp(helps, "chars", "info about chars");
		addHelp(helps, "fonts", "info about fonts");
	}

	public override bool onConsole(CCommand cmd)
	{
		bool ret = base.onConsole(cmd);
		if(cmd.isEqual("chars"))
		{
			if(caches.Count > 0)
			{
				message("Chars:");
				foreach(KeyValuePair<char, CCache> i in caches)
				{
					message(" '" + i.Key + "', uses: " + i.Value.uses);
				}
			}
			else message("No chars");
			return true;
		}
		else if(cmd.isEqual("fonts"))
		{
			message("texture size: " + tex.width + "x" + tex.height);
			message("max chars: " + cells.Length * cells[0].Length);
			return true;
		}
		return ret;
	}

	private void findFreeCell(out int cellI, out int cellJ)
	{
		cellI = -1;
		cellJ = -1;

		for(int i = 0; i < cells.Length; i++)
		{
			for(int j = 0; j < cells[i].Length; j++)
			{
				if(cells[i][j] == null)
				{
					cellI = i;
					cellJ = j;
					return;
				}
			}
		}

		// When the grid is full, the first glyph with no uses is evicted. The method returns
		// straight after Remove, so the enumeration is not continued. Both outputs stay -1 if
		// every glyph is in use.
		foreach(KeyValuePair<char, CCache> i in caches)
		{
			if(i.Value.uses <= 0)
			{
				cellI = i.Value.i;
				cellJ = i.Value.j;
				cells[i.Value.i][i.Value.j] = null;
				i.Value.ch.release();
				caches.Remove(i.Key);
				return;
			}
		}
	}
}
