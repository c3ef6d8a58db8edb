
/// <summary>
/// Receives the action id of a pressed button; its controls ask isTouchEnabled first.
/// </summary>
public interface IActionsReceiver : ITouchHierarchi
{
	void onAction(int actionId);
}
