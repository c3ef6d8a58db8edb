/// <summary>
/// Sends an e-mail through the platform; the answer is polled through getResult (NONE while pending).
/// </summary>
public interface IEMail {
	void release();
	void send(string subject, string body);
	E_RESULT getResult();
}
