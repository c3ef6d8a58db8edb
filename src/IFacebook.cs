/// <summary>
/// Facebook plugin; only its release is called.
/// </summary>
public interface IFacebook {
	void release();
}
