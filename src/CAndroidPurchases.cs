/*
 * Relays store actions (support check, buy, restore, purchase check, ad display) by name to an
 * Android Java object. These actions return at once. The outcome is polled through getResult, and
 * restored or pending purchase data is taken with robRestored and robPurchases. Exceptions go to
 * error, and the getters then fall back to a default.
 */
using UnityEngine;

public class CAndroidPurchases : CObject, IPurchases {

	private AndroidJavaObject aObj = null;

	public CAndroidPurchases(AndroidJavaObject _aObj) {
		aObj = _aObj;
	}

	public void checkSupported() {
		try {
			aObj.Call("checkSupported");
		}
		catch(System.Exception exc) {
			error(exc.ToString());	
		}
	}

	public void buy(string id) {
		try {
			aObj.Call("buy", id);
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public E_RESULT getResult() {
		try {
			// The Java int is cast to E_RESULT, so both sides must share numeric codes.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return E_RESULT.NONE;
	}

	public void restore() {
 		try {
			aObj.Call("restore");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public string robRestored() {
		try {
			return aObj.Call<string>("robRestored");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		// On failure this returns null, whereas robPurchases returns string.Empty, so callers must
		// handle both.
		return null;
	}

	public bool isNeedPopup() {
		try {
			return aObj.Call<bool>("isNeedPopup");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return false;
	}

	public void checkPurchases() {
		try {
			aObj.Call("checkPurchases");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public string robPurchases() {
		try {
			return aObj.Call<string>("robPurchases");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return string.Empty;
	}

	public void showAdv() {
		try {
			aObj.Call("showAdv");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}
}
