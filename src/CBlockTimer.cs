/*
 * Shows progress as a ring of ten circle sprites around its position. setPercent switches each
 * circle between an empty and a filled frame of the upgrade GUI atlas.
 */
using UnityEngine;

public class CBlockTimer : CPreDrawable
{
	private CSprite[]			circles;
	private	float				radius;
	private int					lastCount;
	public CBlockTimer(CHexes grid)
	{
		// The ring's radius is a third of a hex's length.
		radius = grid.getHexLength() / 3.0f;
		circles = new CSprite[10];
		for (int i = 0; i < circles.Length; ++i)
		{
			circles[i] = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
			circles[i].setFrame(15);
		}
		lastCount = 0;
		repeatPosite();
	}
	public override void release()
	{
		base.release();
		for (int i = 0; i < circles.Length; ++i)
		{
			circles[i].release();
		}
	}
	public override void draw()
	{
		for (int i = 0; i < circles.Length; ++i)
		{
			circles[i].draw();
		}
	}
	public void setPercent(float percent)
	{
		// The count is percent × 11, truncated: 0.5 fills 5 circles, and all 10 fill at 10/11 and
		// above. lastCount skips resetting the frames when nothing changed.
		int count = (int)(percent * (circles.Length + 1));
		if (count != lastCount)
		{
			lastCount = count;
			for (int i = 0; i < circles.Length; ++i)
			{
				circles[i].setFrame(i >= lastCount ? 15 : 16);
			}
		}
	}
	protected override void onChangeGraphics()
	{
		base.onChangeGraphics();
		for (int i = 0; i < circles.Length; ++i)
		{
			circles[i].setGraphics(getGraphics());
		}
	}
	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		// Guards against calls made before circles is assigned.
		if (circles != null)
		{
			float angle = 0;
			for (int i = 0; i < circles.Length; ++i)
			{
				// Sin gives x and cos gives y, so the first circle sits straight above the centre.
				// The rest follow at steps of 36°.
				circles[i].setPosite(newPosite.x + radius * Mathf.Sin(angle), newPosite.y + radius * Mathf.Cos(angle), newPosite.z);
				angle += (Mathf.PI * 2) / circles.Length;
			}
		}
	}
};
