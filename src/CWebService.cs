/*
 * Answers every device query with a fixed value such as "en", "unknown" or 0. Dimming calls do
 * nothing, and dimming is always reported as enabled. Unlike CTestService, the device identifier
 * is fixed here too.
 */
using UnityEngine;

public class CWebService : IService {

	public CWebService() {		
	}

	public void release() {		
	}

	public string getLanguage() {
		return "en";
	}

	public string getBundleVersion() {
		return "unknown";
	}

	public string getBundleIdentifier() {
		return "com.torvazo.default";
	}

	public string getMacAddress() {
		return "unknown";
	}

	public long getHeapSize() {
		return 0;
	}

	public string getDeviceIdentifier() {
		return "unknown";
	}

	public bool isGameCenterSupport() {
		return false;
	}

	public void disableDimming() {
	}

	public void enableDimming() {
	}

	public bool isDimmingEnabled() {	
		return true;
	}

	public bool isCanOpenUrl(string url) {		
		return false;
	}

	public string getIDFA() {
		return "unknown";
	}
}
