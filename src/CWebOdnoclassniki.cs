/*
 * Simulates the friends service without any network. checkConnection succeeds at once and the
 * friends data is a fixed JSON array. Friend and invite requests report SUCCESS only after a
 * background thread has waited about four seconds. Callers poll getResult until it leaves NONE.
 */
using System;
using UnityEngine;

public class CWebOdnoclassniki : IOdnoclassniki {

	private DateTime startTime;
	private TimeSpan timeSpan;
	private E_RESULT response;

	public CWebOdnoclassniki() {
	}

	public void release() {
	}

	public void checkConnection() {
		response = E_RESULT.NONE;
		response = E_RESULT.SUCCESS;
	}

	public void sendGetFriendsRequest(int count) {
		response = E_RESULT.NONE;
		// Each call starts its own thread. Response is set to NONE first, so a poll in the
		// meantime sees the request as pending.
		System.Threading.Thread loadThread = new System.Threading.Thread(waitFourSeconds);
		loadThread.Start();
	}

	public string unloadFriendsInfo() {
		// Four entries, each with uid, first_name, last_name and pic_2 fields.
		return "[{\"uid\":\"10000000001\",\"first_name\":\"фWFWD1FWFWF7788FWF эlllllllll9ёеs₩:\",\"last_name\":\"1234556789876554444232323232\",\"pic_2\":\"http://usd1.odnoklassniki.ru/res/stub_128x96.gif\"},{\"uid\":\"10000000002\",\"first_name\":\"Anna\",\"last_name\":\"Petrova\",\"pic_2\":\"http://photos.example/getImage?photoId=100000000002&photoType=2\"},{\"uid\":\"10000000003\",\"first_name\":\"Petr\",\"last_name\":\"Smirnov\",\"pic_2\":\"http://photos.example/getImage?photoId=100000000003&photoType=2\"},{\"uid\":\"10000000004\",\"first_name\":\"QA\",\"last_name\":\"HalfTest\",\"pic_2\":\"http://usd1.odnoklassniki.ru/res/stub_128x96.gif\"}]";
	}

	public void inviteFriends(string ids, string text) {
		response = E_RESULT.NONE;
		System.Threading.Thread loadThread = new System.Threading.Thread(waitFourSeconds);
		loadThread.Start();
	}

	public bool isEndOfFriendsList() {
		return false;
	}	

	public E_RESULT getResult() {
		return response;
	}

	public void waitFourSeconds() {
		DateTime nowTime = DateTime.Now;
		while(true) {
			timeSpan = new TimeSpan(DateTime.Now.Ticks - nowTime.Ticks);
			// TotalSeconds is truncated, so the loop ends only after 4 whole seconds: 3.9 s gives
			// 3, while 4.0 s gives 4.
			if ((int)timeSpan.TotalSeconds > 3) {
				break;
			}
		}

		response = E_RESULT.SUCCESS;	
	}
}
