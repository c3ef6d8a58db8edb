using UnityEngine;

/// <summary>
/// Java bridge for Facebook; bridge exceptions are logged and the getters fall back to false or
/// NONE.
/// </summary>
public class CAndroidFacebook : CObject, IFacebook {

	private AndroidJavaObject aObj = null;

	public CAndroidFacebook(AndroidJavaObject _aObj) {
		aObj = _aObj;
	}

	public void login() {
		try {
			aObj.Call("login");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public bool isLogined() {
		try {
			return aObj.Call<bool>("isLogined");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return false;
	}

	public void share(string text) {
		try {
			aObj.Call("share", text);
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
}
