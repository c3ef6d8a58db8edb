/// <summary>
/// Checks the network connection; the answer is polled through getResult (NONE while pending).
/// </summary>
public interface IConnection {
	void release();
	void check();
	E_RESULT getResult();
}
