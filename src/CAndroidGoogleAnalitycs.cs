/*
 * Forwards analytics events and custom dimensions by method name to a wrapped Android Java object.
 * Any exception from the Java call is passed to error and not rethrown, so callers never see a
 * failure.
 */
using UnityEngine;

public class CAndroidGoogleAnalitycs : CObject, IGoogleAnalitycs {

	private AndroidJavaObject aObj = null;

	public CAndroidGoogleAnalitycs(AndroidJavaObject _aObj) {
		aObj = _aObj;
	}

	public void trackEvent(string category, string action, string label, int value) {
		try {
			aObj.Call("trackEvent", category, action, label, value);
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void setCustomDimension(int index, string value) {
		try {
			aObj.Call("setCustomDimension", index, value);
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}
}
