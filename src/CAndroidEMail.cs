using UnityEngine;

/// <summary>
/// E-mail through static Java calls; bridge exceptions are logged and getResult falls back to NONE.
/// </summary>
public class CAndroidEMail : CObject, IEMail {

	private AndroidJavaClass aClass = null;

	public CAndroidEMail() {
		try {
			aClass = new AndroidJavaClass("com.torvazo.plugins.EMail");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void send(string subject, string body) {
		try {
			aClass.CallStatic("send", subject, body);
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
