/*
 * Send drops any open dialog and resets the result to NONE; onUpdate then maps the chosen button
 * to SUCCESS, FAIL or CANCEL by index 0, 1 or higher, and releases the dialog so one answer is
 * read once.
 */
using UnityEngine;

/// <summary>
/// Editor version: each send shows a dialog whose answer becomes the result polled through
/// getResult.
/// </summary>
public class CTestEMail : CRelator, IEMail {

	private E_RESULT result = E_RESULT.NONE;
	private CGuiDialog dialog = null;

	public CTestEMail() {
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

	public void send(string subject, string body) {
		if (dialog != null) {
			dialog.release();
		}

		// Only the subject goes into the dialog's text; the body is not shown.
		dialog = new CGuiDialog("Send e-mail\nSubject = '" + subject + "'", "SUCCESS", "FAIL", "CANCEL");
		result = E_RESULT.NONE;
	}

	public E_RESULT getResult() {
		return result;
	}
}
