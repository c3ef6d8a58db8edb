using UnityEngine;

/// <summary>
/// Simulates a connect request with a dialog that shows the app id and offers two buttons.
/// </summary>
public class CTestTapjoy : CRelator, ITapjoy {

	private E_RESULT result = E_RESULT.NONE;
	private CGuiDialog dialog = null;

	public CTestTapjoy() {
		createGO();
		enableUpdate();
	}

	public override void release() {
		base.release();

		if (dialog != null) {
			dialog.release();
		}
	}

	/// <summary>
	/// Polls the open dialog. A non-negative index ends it, with 0 giving SUCCESS and any other
	/// index FAIL.
	/// </summary>
	public override void onUpdate() {
		if (dialog != null) {
			if (dialog.getIndex() >= 0) {
				if (dialog.getIndex() == 0) {
					result = E_RESULT.SUCCESS;
				}
				else {
					result = E_RESULT.FAIL;
				}

				dialog.release();
				dialog = null;
			}
		}
	}

	public void showOfferwall() {
	}

	public void request(string appId, string secretKey) {
		// A new request releases any dialog still open and resets the result to NONE, so only the
		// latest request is answered.
		if (dialog != null) {
			dialog.release();
		}

		dialog = new CGuiDialog("TapjoyConnect\nAppId = '" + appId + "'", "SUCCESS", "FAIL");
		result = E_RESULT.NONE;
	}

	public E_RESULT getResult() {
		return result;
	}

	public int grabEarnedPoints() {
		return 0;
	}
}
