/// <summary>
/// Device and platform queries: language, bundle data, identifiers, heap size, Game Center support,
/// screen dimming and URL checks.
/// </summary>
public interface IService {
	void release();
	string getLanguage();
	string getBundleVersion();
	string getBundleIdentifier();
	string getMacAddress();
	long getHeapSize();
	string getDeviceIdentifier();
	bool isGameCenterSupport();
	void disableDimming();
	void enableDimming();
	bool isDimmingEnabled();
	bool isCanOpenUrl(string url);
	string getIDFA();
}
