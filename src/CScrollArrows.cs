using UnityEngine;

/// <summary>
/// Left and right page arrows of a pager at the screen edges; an arrow shows while a page exists on
/// its side, fading in and out. Its position gives the arrows' height and depth.
/// </summary>
public class CScrollArrows : CObject3D
{
	private const int LEFT_FRAME = 122;
	private const int RIGHT_FRAME = 123;
	private const float ALPHA_SPEED = 3f;

	private CSprite left;
	private CSprite right;
	private bool leftActived;
	private bool rightActived;
	private float leftAlpha;
	private float rightAlpha;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CScrollArrows()
	{
		left = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		left.setFrame(LEFT_FRAME);
		right = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		right.setFrame(RIGHT_FRAME);

		setPosite(0f, Render.getHalfHeight(), 0f);
		hideNow();
	}

	public override void release()
	{
		base.release();
		left.release();
		right.release();
	}

	/// <summary>
	/// Whether a page exists to the left and to the right.
	/// </summary>
	public void setActiveds(bool _left, bool _right)
	{
		leftActived = _left;
		rightActived = _right;
	}

	/// <summary>
	/// Hides both arrows at once; the active ones fade in again.
	/// </summary>
	public void hideNow()
	{
		leftAlpha = 0f;
		rightAlpha = 0f;
		left.setAlpha(0f);
		right.setAlpha(0f);
	}

	public void process()
	{
		float step = ALPHA_SPEED * Timer.delta;
		leftAlpha = leftActived ? Mathf.Min(leftAlpha + step, 1f) : Mathf.Max(leftAlpha - step, 0f);
		rightAlpha = rightActived ? Mathf.Min(rightAlpha + step, 1f) : Mathf.Max(rightAlpha - step, 0f);
		left.setAlpha(leftAlpha);
		right.setAlpha(rightAlpha);
	}

	public void draw()
	{
		if (leftAlpha > 0f)
			left.draw();
		if (rightAlpha > 0f)
			right.draw();
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		// Half an arrow's width away from each screen edge.
		left.setPosite(left.getSizeX() * 0.5f - left.getMinX(), newPosite.y - left.getCenterY(), newPosite.z);
		right.setPosite(Render.getWidth() - right.getSizeX() * 1.5f - right.getMinX(), newPosite.y - right.getCenterY(), newPosite.z);
	}
} // CScrollArrows
