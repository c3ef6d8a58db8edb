using UnityEngine;

/// <summary>
/// Base of the level tutorials. The level creates one through addTutorial, processes and draws it,
/// and drops it once it is ended. A tutorial shows a hint: a text box at the top of the screen and a
/// pointer at what it is about. The collector hears its start, its real start (the hint shown) and
/// its end.
/// </summary>
public class CTutorial : CObject
{
	private const float HINT_Z = -8f;
	private const int HINT_FRAME = 21;
	private const int POINTER_FRAME = 22;

	private CLevel level;
	private bool realStarted;
	private bool ended;

	private CSprite hintBack;
	private CStaticText hintText;
	private CSprite pointer;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CTutorial(CLevel _level)
	{
		level = _level;
		level.getGame().getCollector().onTutorialStart(this);
	}

	public CLevel getLevel()
	{
		return level;
	}

	public virtual void process()
	{
	}

	public virtual void draw()
	{
		if (hintBack != null) {
			hintBack.draw();
			hintText.draw();
			pointer.draw();
		}
	}

	/// <summary>
	/// A tutorial released before its end counts as not completed.
	/// </summary>
	public override void release()
	{
		complete(false);
		base.release();

		if (hintBack != null) {
			hintBack.release();
			hintText.release();
			pointer.release();
		}
	}

	public bool isEnded()
	{
		return ended;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Shows the hint text and points at target (GUI screen pixels); the first hint is the real start.
	/// </summary>
	protected void showHint(string textKey, Vector2 target)
	{
		CLevelScene scene = level.getScene();

		if (hintBack == null) {
			hintBack = new CSprite("@x@/panels.bin", "@x@/panels.png");
			hintBack.setFrame(HINT_FRAME);
			hintBack.setCamera(scene.getGuiCamera());

			hintText = new CStaticText(scene.getFont1());
			hintText.setCamera(scene.getGuiCamera());
			hintText.setColor(Color.black);
			hintText.setHorAlign(E_HALIGN.MIDDLE);
			hintText.setVerAlign(E_VALIGN.MIDDLE);
			hintText.setLineWidth(hintBack.getSizeX() * 0.9f);

			pointer = new CSprite("@x@/panels.bin", "@x@/panels.png");
			pointer.setFrame(POINTER_FRAME);
			pointer.setCamera(scene.getGuiCamera());
		}

		hintText.setText(scene.getMgr().getText(textKey));

		// The box hangs in the upper quarter of the screen; the pointer's lower edge touches the target.
		hintBack.setPosite(Render.getHalfWidth() - hintBack.getCenterX(), Render.getHeight() * 0.75f - hintBack.getCenterY(), HINT_Z);
		hintText.setPosite(Render.getHalfWidth() - hintText.getCenterX(), Render.getHeight() * 0.75f - hintText.getCenterY(), HINT_Z - 0.01f);
		pointer.setPosite(target.x - pointer.getCenterX(), target.y - pointer.getMinY(), HINT_Z);

		if (realStarted == false) {
			realStarted = true;
			level.getGame().getCollector().onTutorialRealStart(this);
		}
	}

	/// <summary>
	/// Ends the tutorial once.
	/// </summary>
	protected void complete(bool success)
	{
		if (ended == false) {
			ended = true;
			level.getGame().getCollector().onTutorialComplete(this, success);
		}
	}
} // CTutorial
