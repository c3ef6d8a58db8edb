/*
 * Check and onUpdate meet through the dialog field: check drops any open dialog and resets the
 * result, and each frame onUpdate maps the chosen index to SUCCESS for the first button and FAIL
 * for any other, then releases the dialog.
 */
using UnityEngine;

/// <summary>
/// Editor version: each check shows a dialog whose answer becomes the result polled through
/// getResult.
/// </summary>
public class CTestConnection : CRelator, IConnection {

	private E_RESULT result = E_RESULT.NONE;
	private CGuiDialog dialog = null;

	public CTestConnection() {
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
				}
				else {
					result = E_RESULT.FAIL;
				}

				dialog.release();
				dialog = null;
			}
		}
	}

	public void check() {
		if (dialog != null) {
			dialog.release();
		}

		dialog = new CGuiDialog("Check connection", "SUCCESS", "FAIL");
		// Reset so a poll before the answer reads NONE, not the previous check's result.
		result = E_RESULT.NONE;
	}

	public E_RESULT getResult() {
		return result;
	}
}
