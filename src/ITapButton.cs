/// <summary>
/// Button that acts as soon as a touch on it begins: up and unactive frames only.
/// </summary>
public interface ITapButton : ITouched
{
	void enableTouch();
	void disableTouch();
	void enableActive();
	void disableActive();
	bool isActiveEnabled();
	void setUpFrame(int frame);
	void setUnactiveFrame(int frame);
}
