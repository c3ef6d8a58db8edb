using UnityEngine;

/// <summary>
/// Java bridge for Facebook; nothing is asked of it.
/// </summary>
public class CAndroidFacebook : CObject, IFacebook {

	public CAndroidFacebook(AndroidJavaObject _aObj) {
	}
}
