
/// <summary>
/// An owner of controls that can switch all of them off at once.
/// </summary>
public interface ITouchHierarchi
{
	bool isTouchEnabled();
}
