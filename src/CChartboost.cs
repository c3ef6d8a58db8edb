/// <summary>
/// Chartboost interstitials of the game: one is cached once loading is over and shown when the
/// application comes back to the foreground; a new one is cached after each show.
/// </summary>
public class CChartboost : IGameCollector
{
	private bool loaded;
	private bool needCache;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CChartboost()
	{
	}

	/// <summary>
	/// Called once the scenes are prepared.
	/// </summary>
	public void continueLoad()
	{
		loaded = true;
		Plugins.getChartboost().cacheIntrestitial(null);
	}

	public void process()
	{
		if (needCache) {
			needCache = false;
			Plugins.getChartboost().cacheIntrestitial(null);
		}
	}

	public void onAppForeground()
	{
		if (loaded && Plugins.getChartboost().hasCachedIntrestitial(null)) {
			Plugins.getChartboost().showIntrestitial(null);
			needCache = true;
		}
	}

	// The other events do not concern the interstitials.
	public void onAppBackground() {}
	public void onUnlockBuy() {}
	public void onUnlockCancel() {}
	public void onUnlockSuccess() {}
	public void onMainMenu() {}
	public void onLoadingStart() {}
	public void onComicsStart() {}
	public void onBannerShow() {}
	public void onBannerClick() {}
	public void onPurseItem(string dataName, E_ITEM_TYPE itemType) {}
	public void onPurseScreenEnter() {}
	public void onPurseButtonClick(int index) {}
	public void onPurseSuccess(int index) {}
	public void onPurseAutobuy() {}
	public void onAchievementsClick() {}
	public void onScoresClick() {}
	public void onResetProgress() {}
	public void onRatemeSelect(int value) {}
	public void onRatemeShow() {}
	public void onFacebookLogin(E_RESULT result) {}
	public void onFacebookShare(bool byAllStars) {}
	public void onShopEnterByMenu() {}
	public void onTellFriendsClick() {}
	public void onTellFriendsSuccess() {}
} // CChartboost
