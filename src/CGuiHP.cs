using UnityEngine;

/// <summary>
/// A creep's health bar: a back and a fill of the given width, both starting at the bar's position
/// (frames 0 and 1 of DB.HP_BIN have their origin at the left); the fill is scaled by the percent.
/// </summary>
public class CGuiHP : CPreDrawable
{
	private CSprite back;
	private CSprite line;
	private float width;

	public CGuiHP(float _width)
	{
		width = _width;

		back = new CSprite(DB.HP_BIN, DB.HP_PNG);
		back.setFrame(0);
		back.setScale2(width / back.getFrameSizeX(0), 1f);

		line = new CSprite(DB.HP_BIN, DB.HP_PNG);
		line.setFrame(1);

		setPercent(1f);
		repeatPosite();
	}

	public override void release()
	{
		base.release();

		back.release();
		line.release();
	}

	public override void draw()
	{
		back.draw();
		line.draw();
	}

	public void setPercent(float percent)
	{
		line.setScale2(width * percent / line.getFrameSizeX(1), 1f);
	}

	public override Vector3 getSize()
	{
		return new Vector3(width, back.getFrameSizeY(0), 0f);
	}

	public override Vector3 getMin()
	{
		return Vector3.zero;
	}

	protected override void onChangeGraphics()
	{
		base.onChangeGraphics();

		if (back != null)
		{
			back.setGraphics(getGraphics());
			line.setGraphics(getGraphics());
		}
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (back != null)
		{
			back.setPosite(newPosite);
			// Slightly nearer, so the fill is drawn over the back.
			line.setPosite(newPosite.x, newPosite.y - 0.01f, newPosite.z);
		}
	}
}
