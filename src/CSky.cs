using UnityEngine;

/// <summary>
/// The sky over the stands: the looped animation of the current episode of the DB.SKY_BIN sheet.
/// </summary>
public class CSky : CPreDrawable
{
	private CSprite sky;

	public CSky(CLevel level)
	{
		sky = new CSprite(DB.SKY_BIN, DB.SKY_PNG);
		sky.setAnim(level.getGame().getStore().getCurEpisode());
		sky.playAnim(true);

		setGraphics(level.getFrontGraphics());
	}

	public override void release()
	{
		base.release();

		sky.release();
	}

	public override void draw()
	{
		sky.draw();
	}

	public void process()
	{
		sky.process();
	}

	public float getMaxY()
	{
		return sky.getMaxY();
	}

	protected override void onChangeGraphics()
	{
		base.onChangeGraphics();

		if (sky != null)
			sky.setGraphics(getGraphics());
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if (sky != null)
			sky.setPosite(newPosite);
	}
}
