/// <summary>
/// Buys the full version, or restores an earlier purchase of it, through the platform purchases:
/// checks support, then buys or restores and waits for the answer, telling the receiver through
/// messages. Only a SUCCESS (for a restore: the purchase among the restored ones) is a success.
/// </summary>
public class CUnlockAlg
{
	private enum E_STATE
	{
		CHECK,
		BUY,
		RESTORE,
		MESSAGE,
		END
	}

	private CDarkScene scene;
	private IUnlockAlgReceiver receiver;
	private string purchaseId;
	private bool restore;
	private E_STATE state;
	private CMessage msg;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CUnlockAlg(CDarkScene _scene, IUnlockAlgReceiver _receiver, string _purchaseId) : this(_scene, _receiver, _purchaseId, false)
	{
	}

	public CUnlockAlg(CDarkScene _scene, IUnlockAlgReceiver _receiver, string _purchaseId, bool _restore)
	{
		scene = _scene;
		receiver = _receiver;
		purchaseId = _purchaseId;
		restore = _restore;

		showMessage("connect", false);
		Plugins.getPurs().checkSupported();
		state = E_STATE.CHECK;
	}

	public void release()
	{
		freeMessage();
	}

	public void draw()
	{
		if (msg != null)
			msg.draw();
	}

	public void process()
	{
		if (state == E_STATE.CHECK) {
			E_RESULT res = Plugins.getPurs().getResult();
			if (res == E_RESULT.SUCCESS) {
				if (restore) {
					Plugins.getPurs().restore();
					state = E_STATE.RESTORE;
				}
				else {
					Plugins.getPurs().buy(purchaseId);
					state = E_STATE.BUY;
				}
			}
			else if (res != E_RESULT.NONE)
				fail("purchases_not_supported");
		}
		else if (state == E_STATE.BUY) {
			E_RESULT res = Plugins.getPurs().getResult();
			if (res == E_RESULT.SUCCESS)
				success();
			else if (res == E_RESULT.FAIL)
				fail("error");
			else if (res == E_RESULT.CANCEL)
				end();
		}
		else if (state == E_STATE.RESTORE) {
			E_RESULT res = Plugins.getPurs().getResult();
			if (res == E_RESULT.SUCCESS) {
				// Every restored purchase is taken; the full version is among them or not.
				bool found = false;
				string name;
				while (string.IsNullOrEmpty(name = Plugins.getPurs().robRestored()) == false)
					if (name == purchaseId)
						found = true;

				if (found)
					success();
				else
					fail("nothing_to_restore");
			}
			else if (res != E_RESULT.NONE)
				fail("error");
		}
		else if (state == E_STATE.MESSAGE) {
			if (msg.getIndex() >= 0)
				end();
		}
	} // process

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void success()
	{
		receiver.onPurseSuccess();

		if (Plugins.getPurs().isNeedPopup()) {
			showMessage("purchase_success", true);
			state = E_STATE.MESSAGE;
		}
		else
			end();
	}

	private void fail(string textKey)
	{
		showMessage(textKey, true);
		state = E_STATE.MESSAGE;
	}

	private void end()
	{
		freeMessage();
		state = E_STATE.END;
		receiver.onPurseEnd();
	}

	private void showMessage(string textKey, bool withButton)
	{
		freeMessage();
		msg = new CMessage(scene, scene.getMgr().getText(textKey), withButton);
		receiver.onPurseMessage(msg);
	}

	private void freeMessage()
	{
		if (msg != null) {
			msg.release();
			msg = null;
		}
	}
} // CUnlockAlg
