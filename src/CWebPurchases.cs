/*
 * Completes support checks, buys and restores at once with SUCCESS, while checkPurchases resets
 * the result to NONE.
 */
using System.Collections;
using UnityEngine;

public class CWebPurchases : IPurchases {

	private E_RESULT result;	
	private ArrayList purchases = new ArrayList();

	public CWebPurchases() {
	}

	public void release() {
	}

	public void checkSupported() {
		result = E_RESULT.SUCCESS;
	}

	public void buy(string id) {		
		result = E_RESULT.SUCCESS;
	}

	public E_RESULT getResult() {
		return result;
	}

	public void restore() {		
		result = E_RESULT.SUCCESS;
	}

	public string robRestored() {
		return string.Empty;
	}

	public bool isNeedPopup() {
		return false;
	}

	public void checkPurchases() {
		result = E_RESULT.NONE;
	}

	public string robPurchases() {

		// Items are taken from the front of the list, one per call, and an empty string is
		// returned once the list is empty.
		if (purchases.Count == 0) {
			return string.Empty;
		}

		string str = (string)purchases[0];
		purchases.RemoveAt(0);
		
		return str;
	}

	public void showAdv() {
		
	}
}
