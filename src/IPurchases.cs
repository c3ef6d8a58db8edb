/// <summary>
/// Store purchases: each request is answered through getResult (NONE while pending).
/// </summary>
public interface IPurchases {
	void release();
	void checkSupported();
	void buy(string id);
	E_RESULT getResult();
	void restore();
	string robRestored();
	bool isNeedPopup();
	void checkPurchases();
	string robPurchases();
	void showAdv();
}
