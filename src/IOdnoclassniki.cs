/// <summary>
/// Social-network plugin contract: check connection, request friends by count, invite by ids;
/// results are polled through getResult.
/// </summary>
public interface IOdnoclassniki {
	void release();
	void checkConnection();
	void sendGetFriendsRequest(int count);
	string unloadFriendsInfo();
	void inviteFriends(string ids, string text);
	bool isEndOfFriendsList();
	E_RESULT getResult();
}
