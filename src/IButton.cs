/// <summary>
/// Button that acts when a touch on it ends: up, down and unactive frames, and a receiver of its
/// action ids.
/// </summary>
public interface IButton : ITouched
{
	void enableTouch();
	void disableTouch();
	void enableActive();
	void disableActive();
	bool isActiveEnabled();
	void setUpFrame(int frame);
	void setDownFrame(int frame);
	void setUnactiveFrame(int frame);
	IActionsReceiver getReceiver();
	void setReceiver(IActionsReceiver receiver);
}
