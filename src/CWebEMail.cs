using UnityEngine;

/// <summary>
/// Web version: no mail can be sent, so every request fails at once.
/// </summary>
public class CWebEMail : IEMail {

	private E_RESULT result;

	public CWebEMail() {
	}

	public void release() {
	}

	public void send(string subject, string body) {
		result = E_RESULT.FAIL;
	}

	public E_RESULT getResult() {
		return result;
	}
}
