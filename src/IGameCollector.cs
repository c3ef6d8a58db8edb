/// <summary>
/// Listener of the events outside a match: application, menu, purchases, banner and social.
/// </summary>
public interface IGameCollector
{
	void onAppBackground();
	void onAppForeground();
	void onUnlockBuy();
	void onUnlockCancel();
	void onUnlockSuccess();
	void onMainMenu();
	void onLoadingStart();
	void onComicsStart();
	void onBannerShow();
	void onBannerClick();
	void onPurseItem(string dataName, E_ITEM_TYPE itemType);
	void onPurseScreenEnter();
	void onPurseButtonClick(int index);
	void onPurseSuccess(int index);
	void onPurseAutobuy();
	void onAchievementsClick();
	void onScoresClick();
	void onResetProgress();
	/// <summary>value: above 0 yes, below 0 no, 0 later.</summary>
	void onRatemeSelect(int value);
	void onRatemeShow();
	void onFacebookLogin(E_RESULT result);
	void onFacebookShare(bool byAllStars);
	void onShopEnterByMenu();
	void onTellFriendsClick();
	void onTellFriendsSuccess();
}
