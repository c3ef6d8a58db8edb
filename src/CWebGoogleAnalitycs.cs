/*
 * Accepts every analytics call, release included, and does nothing with it.
 */
using UnityEngine;

public class CWebGoogleAnalitycs : IGoogleAnalitycs {

	public CWebGoogleAnalitycs() {
	}

	public void release() {
	}

	public void trackEvent(string category, string action, string label, int value) {

	}

	public void setCustomDimension(int index, string value) {
		
	}
}
