/// <summary>
/// Google Analytics contract: tracks category/action/label/value events and sets custom dimensions
/// by index.
/// </summary>
public interface IGoogleAnalitycs {
	void release();
	void trackEvent(string category, string action, string label, int value);
	void setCustomDimension(int index, string value);
}
