/*
 * Passes connect, offerwall and points calls by name to an Android Java object. Results are polled
 * with getResult and grabEarnedPoints. Exceptions go to error, and the getters then return NONE or
 * 0.
 */
using UnityEngine;

public class CAndroidTapjoy : CObject, ITapjoy {

	private AndroidJavaObject aObj = null;

	public CAndroidTapjoy(AndroidJavaObject _aObj) {
		aObj = _aObj;
	}

	public void request(string appId, string secretKey) {
		try {
			aObj.Call("request", appId, secretKey);
		}
		catch(System.Exception exc) {
			error(exc.ToString());		
		}
	}

	public void showOfferwall() {
		try {
			aObj.Call("showOfferwall");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void getTapPoints() {
		try {
			aObj.Call("getTapPoints");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public E_RESULT getResult() {
		try {
			// The Java int is cast to E_RESULT, so both sides must use the same numeric codes.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return E_RESULT.NONE;
	}

	public int grabEarnedPoints() {
		try {
			return aObj.Call<int>("grabEarnedPoints");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return 0;
	}
}
