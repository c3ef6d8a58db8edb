using UnityEngine;

/// <summary>
/// Modal message on a scene: a text with an OK button, with yes and no buttons, or with no button
/// (a wait message that a tap on it dismisses). getIndex() gives the answer: -1 while open, else the
/// button chosen (0 = OK / yes / tap, 1 = no).
/// </summary>
public class CMessage : CObject3D, IActionsReceiver, ITouchHierarchi
{
	private const string SPRITE = "@x@/panels.bin";
	private const string TEXTURE = "@x@/panels.png";
	private const int BACK_FRAME = 17;
	private const int BUTTON_FRAME = 18;

	private static int openedCount;

	private CButton back;
	private CStaticText text;
	private CTextButton[] buttons;
	private int index = -1;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CMessage(CDarkScene scene, string _text, bool withButtons) : this(scene, _text, withButtons, true)
	{
	}

	public CMessage(CDarkScene scene, string _text, bool withButtons, bool single)
	{
		back = new CButton(SPRITE, TEXTURE, this, 0, -1, BACK_FRAME, BACK_FRAME, BACK_FRAME);

		text = new CStaticText(scene.getFont1());
		text.setColor(Color.black);
		text.setHorAlign(E_HALIGN.MIDDLE);
		text.setVerAlign(E_VALIGN.MIDDLE);
		text.setLineWidth(back.getSizeX() * 0.8f);
		text.setText(_text);

		if (withButtons == false) {
			buttons = new CTextButton[0];
			back.enableTouch();
		}
		else if (single)
			buttons = new CTextButton[] { newButton(scene, 0, "ok") };
		else
			buttons = new CTextButton[] { newButton(scene, 0, "yes"), newButton(scene, 1, "no") };

		openedCount++;
		repeatPosite();
	} // CMessage

	/// <summary>
	/// True while any message is open.
	/// </summary>
	public static bool isExists()
	{
		return openedCount > 0;
	}

	public override void release()
	{
		base.release();
		openedCount--;

		back.release();
		text.release();
		for (int i = 0; i < buttons.Length; ++i)
			buttons[i].release();
	}

	public void draw()
	{
		back.draw();
		text.draw();
		for (int i = 0; i < buttons.Length; ++i)
			buttons[i].draw();
	}

	public int getIndex()
	{
		return index;
	}

	public void setCamera(CCamera camera)
	{
		back.setCamera(camera);
		text.setCamera(camera);
		for (int i = 0; i < buttons.Length; ++i)
			buttons[i].setCamera(camera);
	}

	public override Vector3 getSize()
	{
		return back.getSize();
	}

	public override Vector3 getMin()
	{
		return back.getMin();
	}

	public void onAction(int actId)
	{
		index = actId;
	}

	/// <summary>
	/// A message answers once.
	/// </summary>
	public bool isTouchEnabled()
	{
		return index < 0;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private CTextButton newButton(CDarkScene scene, int actId, string textKey)
	{
		CTextButton button = new CTextButton(SPRITE, TEXTURE, DB.SELECT_SND, null, scene.getFont1(), this, actId, -1,
		                                     BUTTON_FRAME, BUTTON_FRAME, BUTTON_FRAME);
		button.getText().setHorAlign(E_HALIGN.MIDDLE);
		button.getText().setVerAlign(E_VALIGN.MIDDLE);
		button.getText().setColor(Color.white);
		button.getText().setText(scene.getMgr().getText(textKey));
		button.setTextDelta(button.getCenterX(), button.getCenterY(), 0);
		button.enableTouch();
		return button;
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		// The base constructor may get here before the parts exist.
		if (buttons != null) {
			back.setPosite(newPosite);

			// The text fills the upper part; the buttons sit in a row over the lower fifth, e.g. two
			// buttons at 30% and 70% of the width.
			float textY = buttons.Length > 0 ? 0.6f : 0.5f;
			text.setPosite(newPosite.x + back.getCenterX() - text.getCenterX(),
			               newPosite.y + back.getMinY() + back.getSizeY() * textY - text.getCenterY(), newPosite.z - 0.01f);

			for (int i = 0; i < buttons.Length; ++i) {
				float x = back.getMinX() + back.getSizeX() * (buttons.Length == 1 ? 0.5f : 0.3f + 0.4f * i);
				buttons[i].setPosite(newPosite.x + x - buttons[i].getCenterX(),
				                     newPosite.y + back.getMinY() + back.getSizeY() * 0.2f - buttons[i].getCenterY(), newPosite.z - 0.01f);
			}
		}
	}
} // CMessage
