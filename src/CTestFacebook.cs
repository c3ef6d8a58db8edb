using UnityEngine;

/// <summary>
/// Editor version: login and share show a dialog whose answer becomes the result polled through
/// getResult; a successful login makes isLogined true.
/// </summary>
public class CTestFacebook : CRelator, IFacebook {

	private E_RESULT result = E_RESULT.NONE;
	private CGuiDialog dialog = null;
	private bool logining = false;
	private bool logined = false;

	public CTestFacebook() {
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
				// Index 0 gives SUCCESS, 1 gives FAIL, and any other index gives CANCEL.
				if (dialog.getIndex() == 0) {
					result = E_RESULT.SUCCESS;
					if (logining) {
						logined = true;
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

	public void login() {
		ask("Facebook login");
		logining = true;
	}

	public bool isLogined() {
		return logined;
	}

	public void share(string text) {
		ask("Facebook share\nText = '" + text + "'");
	}

	public E_RESULT getResult() {
		return result;
	}

	private void ask(string text) {
		// A new request closes any open dialog, so only the latest request's answer is recorded.
		if (dialog != null) {
			dialog.release();
		}

		dialog = new CGuiDialog(text, "SUCCESS", "FAIL", "CANCEL");
		result = E_RESULT.NONE;
		logining = false;
	}
}
