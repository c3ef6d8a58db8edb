/*
 * Runs the connection check from Plugins.getCon at most once at a time, holding a SUCCESS for 60
 * seconds. Any other result lets check start a new check at once. A check still pending after 60
 * seconds is reported as FAIL.
 */
using UnityEngine;

public class CConnector {

	private const float CHECK_TIME = 60; // сек

	private System.DateTime lastCheckTime;
	private E_RESULT result;

	private bool runCheck;
	
	public CConnector(){
		// The old start time makes the first check run at once.
		lastCheckTime = new System.DateTime( 1900, 1, 1 );
		result = E_RESULT.NONE;
	}
	
	public void check(){
		if( !runCheck && ( new System.TimeSpan( System.DateTime.Now.Ticks - lastCheckTime.Ticks ).TotalSeconds >= CHECK_TIME || result != E_RESULT.SUCCESS ) ){
			result = E_RESULT.NONE;
			Plugins.getCon().check();
			lastCheckTime = System.DateTime.Now;
			runCheck = true;
		}
	}
	
	public E_RESULT getResult(){
		if( runCheck ){
			result = Plugins.getCon().getResult();
			if( result != E_RESULT.NONE ) runCheck = false;
			else {
				if( new System.TimeSpan( System.DateTime.Now.Ticks - lastCheckTime.Ticks ).TotalSeconds >= CHECK_TIME ){
					result = E_RESULT.FAIL;
					runCheck = false;
				}
			}
		}
		return result;
	}
	
}
