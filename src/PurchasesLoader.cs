/*
 * Asks the purchase plugin once for the products it reports and polls it in process() until it
 * succeeds or fails. Returned product ids are mapped to their indices in the user config's
 * purchases array. isDone() turns true in both cases.
 */
using System.Collections;

public class PurchasesLoader {
	private enum E_STATE { NONE, CHECKING, DONE };

	private E_STATE state;
	private ArrayList list = new ArrayList();
	private int[] buttonIds;
	
	public PurchasesLoader() {
		state = E_STATE.NONE;
	}

	public void onStart() {
		if (state == E_STATE.NONE) {
			Plugins.getPurs().checkPurchases();
			state = E_STATE.CHECKING;
		}
	}

	public void process() {
		if (state == E_STATE.CHECKING) {
			if (Plugins.getPurs().getResult() == E_RESULT.SUCCESS) {
				string name;
				while (string.IsNullOrEmpty(name = Plugins.getPurs().robPurchases()) == false) {
					list.Add(name);
				}
				if (list.Count > 0) {
					int index = 0;
					buttonIds = new int[list.Count];
					// Indices come out in the config's order. A returned name with no config entry
					// leaves a trailing slot at 0.
					for (int i = 0; i < Config.getUserConfig().purchases.Length; ++i) {
						for (int j = 0; j < list.Count; ++j) {
							if (Config.getUserConfig().purchases[i].id == (string)list[j]) {
								buttonIds[index++] = i;
							}
						}
					}
				}
				state = E_STATE.DONE;
			}
			else if (Plugins.getPurs().getResult() == E_RESULT.FAIL) {
				state = E_STATE.DONE;
			}
		}
	}

	public int[] getButtonsIds() {
		// When nothing was returned, the check failed or it has not finished, the indices 0 to 3
		// are used.
		if (buttonIds == null) {
			return new int[]{ 0, 1, 2, 3 };
		}
		return buttonIds;
	}

	public bool isDone() {
		return state == E_STATE.DONE;
	}
}
