using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// config.ini (Platform.getResourcesPath()/config.ini), Ini format, two sections; every key must be
// there (a value may be empty), or isCorrect() is false. Keys are lower case. A value holds no '='.
// Lists are comma separated; booleans are 0 or 1; numbers use a dot.
//
// [config]
// description = Editor version            text shown by the console's "config"
// debug = 1                               debug logger and console
// platform = EDITOR                       build target: EDITOR, ANDROID, IOS or PC
// plugins = DEBUG                         AUTO, DEBUG (test plugins) or WEB
// vertical = 0                            portrait orientation
// screen_sizes = 960x640, 1024x768        sizes for the "@x@" path template
// gameplay_sizes = 320, 640               sizes for the "@x" path template
// commands = init_time                    start-up commands
// download_path =
// google_analitycs_account =
// facebook_app_id =
// purchases_type = 0
// purchases_data1 =
// purchases_data2 =
//
// [user]
// languages = en, ru
// admob_app_id =
// build_date = 2014-01-31                 any invariant-culture date
// editor_enabled = 0
// facebook_url = http://facebook.com/...
// twitter_url = http://twitter.com/...
// purchases = pack1 0.99 30, pack2 1.99 70   "id dollars specs" each
// try_and_buy_purchase = full_version
// try_and_buy_price = $0.99
// banner_request_address = file:///...

/// <summary>
/// Framework configuration, loaded once at start-up from config.ini (format above), with the
/// game's own part in a CUserConfig.
/// </summary>
public static class Config
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private const string FILE_NAME = "config.ini";

	private static bool correct;
	private static bool debug;
	private static bool fastCpu;
	private static bool vertical;
	private static string description;
	private static E_PLATFORM platform;
	private static Vector2[] screenSizes;
	private static float[] gameplaySizes;
	private static LinkedList<string> commands;
	private static CConfigParams parameters;
	private static CUserConfig userConfig;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Defaults that stay when the file can't be read.
	public static void init()
	{
		correct = false;
		debug = false;
		fastCpu = true;
		vertical = false;
		description = string.Empty;
		platform = E_PLATFORM.EDITOR;
		screenSizes = new Vector2[0];
		gameplaySizes = new float[0];
		commands = new LinkedList<string>();
		parameters = new CConfigParams();
		userConfig = null;
	}

	public static void load(Type userConfigType)
	{
		userConfig = (CUserConfig)Activator.CreateInstance(userConfigType);

		try {

			// Read through WWW as every resource is: on Android the file lies inside the package.
			WWW www = new WWW(Platform.getWWWLocalPrefix() + Platform.getResourcesPath() + "/" + FILE_NAME);
			while (!www.isDone) {}
			if (www.error != null) throw new Exception(www.error);

			Dictionary<string, Dictionary<string, string>> ini = Ini.parseEx(www.bytes);
			Dictionary<string, string> cfg = ini["config"];
			Dictionary<string, string> user = ini["user"];

			description = cfg["description"];
			debug = getBool(cfg["debug"]);
			platform = (E_PLATFORM)Enum.Parse(typeof(E_PLATFORM), cfg["platform"], true);
			vertical = getBool(cfg["vertical"]);

			string[] list = getList(cfg["screen_sizes"]);
			screenSizes = new Vector2[list.Length];
			for (int i=0; i<list.Length; ++i) {

				string[] size = list[i].Split('x');
				screenSizes[i] = new Vector2(getFloat(size[0]), getFloat(size[1]));
			}

			list = getList(cfg["gameplay_sizes"]);
			gameplaySizes = new float[list.Length];
			for (int i=0; i<list.Length; ++i) gameplaySizes[i] = getFloat(list[i]);

			commands = new LinkedList<string>(getList(cfg["commands"]));

			parameters.plugins = (E_PLUGINS)Enum.Parse(typeof(E_PLUGINS), cfg["plugins"], true);
			parameters.downloadPath = cfg["download_path"];
			parameters.googleAnalitycsAccount = cfg["google_analitycs_account"];
			parameters.facebookAppId = cfg["facebook_app_id"];
			parameters.purchasesType = int.Parse(cfg["purchases_type"], CultureInfo.InvariantCulture);
			parameters.purchasesData1 = cfg["purchases_data1"];
			parameters.purchasesData2 = cfg["purchases_data2"];

			userConfig.languages = getList(user["languages"]);
			userConfig.admobAppId = user["admob_app_id"];
			userConfig.buildDate = DateTime.Parse(user["build_date"], CultureInfo.InvariantCulture);
			userConfig.editorEnabled = getBool(user["editor_enabled"]);
			userConfig.facebookUrl = user["facebook_url"];
			userConfig.twitterUrl = user["twitter_url"];

			list = getList(user["purchases"]);
			userConfig.purchases = new CPurchaseItem[list.Length];
			for (int i=0; i<list.Length; ++i) {

				string[] item = list[i].Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
				userConfig.purchases[i] = new CPurchaseItem();
				userConfig.purchases[i].id = item[0];
				userConfig.purchases[i].dollars = getFloat(item[1]);
				userConfig.purchases[i].specs = int.Parse(item[2], CultureInfo.InvariantCulture);
			}

			userConfig.tryAndBuyPurchase = user["try_and_buy_purchase"];
			userConfig.tryAndBuyPrice = user["try_and_buy_price"];
			userConfig.bannerRequestAddress = user["banner_request_address"];

			correct = true;

		} catch (Exception e) {

			// Logging isn't up yet: this goes to the Unity log; Fwk reports the bad config itself.
			Debug.LogError("Config: " + e.Message);
			correct = false;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static bool isCorrect()
	{
		return correct;
	}

	public static bool isDebugEnabled()
	{
		return debug;
	}

	public static string getDescription()
	{
		return description;
	}

	public static E_PLATFORM getPlatform()
	{
		return platform;
	}

	public static bool isVertecalOrientation()
	{
		return vertical;
	}

	public static Vector2[] getScreenSizes()
	{
		return screenSizes;
	}

	public static float[] getGameplaySizes()
	{
		return gameplaySizes;
	}

	public static LinkedList<string> getCommands()
	{
		return commands;
	}

	public static CConfigParams getParams()
	{
		return parameters;
	}

	public static CUserConfig getUserConfig()
	{
		return userConfig;
	}

	// Run-time flag, set by the game at start-up (false on slow devices).
	public static void setFastCpu(bool _fastCpu)
	{
		fastCpu = _fastCpu;
	}

	public static bool isFastCpu()
	{
		return fastCpu;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static bool getBool(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture)!=0;
	}

	private static float getFloat(string value)
	{
		return float.Parse(value.Trim(), CultureInfo.InvariantCulture);
	}

	private static string[] getList(string value)
	{
		string[] list = value.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		for (int i=0; i<list.Length; ++i) list[i] = list[i].Trim();
		return list;
	}
}
