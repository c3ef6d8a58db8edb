/// <summary>
/// Receiver of the full-version purchase flow (CUnlockAlg).
/// </summary>
public interface IUnlockAlgReceiver
{
	/// <summary>The purchase or restore succeeded; onPurseEnd follows.</summary>
	void onPurseSuccess();
	/// <summary>A new message of the flow; the receiver places it.</summary>
	void onPurseMessage(CMessage msg);
	/// <summary>The flow is over; the receiver releases it.</summary>
	void onPurseEnd();
}
