/*
 * Relays ad setup, display and availability checks to an Android Java object. The last-show time
 * in hours is kept on the C# side only. Exceptions go to error, and the getters then return NONE
 * or false.
 */
using UnityEngine;

public class CAndroidVungle : CObject, IVungle {

	private AndroidJavaObject aObj = null;
	/// <summary>
	/// Starts at 0.0; only setLastShowHours changes it, and it is never passed to Java.
	/// </summary>
	private double _totalHours;

	public CAndroidVungle(AndroidJavaObject _aObj) {
		aObj = _aObj;
		_totalHours = 0.0;
	}

	public void setLastShowHours(double totalHours) {
		_totalHours = totalHours;
	}

	public double getLastShowHours() {
		return _totalHours;
	}

	public void init(string appId) {
		try {
			aObj.Call("init", appId);
		}
		catch(System.Exception exc) {
			error(exc.ToString());		
		}
	}

	public void showAd() {
		try {
			aObj.Call("showAd");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public E_RESULT getResult() {
		try {
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return E_RESULT.NONE;
	}

	public bool isVideoAvailable() {
		try {
			return aObj.Call<bool>("isVideoAvailable");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return false;
	}
}
