/*
 * Does nothing on any call; getResult always reports SUCCESS and no points are ever earned.
 */
using UnityEngine;

public class CWebTapjoy : CObject, ITapjoy {

	public CWebTapjoy() {}

	public void request(string appId, string secretKey) {}
	public void showOfferwall() {}
	public E_RESULT getResult() { return E_RESULT.SUCCESS; }
	public int grabEarnedPoints() { return 0; }
}
