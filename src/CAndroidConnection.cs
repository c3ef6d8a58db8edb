using UnityEngine;

/// <summary>
/// Connection check through static Java calls; bridge exceptions are logged and getResult falls
/// back to NONE.
/// </summary>
public class CAndroidConnection : CObject, IConnection {

	private AndroidJavaClass aClass = null;

	public CAndroidConnection() {
		try {
			aClass = new AndroidJavaClass("com.torvazo.plugins.Connection");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void check() {
		try {
			aClass.CallStatic("check");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public E_RESULT getResult() {
		try {
			return (E_RESULT)aClass.CallStatic<int>("getResult");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return E_RESULT.NONE;
	}
}
