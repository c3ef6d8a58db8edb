/// <summary>
/// Tapjoy offerwall contract: request with app id and key, show offers, poll the result, take
/// earned points.
/// </summary>
public interface ITapjoy {
	void release();
	void request(string appId, string secretKey);
	void showOfferwall();
	E_RESULT getResult();
	int grabEarnedPoints();
}
