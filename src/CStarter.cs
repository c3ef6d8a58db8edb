using UnityEngine;

/// <summary>
/// Makes the game's main object and drives it every frame: the timer first, then main.process()
/// unless an exception has been recorded. quit() is carried out at the start of the next frame,
/// so the frame that asked for it finishes on live objects.
/// </summary>
public class CStarter : CRelator
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private IMain main;
	private bool quitRequested;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CStarter(System.Type mainType)
	{
		quitRequested = false;

		createGO();
		enableUpdate();

		main = (IMain)System.Activator.CreateInstance(mainType);
	}

	public override void release()
	{
		base.release();

		main.release();
	}

	public void quit()
	{
		quitRequested = true;
	}

	public override void onUpdate()
	{
		Timer.update();

		if (quitRequested) {

			Fwk.release();
			Application.Quit();
			return;
		}

		if (!Fwk.isExceptionExists()) main.process();
	}
}
