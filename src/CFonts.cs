using System.Collections.Generic;
using System.IO;

/// <summary>
/// The fonts of the current language. The game's own fonts hold the letters of most languages; a
/// language in OWN_FONTS has its own font1 and font2, which sit differently on the buttons
/// (isStandart is false). The digits font is the same for all.
/// </summary>
public class CFonts : CObject
{
	private static readonly string[] OWN_FONTS = { "ru", "ja", "ko", "zh" };

	private CFont font1;
	private CFont font2;
	private CFont numsFont2;
	private bool standart;

	/// <summary>
	/// The font files of a language in the order font1, font2, numsFont2; they must be cached
	/// before the constructor runs.
	/// </summary>
	public static LinkedList<string> getFiles(string language)
	{
		string path = isStandart(language) ? "fonts/" : "fonts/" + language + "/";
		LinkedList<string> files = new LinkedList<string>();
		files.AddLast(path + "font1.fnt");
		files.AddLast(path + "font2.fnt");
		files.AddLast("fonts/nums2.fnt");
		return files;
	}

	public CFonts(string language)
	{
		standart = isStandart(language);
		LinkedListNode<string> file = getFiles(language).First;
		font1 = load(file.Value);
		font2 = load(file.Next.Value);
		numsFont2 = load(file.Next.Next.Value);
	}

	public override void release()
	{
		base.release();
		font1.release();
		font2.release();
		numsFont2.release();
	}

	public CFont getFont1()
	{
		return font1;
	}

	public CFont getFont2()
	{
		return font2;
	}

	public CFont getNumsFont2()
	{
		return numsFont2;
	}

	public bool isStandart()
	{
		return standart;
	}

	private static bool isStandart(string language)
	{
		return System.Array.IndexOf(OWN_FONTS, language) < 0;
	}

	private CFont load(string fileName)
	{
		return new CFont(new CFontData(new MemoryStream(Fwk.getResMgr().getResource(fileName).getBytes())));
	}
}
