/// <summary>
/// Facebook login and share; each request is answered through getResult (NONE while pending).
/// </summary>
public interface IFacebook {
	void release();
	void login();
	bool isLogined();
	void share(string text);
	E_RESULT getResult();
}
