/// <summary>
/// Receiver of the tell-a-friend e-mail flow (CEMailAlg).
/// </summary>
public interface IEMailAlgReceiver
{
	/// <summary>The e-mail was sent; onEMailEnd follows.</summary>
	void onEMailSuccess();
	/// <summary>The flow is over; the receiver releases it.</summary>
	void onEMailEnd();
	/// <summary>A new message of the flow; the receiver places it.</summary>
	void onEMailMessage(CMessage msg);
}
