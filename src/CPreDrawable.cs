using UnityEngine;

/// <summary>
/// Positioned object that draws through a graphics mapping (plain or isometric) but owns no texture.
/// </summary>
public abstract class CPreDrawable : CObject3D
{
	private IGraphics graphics;

	public CPreDrawable()
	{
		graphics = Fwk.getGraphics();
	}

	public abstract void draw();

	public void setGraphics(IGraphics _graphics)
	{
		graphics = _graphics;
		onChangeGraphics();
	}

	public IGraphics getGraphics()
	{
		return graphics;
	}

	protected virtual void onChangeGraphics()
	{
	}
}
