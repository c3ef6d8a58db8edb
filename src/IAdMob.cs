/// <summary>
/// AdMob ads plugin contract: request with an app id, then release.
/// </summary>
public interface IAdMob {
	void release();
	void request(string appId);
}
