using System;

/// <summary>
/// The game's own settings, from the [user] section of config.ini (see Config).
/// </summary>
public class CUserConfig
{
	public string[] languages;
	public string admobAppId;
	public DateTime buildDate;
	// Starts the level editor scene instead of the game.
	public bool editorEnabled;
	public string facebookUrl;
	public string twitterUrl;
	// In the order of the shop's buttons.
	public CPurchaseItem[] purchases;
	// Purchase that unlocks the full version, and its price as shown.
	public string tryAndBuyPurchase;
	public string tryAndBuyPrice;
	// Address of the promo banner's config.
	public string bannerRequestAddress;
}
