/*
 * One dialog is kept at a time: ask releases any open one, resets the result to NONE and clears
 * authenticating, which authenticate sets again right after, so only the authenticate dialog can
 * mark the player authenticated. onUpdate turns the answer into SUCCESS, FAIL or CANCEL by button
 * index and releases the dialog. Once set, authenticated stays true for the object's life.
 */
using UnityEngine;

/// <summary>
/// Editor version: authenticate, reset and present show a dialog whose answer becomes the result
/// polled through getResult (CANCEL only while authenticating, the one state where CSocialSender
/// takes it); reports are only logged and succeed at once.
/// </summary>
public class CTestSocial : CRelator, ISocial {

	private E_RESULT result = E_RESULT.NONE;
	private CGuiDialog dialog = null;
	private bool authenticating = false;
	private bool authenticated = false;

	public CTestSocial() {
		createGO();
		enableUpdate();
	}

	public override void release() {
		base.release();

		if (dialog != null) {
			dialog.release();
		}
	}

	public override void onUpdate() {
		if (dialog != null) {
			if (dialog.getIndex() >= 0) {
				if (dialog.getIndex() == 0) {
					result = E_RESULT.SUCCESS;
					if (authenticating) {
						authenticated = true;
					}
				}
				else if (dialog.getIndex() == 1) {
					result = E_RESULT.FAIL;
				}
				else {
					result = E_RESULT.CANCEL;
				}

				dialog.release();
				dialog = null;
			}
		}
	}

	public void authenticate() {
		ask("GameCenter authenticate", true);
		// Set after ask, since ask clears it; in the other order a SUCCESS answer would not
		// authenticate.
		authenticating = true;
	}

	public bool isAuthenticated() {
		return authenticated;
	}

	public E_RESULT getResult() {
		return result;
	}

	public void reportScore(string id, long score) {
		Fwk.message("Social report score: id '" + id + "' score '" + score.ToString() + "'");
		// Reports leave the dialog alone, so an answer to a dialog still open later overwrites
		// this SUCCESS.
		result = E_RESULT.SUCCESS;
	}

	public void reportAchiv(string id, double percent) {
		Fwk.message("Social report achievement: id '" + id + "' percent '" + percent.ToString() + "'");
		result = E_RESULT.SUCCESS;
	}

	public void resetAllAchivs() {
		ask("GameCenter reset all achievements", false);
	}

	public void presentAllAchivs() {
		ask("GameCenter present all achievements", false);
	}

	public void presentAllScores() {
		ask("GameCenter present all scores", false);
	}

	private void ask(string text, bool canCancel) {
		if (dialog != null) {
			dialog.release();
		}

		dialog = canCancel ? new CGuiDialog(text, "SUCCESS", "FAIL", "CANCEL") : new CGuiDialog(text, "SUCCESS", "FAIL");
		result = E_RESULT.NONE;
		authenticating = false;
	}
}
