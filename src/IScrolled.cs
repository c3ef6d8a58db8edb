
/// <summary>
/// A page of a CScroll, made with (scroll, index) and moved along x.
/// </summary>
public interface IScrolled
{
	void setPositeX(float x);

	float getPositeX();

	void draw();

	void process();

	void release();
}
