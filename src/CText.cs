/*
 * Base for font text. It stores the string, alignments and wrap width, and turns them into a
 * positioned character list for subclasses. Every setter calls setTextEx with one value changed,
 * and subclasses call locateChars. locateChars swaps the font usage from the old text to the new,
 * wraps, reorders Hebrew runs, splits lines and places each glyph. release drops the stored text's
 * font usage.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CText : CDrawableText
{
	protected struct SCharLocate
	{
		public CChar ch;
		public Vector2 posite;

		public SCharLocate(CChar _ch, Vector2 _posite)
		{
			ch = _ch;
			posite = _posite;
		}
	}

	private CFont font;

	private string text;
	private E_HALIGN horAlign;
	private E_VALIGN verAlign;
	private float lineWidth;

	public abstract void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float lineWidth);

	public CText(CFont _font) : base(_font.getTexture())
	{
		font = _font;
		text = string.Empty;
		verAlign = E_VALIGN.MIDDLE;
		horAlign = E_HALIGN.MIDDLE;
		lineWidth = 0f;
	}

	public override void release()
	{
		base.release();

		if(text != null && text.Length > 0)
		{
			getFont().unuseChars(text + " ");
		}
	}

	public E_HALIGN getHorAlign()
	{
		return horAlign;
	}

	public E_VALIGN getVerAlign()
	{
		return verAlign;
	}

	public string getText()
	{
		return text;
	}

	public float getLineWidth()
	{
		return lineWidth;
	}

	public void setHorAlign(E_HALIGN _horAlign)
	{
		setTextEx(text, _horAlign, verAlign, lineWidth);
	}

	public void setVerAlign(E_VALIGN _verAlign)
	{
		setTextEx(text, horAlign, _verAlign, lineWidth);
	}

	public void setText(string _text)
	{
		setTextEx(_text, horAlign, verAlign, lineWidth);
	}

	public void setLineWidth(float _lineWidth)
	{
		setTextEx(text, horAlign, verAlign, _lineWidth);
	}

	public CFont getFont()
	{
		return font;
	}

	protected LinkedList<SCharLocate> locateChars(string _text, E_HALIGN _horAlign, E_VALIGN _verAlign, float _lineWidth)
	{
		// Usage of the previous text is released before the new text is stored and registered,
		// which keeps the font's counts balanced; release undoes the last registration.
		if(text != null && text.Length > 0)
		{
			getFont().unuseChars(text + " ");
		}

		horAlign = _horAlign;
		verAlign = _verAlign;

		text = _text;
		lineWidth = _lineWidth;

		// An empty string ends here with no font usage, and both subclasses treat the null result
		// as nothing to draw.
		if(text != null && text.Length <= 0) return null;
		getFont().useChars(text + " ");

		string realText = text;
		if(lineWidth > 0f) realText = devString(realText, lineWidth);
		if(isHebrew(realText)) realText = toHebrew(realText);

		LinkedList<string> realLines = devLines(realText);

		LinkedList<float> lineWidths = new LinkedList<float>();
		float maxLineWidth = 0;
		LinkedListNode<string> curLine = realLines.First;
		for(; curLine != null; curLine = curLine.Next)
		{
			lineWidths.AddLast(getStringWidth(curLine.Value));
			if(lineWidths.Last.Value > maxLineWidth) maxLineWidth = lineWidths.Last.Value;
		}

		LinkedList<SCharLocate> locates = new LinkedList<SCharLocate>();
		float lineX, lineY = 0f;
		// Lines go down from the start y. With 3 lines of height 20, BOTTOM starts at 60, MIDDLE
		// at 30 and TOP at 0, and each line lowers y by 20.
		if(verAlign == E_VALIGN.BOTTOM) lineY += realLines.Count * font.getHeight();
		else if(verAlign == E_VALIGN.MIDDLE) lineY += realLines.Count * font.getHeight() / 2f;

		curLine = realLines.First;
		LinkedListNode<float> curWidth = lineWidths.First;

		while(curLine != null)
		{
			lineX = calcLineStart(horAlign, curWidth.Value, maxLineWidth);

			for(int i = 0; i < curLine.Value.Length; i++)
			{
				CChar ch = font.getChar(curLine.Value[i]);

				// Each glyph sits at the pen position plus its own delta, and the pen then
				// advances by the glyph's real width.
				locates.AddLast(new SCharLocate(ch, new Vector2(lineX + ch.getDeltaX(), lineY + ch.getDeltaY())));

				lineX += ch.getRealWidth();
			}

			lineY -= font.getHeight();

			curLine = curLine.Next;
			curWidth = curWidth.Next;
		}

		return locates;
	}

	private bool isHebrew(char c)
	{
		// A char counts as Hebrew when its code falls in one of four fixed ranges.
		if((c >= 1488 && c <= 1514) || (c >= 1520 && c <= 1522) || (c >= 1456 && c <= 1476) || (c >= 1425 && c <= 1455))
			return true;
		return false;
	}

	private bool isHebrew(string str)
	{
		for(int i = 0; i < str.Length; i++)
		{
			if(isHebrew(str[i]))
				return true;
		}
		return false;
	}

	private bool isPunct(char c)
	{
		if(c == ' ' || c == ',' || c == '.' || c == ':' || c == ';' || c == '?' || c == '!')
			return true;
		return false;
	}

	/// <summary>
	/// Returns the widest '\n'-separated segment, each measured as the sum of its glyphs' real
	/// widths.
	/// </summary>
	private float getStringWidth(string str)
	{
		LinkedList<float> widths = new LinkedList<float>();

		float w = 0f;
		for(int i = 0; i < str.Length; i++)
		{
			if(str[i] == '\n')
			{
				widths.AddLast(w);
				w = 0f;
			}
			else
			{
				w += font.getChar(str[i]).getRealWidth();
			}
		}
		widths.AddLast(w);

		w = 0f;
		for(LinkedListNode<float> cur = widths.First; cur != null; cur = cur.Next)
		{
			if(cur.Value > w) w = cur.Value;
		}

		return w;
	}

	private float calcLineStart(E_HALIGN align, float lineWidth, float maxLineWidth)
	{
		switch(align)
		{
		case E_HALIGN.LEFT: return 0f;
		// This reduces to -lineWidth / 2, centring each line on x = 0: a 60-wide line starts at
		// -30 whatever maxLineWidth is. Any alignment other than LEFT and MIDDLE right-aligns the
		// line so that it ends at 0.
		case E_HALIGN.MIDDLE: return - maxLineWidth / 2f + (maxLineWidth - lineWidth) / 2f;
		}
		return -lineWidth;
	}

	/// <summary>
	/// Splits on marker, and a trailing marker gives a trailing empty line: "a\nb" gives ["a", "b"]
	/// and "a\n" gives ["a", ""].
	/// </summary>
	private LinkedList<string> devLines(string str, char marker)
	{
		int lastMarker = -1;
		LinkedList<string> lines = new LinkedList<string>();

		for(int i = 0; i < str.Length; i++)
		{
			if(str[i] == marker)
			{
				lines.AddLast(str.Substring(lastMarker + 1, i - 1 - lastMarker));
				lastMarker = i;
			}
		}
		if(str[str.Length - 1] == marker) lines.AddLast(string.Empty);
		else lines.AddLast(str.Substring(lastMarker + 1, str.Length - 1 - lastMarker));

		return lines;
	}

	private LinkedList<string> devLines(string str)
	{
		return devLines(str, '\n');
	}

	/// <summary>
	/// Cuts the string into runs of one class: Hebrew, the punctuation set from isPunct, or
	/// anything else. "ab, c" gives "ab", ", " and "c".
	/// </summary>
	private LinkedList<string> devLinesByHebrew(string str)
	{
		int lastMarker = -1;
		byte lastType = 0, type;

		LinkedList<string> lines = new LinkedList<string>();

		for(int i = 0; i < str.Length; i++)
		{
			if(isHebrew(str[i])) type = 0;
			else if(isPunct(str[i])) type = 1;
			else type = 3;

			if(lastMarker < 0)
			{
				lastMarker = i;
				lastType = type;
			}
			else
			{
				if(lastType != type)
				{
					lines.AddLast(str.Substring(lastMarker, i - lastMarker));
					lastMarker = i;
					lastType = type;
				}
			}
		}
		lines.AddLast(str.Substring(lastMarker, str.Length - lastMarker));
		return lines;
	}

	public string toHebrew(string str)
	{
		LinkedList<string> hebLines = new LinkedList<string>();
		string hebLine;

		LinkedList<string> lines = devLines(str);
		LinkedListNode<string> line = lines.First;
		for(; line != null; line = line.Next)
		{
			if(line.Value.Length > 0)
			{
				LinkedList<string> typedLines = devLinesByHebrew(line.Value);
				hebLine = string.Empty;
				
				// Runs are appended last to first, and Hebrew runs also have their characters
				// reversed. Other runs keep their inner order, so runs A, B, C with B Hebrew
				// become C, reversed B, A.
				for(LinkedListNode<string> typedLine = typedLines.Last; typedLine != null; typedLine = typedLine.Previous)
				{
					if(typedLine.Value.Length > 0)
					{
						if(!isHebrew(typedLine.Value))
						{
							hebLine += typedLine.Value;
						}
						else
						{
							char[] charsLine = typedLine.Value.ToCharArray();
							System.Array.Reverse(charsLine);
							hebLine += new string(charsLine);
						}
					}
				}
				
				hebLines.AddLast(hebLine);
			}
			else hebLines.AddLast(line.Value);
		}

		line = hebLines.First; 
		hebLine = string.Empty;
		for(; line != null; line = line.Next)
		{
			if(line.Value.Length > 0)
			{
				if(line != hebLines.First) hebLine += "\n";
				hebLine += line.Value;
			}
			// An empty line adds only its separator, so blank lines survive the rejoin.
			else if(line != hebLines.First) hebLine += "\n";
		}

		return hebLine;
	}

	/// <summary>
	/// Greedy word wrap. A newline is inserted when the next word would reach maxWidth, except
	/// before the first word.
	/// </summary>
	private string devString(string str, float maxWidth)
	{
		LinkedList<string> words = devLines(str, ' ');
		str = string.Empty;

		// curWidth adds word widths only, not the joining spaces. With maxWidth 100 and words 40,
		// 50 and 30 wide, the total goes 40, then 90, then 120. Since 120 reaches 100, the third
		// word starts a new line with curWidth 30.
		float w, curWidth = 0f;
		for(LinkedListNode<string> word = words.First; word != null; word = word.Next)
		{
			w = getStringWidth(word.Value);
			if(curWidth + w >= maxWidth && str.Length > 0)
			{
				curWidth = w;
				str += "\n";
			}
			else
			{
				curWidth += w;

				// Skips the space when the text so far ends in a newline carried in from the
				// input.
				if(str.Length > 0 && str[str.Length - 1] != '\n')
					str += " ";
			}
			str += word.Value;
		}

		return str;
	}
}
