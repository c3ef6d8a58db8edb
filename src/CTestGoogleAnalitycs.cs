/*
 * Logs each analytics call through Fwk.message and sends nothing anywhere, quoting every argument
 * in the message text.
 */
using UnityEngine;

public class CTestGoogleAnalitycs : CRelator, IGoogleAnalitycs {

	public CTestGoogleAnalitycs() {
	}

	public void trackEvent(string category, string action, string label, int value) {
		Fwk.message("GAN track event: category '" + category + "' action '" + action + "' label '" + label + "' value '" + value.ToString() + "'");
	}

	public void setCustomDimension(int index, string value) {
		Fwk.message("GAN setCustomDimension: index '" + index.ToString() + "' value '" + value + "'");
	}
}
