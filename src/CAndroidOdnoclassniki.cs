/*
 * Wraps an Android Java object and relays connection, friend-list and invite calls to it by method
 * name. The requests return at once, and callers then poll getResult and read the friends data.
 * Exceptions go to error, and the query methods then return a fallback value.
 */
using UnityEngine;

public class CAndroidOdnoclassniki : CObject, IOdnoclassniki {

	private AndroidJavaObject aObj = null;

	public CAndroidOdnoclassniki(AndroidJavaObject _aObj) {
		aObj = _aObj;
	}

	public void checkConnection() {
		try {
			aObj.Call("checkConnection");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void sendGetFriendsRequest(int count) {
		try {
			aObj.Call("sendGetFriendsRequest", count);
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public string unloadFriendsInfo() {
		try {
			return aObj.Call<string>("unloadFriendsInfo");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return string.Empty;
	}

	public void inviteFriends(string ids, string text) {		
		try {
			aObj.Call("inviteFriends", ids, text);
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public bool isEndOfFriendsList() {
		try {
			return aObj.Call<bool>("isEndOfFriendsList");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return false;
	}	

	public E_RESULT getResult() {
		try {
			// The Java int is cast straight to E_RESULT, so the Java codes must match the enum's
			// numeric values; NONE is returned if the call throws.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return E_RESULT.NONE;
	}

	/// <summary>
	/// The base class is released first, and the Java object is told to release afterwards.
	/// </summary>
	public override void release() {
		base.release();

		try {
			aObj.Call("release");
		}
		catch(System.Exception exc) {
			error(exc.ToString());  
		}		
	}
}
