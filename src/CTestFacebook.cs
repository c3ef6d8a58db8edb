/// <summary>
/// Editor version: nothing asks Facebook for anything.
/// </summary>
public class CTestFacebook : IFacebook {

	public void release() {
	}
}
