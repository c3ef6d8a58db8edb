/// <summary>
/// Vungle video ads: init, availability check, show, polled result, and a stored last-show time in
/// hours.
/// </summary>
public interface IVungle {
	void release();
	void setLastShowHours(double totalHours);
	double getLastShowHours();
	void init(string appId);
	void showAd();
	E_RESULT getResult();
	bool isVideoAvailable();
}
