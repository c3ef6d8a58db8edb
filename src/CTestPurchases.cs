/*
 * Simulates purchases by asking the tester through on-screen dialogs. buy, checkSupported and
 * restore reset the result to NONE and set a state. onUpdate then waits WAIT_TIME seconds and
 * opens a dialog for that state. Once a button is chosen, it stores the result, returns to NONE
 * and releases the dialog. Callers poll getResult until it leaves NONE.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTestPurchases : CRelator, IPurchases {

	private const float WAIT_TIME = 1.0f;
	/// <summary>
	/// Seconds accumulated from Timer.delta since the last request; each request method resets it.
	/// </summary>
	private float waitTime = 0.0f;

	private enum E_STATE {
		NONE = 0,
		BUY,
		CHECK,
		RESTORE
	};

	private E_STATE state;
	private string pursId = null;
	private E_RESULT result = E_RESULT.NONE;

	private CGuiDialog dialog = null;

	public CTestPurchases() {
		createGO();
		enableUpdate();
	}

	public override void release() {
		// A dialog still on screen is released too.
		base.release();

		if (dialog != null) {
			dialog.release();
		}
	}

	public void checkSupported() {
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		state = E_STATE.CHECK;
	}

	public void buy(string id) {
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		pursId = id;
		state = E_STATE.BUY;
	}

	public E_RESULT getResult() {
		return result;
	}

	public void restore() {
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		state = E_STATE.RESTORE;
	}

	public string robRestored() {
		return null;
	}

	public bool isNeedPopup() {
		return true;
	}

	public override void onUpdate() {
		if (state == E_STATE.BUY) {
			if (dialog == null) {
				// For example, with a Timer.delta of 0.25 the total reaches 1.0 on the fourth
				// update, and the dialog opens then.
				waitTime += Timer.delta;
				if (waitTime >= WAIT_TIME) {
					LinkedList<string> buttons = new LinkedList<string>();
					buttons.AddLast("Do you want buy the '" + pursId + "'");
					buttons.AddLast("Yes");
					buttons.AddLast("Fail");
					buttons.AddLast("No");

					dialog = new CGuiDialog(buttons);					
				}
			}
			else {
				// A negative index means no choice yet. Index 0 gives SUCCESS, 1 gives FAIL and
				// any higher index gives CANCEL.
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

					state = E_STATE.NONE;

					dialog.release();
					dialog = null;
				}
			}
		}
		else if (state == E_STATE.CHECK) {
			if (dialog == null) {
				waitTime += Timer.delta;
				if (waitTime >= WAIT_TIME) {
					LinkedList<string> buttons = new LinkedList<string>();
					buttons.AddLast("Check purchases support");
					buttons.AddLast("Success");					
					buttons.AddLast("Fail");

					dialog = new CGuiDialog(buttons);					
				}
			}
			else {
				if (dialog.getIndex() >= 0) {
					// Here only index 0 succeeds; every other choice is FAIL.
					if (dialog.getIndex() == 0) {
						result = E_RESULT.SUCCESS;
					}
					else { 
						result = E_RESULT.FAIL;
					}

					state = E_STATE.NONE;

					dialog.release();
					dialog = null;
				}
			}
		}
		else if (state == E_STATE.RESTORE) {
			if (dialog == null) {
				waitTime += Timer.delta;
				if (waitTime >= WAIT_TIME) {
					LinkedList<string> buttons = new LinkedList<string>();
					buttons.AddLast("Check restore result");
					buttons.AddLast("Success");					
					buttons.AddLast("Fail");

					dialog = new CGuiDialog(buttons);					
				}
			}
			else {
				if (dialog.getIndex() >= 0) {
					if (dialog.getIndex() == 0) {
						result = E_RESULT.SUCCESS;
					}
					else { 
						result = E_RESULT.FAIL;
					}

					state = E_STATE.NONE;

					dialog.release();
					dialog = null;
				}
			}
		}		
	}

	public void checkPurchases() {
		// Finishes at once with FAIL, without a dialog or state change.
		result = E_RESULT.FAIL;
	}

	public string robPurchases() {
		return string.Empty;
	}

	public void showAdv() {
		
	}
}
