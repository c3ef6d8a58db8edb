using UnityEngine;

/// <summary>
/// Web version: there is no Facebook here, so login and share fail at once.
/// </summary>
public class CWebFacebook : IFacebook {

	private E_RESULT result;

	public CWebFacebook() {
	}

	public void release() {
	}

	public void login() {
		result = E_RESULT.FAIL;
	}

	public bool isLogined() {
		return false;
	}

	public void share(string text) {
		result = E_RESULT.FAIL;
	}

	public E_RESULT getResult() {
		return result;
	}
}
