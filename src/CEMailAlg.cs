/// <summary>
/// Tell-a-friend by e-mail: sends the invitation through the platform mail and waits for the answer;
/// a failure is shown in a message.
/// </summary>
public class CEMailAlg
{
	/// <summary>
	/// SEND waits for the mail result, MESSAGE waits for an answer to the error message, and END
	/// does nothing more.
	/// </summary>
	private enum E_STATE
	{
		SEND,
		MESSAGE,
		END
	}

	private CDarkScene scene;
	private IEMailAlgReceiver receiver;
	private E_STATE state;
	private CMessage msg;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CEMailAlg(CDarkScene _scene, IEMailAlgReceiver _receiver)
	{
		scene = _scene;
		receiver = _receiver;

		// The click is reported before the send, so it is counted even when the mail is later
		// cancelled or fails.
		scene.getMgr().getGame().getCollector().onTellFriendsClick();
		Plugins.getMail().send(scene.getMgr().getText("tell_subject"), scene.getMgr().getText("tell_body"));
		state = E_STATE.SEND;
	}

	public void release()
	{
		if (msg != null) {
			msg.release();
			msg = null;
		}
	}

	public void draw()
	{
		if (msg != null)
			msg.draw();
	}

	public void process()
	{
		if (state == E_STATE.SEND) {
			// Polled on each process call; any result other than the three handled keeps the state
			// at SEND.
			E_RESULT res = Plugins.getMail().getResult();
			if (res == E_RESULT.SUCCESS) {
				scene.getMgr().getGame().getCollector().onTellFriendsSuccess();
				receiver.onEMailSuccess();
				end();
			}
			else if (res == E_RESULT.FAIL) {
				msg = new CMessage(scene, scene.getMgr().getText("error"), true);
				receiver.onEMailMessage(msg);
				state = E_STATE.MESSAGE;
			}
			else if (res == E_RESULT.CANCEL)
				end();
		}
		else if (state == E_STATE.MESSAGE) {
			// Any answer index of zero or more ends the flow; the message itself is freed only by
			// release.
			if (msg.getIndex() >= 0)
				end();
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void end()
	{
		state = E_STATE.END;
		receiver.onEMailEnd();
	}
} // CEMailAlg
