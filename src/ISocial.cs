/// <summary>
/// Game center: one result, polled through getResult, answers the last request.
/// </summary>
public interface ISocial {
	void release();
	void authenticate();
	bool isAuthenticated();
	E_RESULT getResult();
	void reportScore(string id, long score);
	void reportAchiv(string id, double percent);
	void resetAllAchivs();
	void presentAllAchivs();
	void presentAllScores();
}
