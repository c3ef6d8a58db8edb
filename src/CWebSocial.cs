using UnityEngine;

/// <summary>
/// Web version: there is no game center, so the player is never authenticated and every request
/// fails at once (a success would make CSocialSender authenticate again and again).
/// </summary>
public class CWebSocial : ISocial {

	public CWebSocial() {
	}

	public void release() {
	}

	public void authenticate() {
	}

	public bool isAuthenticated() {
		return false;
	}

	public E_RESULT getResult() {
		return E_RESULT.FAIL;
	}

	public void reportScore(string id, long score) {
	}

	public void reportAchiv(string id, double percent) {
	}

	public void resetAllAchivs() {
	}

	public void presentAllAchivs() {
	}

	public void presentAllScores() {
	}
}
