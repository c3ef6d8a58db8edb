using UnityEngine;

/// <summary>
/// Hearts over a creep charmed by a cheer tower: a looped animation that plays while start is
/// renewed and ends its cycle after stop.
/// </summary>
public class CHearts : CPreDrawable
{
	private CSprite hearts;

	public CHearts()
	{
		hearts = new CSprite(DB.HEARTS_BIN, DB.HEARTS_PNG);
		hearts.setAnim(0);
	}

	public override void release()
	{
		base.release();

		hearts.release();
	}

	public override void draw()
	{
		if (hearts.isAnimPlaying())
			hearts.draw();
	}

	public void process()
	{
		hearts.process();
	}

	public void start()
	{
		hearts.playAnim(true);
	}

	public void stop()
	{
		hearts.playAnim(false);
	}

	protected override void onChangeGraphics()
	{
		base.onChangeGraphics();

		if (hearts != null)
			hearts.setGraphics(getGraphics());
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (hearts != null)
			hearts.setPosite(newPosite);
	}
}
