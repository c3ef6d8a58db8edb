/// <summary>
/// Plugin contract that shows a message and can be released.
/// </summary>
public interface IAndroidShowMessage {
	void release();
	void showMessage();
}
