/*
 * Returns a fixed value for each device query and reports game center support as true. Dimming
 * requests are ignored, and dimming is always reported as enabled. Only getDeviceIdentifier reads
 * a real value, from Unity's SystemInfo.
 */
using UnityEngine;

public class CTestService : CObject, IService {

	public CTestService() {		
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

	public long getHeapSize() {
		return 0;
	}

	public string getMacAddress() {
		return "unknown";
	}

	public string getDeviceIdentifier() {
		return SystemInfo.deviceUniqueIdentifier;
	}

	public bool isGameCenterSupport() {
		return true;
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
		return "idfa_test";
	}
}
