/// <summary>
/// Chartboost interstitials by location: init, cache, check, show; the outcome is polled through
/// getResult.
/// </summary>
public interface IChartboost {
	void release();
	void init(string appId, string appSignature);
	E_RESULT getResult();
	void showIntrestitial(string location);
	void cacheIntrestitial(string location);
	bool hasCachedIntrestitial(string location);
}
