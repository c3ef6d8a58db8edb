/*
 * Looks up localized texts by key in a dictionary parsed from INI data, logging and returning "?"
 * for a missing key. The language is an index into the user config's language list, chosen at
 * construction from the platform language, cycled by nextLanguage, and left unchanged by
 * setLanguage when not found.
 */
using System.Collections.Generic;

public class CLoc
{
	public CLoc()
	{
		setLanguage(Plugins.getService().getLanguage());
	}

	public string getText(string key)
	{
		try
		{
			return texts[key];
		}
		catch
		{
			Fwk.error("loc text id = '" + key + "' not found");
			return "?";
		}
	}

	public void parseTexts(byte[] data)
	{
		texts = Ini.parse(data);
	}

	public string getLanguage()
	{
		return Config.getUserConfig().languages[langIndex];
	}

	public void nextLanguage()
	{
		langIndex++;

		if(langIndex >= Config.getUserConfig().languages.Length)
		{
			langIndex = 0;
		}
	}

	public void setLanguage(string newLang)
	{
		for(int i = 0; i < Config.getUserConfig().languages.Length; ++i)
		{
			if(newLang == Config.getUserConfig().languages[i])
			{
				langIndex = i;
			}
		}
	}

	public bool isRussian()
	{
		return "ru" == getLanguage();
	}

	Dictionary<string, string> texts;
	int langIndex;
}
