using UnityEngine;

/// <summary>
/// Web version: a web player is online, so every check succeeds at once.
/// </summary>
public class CWebConnection : IConnection {

	private E_RESULT result;

	public CWebConnection() {
	}

	public void release() {
	}

	public void check() {
		result = E_RESULT.SUCCESS;
	}

	public E_RESULT getResult() {
		return result;
	}
}
