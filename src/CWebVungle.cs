/*
 * Keeps only the last-show hours set by the caller. The ad calls do nothing, no video is ever
 * available and getResult stays NONE.
 */
using UnityEngine;

public class CWebVungle : CObject, IVungle {

	private double _totalHours;

	public CWebVungle() {}

	public void setLastShowHours(double totalHours) {
		_totalHours = totalHours;
	}

	public double getLastShowHours() {
		return _totalHours;
	}

	public void init(string appId){}
	public void showAd() {}
	public E_RESULT getResult() { return E_RESULT.NONE; }
	public bool isVideoAvailable() { return false; }
}
