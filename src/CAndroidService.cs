/*
 * Provides device and app details on Android, mostly through static calls on one Java class, and
 * controls screen dimming through Unity's Screen.sleepTimeout. The constructor records the timeout
 * that enableDimming later restores. A Java call that throws is reported to error and replaced by
 * a fallback such as "en", an empty string or 0.
 */
using UnityEngine;

public class CAndroidService : CObject, IService {

	/// <summary>
	/// The sleep timeout that enableDimming restores.
	/// </summary>
	private int defaultDimming = 0;
	private AndroidJavaClass aClass = null;

	public CAndroidService() {		
		try {
			aClass = new AndroidJavaClass("com.torvazo.plugins.Service");

			defaultDimming = Screen.sleepTimeout;
			// A zero or negative timeout is replaced by 0 and written back to Screen. This keeps
			// defaultDimming non-negative, so enableDimming never sets -1.
			if (defaultDimming <= 0) {
				defaultDimming = 0;
				Screen.sleepTimeout = defaultDimming;
			}
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public string getLanguage() {
		try {
			return aClass.CallStatic<string>("getLanguage");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return "en";
	}

	public string getBundleVersion() {
		try {
			return aClass.CallStatic<string>("getBundleVersion");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return string.Empty;
	}

	public string getBundleIdentifier() {
		try {
			return aClass.CallStatic<string>("getBundleIdentifier");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return string.Empty;
	}

	public string getDeviceIdentifier() {		
		// Read from Unity's SystemInfo rather than from the Java class, so it has no fallback
		// path.
		return SystemInfo.deviceUniqueIdentifier;
	}

	public long getHeapSize() {
		try {
			return aClass.CallStatic<long>("getHeapSize");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return 0;
	}

	public string getMacAddress() {
		try {
			return aClass.CallStatic<string>("getMacAddress");
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return string.Empty;
	}

	public bool isGameCenterSupport() {
		return false;
	}

	public void disableDimming() {
		try {
			// -1 is Unity's SleepTimeout.NeverSleep value.
			Screen.sleepTimeout = -1;
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public void enableDimming() {
		try {
			Screen.sleepTimeout = defaultDimming;
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}
	}

	public bool isDimmingEnabled() {
		try {
			// Only -1 counts as disabled; any other timeout, including 0, reports dimming as
			// enabled.
			return Screen.sleepTimeout == -1?false:true;
		}
		catch(System.Exception exc) {
			error(exc.ToString());
		}

		return true;
	}

	public bool isCanOpenUrl(string url) {
		return false;
	}

	public string getIDFA() {
		return "idfa_android";
	}
}
