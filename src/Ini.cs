/*
 * Parses INI-style text from a byte array or stream into dictionaries: parse returns one flat
 * key/value map, and parseEx returns a map from section names to key/value maps. checkFormat
 * guesses the encoding from the first two bytes. After that, readSymbol returns one character per
 * byte or per little-endian byte pair. Both parsers read line by line and treat either \n or \r as
 * a line end. parseEx finds a section header and hands the stream to the private parse, which
 * reads keys until the next header and then rewinds to it so parseEx sees that header too.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public static class Ini
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private enum E_FORMAT
	{
		/// <summary>
		/// Format not yet detected, or fewer than two bytes were available.
		/// </summary>
		UNKNOWN,
		/// <summary>
		/// Each byte maps to one char.
		/// </summary>
		BYTES,
		/// <summary>
		/// Follows an FF FE byte order mark; two bytes make one char.
		/// </summary>
		UNICODE,
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void print(Dictionary<string, Dictionary<string, string>> ini)
	{
		foreach (KeyValuePair<string, Dictionary<string, string>> iniVal in ini) {

			MonoBehaviour.print("[" + iniVal.Key + "]");

			foreach (KeyValuePair<string, string> pair in iniVal.Value)
				MonoBehaviour.print("'" + pair.Key + "' = '" + pair.Value + "'");
		}
	}

	public static void print(Dictionary<string, string> ini)
	{
		foreach (KeyValuePair<string, string> pair in ini)
			MonoBehaviour.print("'" + pair.Key + "' = '" + pair.Value + "'");
	}

	public static Dictionary<string, string> parse(byte[] bytesData)
	{
		return parse(bytesData, true);
	}
	
	public static Dictionary<string, string> parse(Stream stream)
	{
		return parse(stream, true, E_FORMAT.UNKNOWN);
	}

	public static Dictionary<string, string> parse(byte[] bytesData, bool lowerCase)
	{
		MemoryStream stream = new MemoryStream(bytesData);

		Dictionary<string, string> ini = parse(stream, lowerCase, E_FORMAT.UNKNOWN);
		
		stream.Close();

		return ini;
	}

	public static Dictionary<string, Dictionary<string, string>> parseEx(byte[] bytesData)
	{
		return parseEx(bytesData, true);
	}

	public static Dictionary<string, Dictionary<string, string>> parseEx(Stream stream)
	{
		return parseEx(stream, true);
	}

	public static Dictionary<string, Dictionary<string, string>> parseEx(byte[] bytesData, bool lowerCase)
	{
		MemoryStream stream = new MemoryStream(bytesData);

		Dictionary<string, Dictionary<string, string>> ini = parseEx(stream, lowerCase);
		
		stream.Close();

		return ini;
	}

	/// <summary>
	/// Lines before the first header, and any line without a '[' before a ']', are skipped at this
	/// level. A section name is the untrimmed text between the first '[' and the first ']', and its
	/// case is kept. A repeated section merges into the earlier one and later keys win: [a] x=1
	/// followed by [a] x=2 y=3 gives a with x=2 and y=3.
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> parseEx(Stream stream, bool lowerCase)
	{
		Dictionary<string, Dictionary<string, string>> ret = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> iniP = null;
		Dictionary<string, string> retP;
		string line;
		int i, j;
		E_FORMAT format = E_FORMAT.UNKNOWN;
		char symbol;
		char[] symbols;

		for (;;) {

			line = null;

			for (;;) {

				if (format==E_FORMAT.UNKNOWN) {

					format = checkFormat(stream, out symbols);

					if (format==E_FORMAT.UNKNOWN) throw new System.Exception("unknown ini-file format");

					for (int n=0; n<symbols.Length; ++n) {

						if (symbols[n]=='\n' || symbols[n]=='\r') {

							// Appending "" turns a null line into an empty one, so a blank line is
							// told apart from end of stream. line stays null only when nothing was
							// read. A character after the line break is read again.
							line += "";
							// If the first two bytes are 'k','\n' (n=1), the position stays put.
							// If they are '\n','k' (n=0), it moves back one byte so 'k' starts the
							// next line.
							stream.Position -= symbols.Length - 1 - n;
							break;
						}

						line += symbols[n];
					}
				
				} else if (readSymbol(stream, format, out symbol)) {

					// A \r\n pair ends the line at \r and yields an empty line at \n, which both
					// parsers then skip.
					if (symbol=='\n' || symbol=='\r') {
						
						line += "";
						break;
					}
					
					line += symbol;
				
				} else break;
			}
			
			if (line==null) break;

			i = line.IndexOf('[');
			j = line.IndexOf(']');
			
			if (i>=0 && j>=0 && i<j) {
				
				// parse reads this section's keys with the format already detected and leaves the
				// stream at the next header line or at the end.
				iniP = parse(stream, lowerCase, format);
				
				line = line.Substring(i + 1, j - 1 - i);
				
				if (ret.ContainsKey(line)) {
					retP = ret[line];
					foreach (KeyValuePair<string, string> pair in iniP) retP[pair.Key] = pair.Value;
					retP = null;
				} else {
					ret[line] = iniP;
				}

				iniP = null;
			}
		}

		return ret;
	}

	/// <summary>
	/// Reads key/value lines until end of stream or a header line. A format of UNKNOWN makes it
	/// detect the encoding from the current position.
	/// </summary>
	private static Dictionary<string, string> parse(Stream stream, bool lowerCase, E_FORMAT format)
	{
		Dictionary<string, string> ini = new Dictionary<string, string>();
		string line;
		int i, j, n;
		char symbol;
		char[] symbols;
		string[] lex;

		for (;;) {
			
			long pos = stream.Position;
			
			line = null;
			
			for (;;) {
				
				if (format==E_FORMAT.UNKNOWN) {
					
					format = checkFormat(stream, out symbols);
					
					if (format==E_FORMAT.UNKNOWN) throw new System.Exception("unknown ini-file format");

					for (int n1=0; n1<symbols.Length; ++n1) {

						if (symbols[n1]=='\n' || symbols[n1]=='\r') {
							line += "";
							stream.Position -= symbols.Length - 1 - n1;
							break;
						}

						line += symbols[n1];
					}

				} else if (readSymbol(stream, format, out symbol)) {
					
					if (symbol=='\n' || symbol=='\r') {
						
						line += "";
						break;
					}
					
					line += symbol;
					
				} else break;
			}
			
			if (line==null) break;
			
			i = line.IndexOf('[');
			j = line.IndexOf(']');
			
			if (i>=0 && j>=0 && i<j) {
				
				// Rewinds to the start of the header line so the caller reads that header itself.
				stream.Position = pos;
				break;
			}
			
			// Literal backslash-n sequences become real line breaks, which lets a value span
			// lines.
			line = line.Replace("\\n", "\n");
			// Only the text before the first '=' and the text between the first and second '=' are
			// used: 'a = b = c' gives key 'a' and value 'b'.
			lex = line.Split(new char[]{'='});

			// Lines without '=' are ignored, blank lines included.
			if (lex.Length>1) {

				for (n=0; n<2; ++n) {

					for (;;) {

						// Removes one leading space, tab or line break per pass, until the first
						// character is none of these.
						i = lex[n].IndexOf(' ');
						if (i!=0) i = lex[n].IndexOf('\t');
						if (i!=0) i = lex[n].IndexOf('\n');
						if (i!=0) i = lex[n].IndexOf('\r');
						
						if (i==0) lex[n] = lex[n].Remove(i, 1);
						else break;
					}

					for (;;) {

						if (lex[n].Length==0) break;

						i = lex[n].LastIndexOf(' ');
						if (i!=lex[n].Length-1) i = lex[n].IndexOf('\n');
						if (i!=lex[n].Length-1) i = lex[n].IndexOf('\r');
						if (i!=lex[n].Length-1) i = lex[n].LastIndexOf('\t');

						if (i==lex[n].Length-1) lex[n] = lex[n].Remove(i, 1);
						else break;
					}
				}

				// Keys are lower-cased only here and values keep their case. With lowerCase, 'Key'
				// and 'KEY' collide, and because duplicate keys overwrite, the last one wins.
				if (lowerCase) lex[0] = lex[0].ToLower();
				ini[lex[0]] = lex[1];
			}
		} 

		return ini;
	}

	private static bool readSymbol(Stream stream, E_FORMAT format, out char symbol)
	{
		symbol = '?';

		if (format==E_FORMAT.BYTES) {

			int s = stream.ReadByte();

			if (s>=0) {

				symbol = (char)s;
				return true;
			}

		} else if (format==E_FORMAT.UNICODE) {

			int s1 = stream.ReadByte();

			if (s1>=0) {

				int s2 = stream.ReadByte();

				if (s2>=0) {

					// Little-endian: bytes 0x41 0x00 give 'A'. A lone trailing byte is treated as
					// end of stream.
					symbol = (char)(s1 + (s2 << 8));
					return true;
				}
			}
		}

		return false;
	}

	private static E_FORMAT checkFormat(Stream stream, out char[] symbols)
	{
		symbols = new char[0];
		int s1 = stream.ReadByte();

		if (s1>=0) {

			int s2 = stream.ReadByte();

			if (s2>=0) {

				// Bytes FF FE combine to 0xFEFF, the UTF-16 little-endian byte order mark, which
				// is consumed. Any other pair is returned as two single-byte chars that begin the
				// first line.
				int s = s1 + (s2 << 8);

				if (s==0xFEFF) return E_FORMAT.UNICODE; // BOM
				else {
					symbols = new char[2];
					symbols[0] = (char)s1;
					symbols[1] = (char)s2;
					return E_FORMAT.BYTES;
				}
			}

			// A stream shorter than two bytes yields UNKNOWN, which makes both parsers throw.
			return E_FORMAT.UNKNOWN;

		} else return E_FORMAT.UNKNOWN;
	}
}
