/// <summary>
/// Web version: there is no Facebook here.
/// </summary>
public class CWebFacebook : IFacebook {

	public void release() {
	}
}
