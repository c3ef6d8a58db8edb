/*
 * Reports achievement progress and scores to the social platform from Plugins.getSocial through a
 * state machine that process advances one step per call. trySend queues every entry whose current
 * value is above the last value reported, checks the connection, resets achievements on the
 * platform if asked, and sends queued entries one at a time. After the queue empties it can open
 * the achievements or scores view. The platform getResult call serves every step, so only one
 * request is in flight. write and read save the local values.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CSocialSender {

	/// <summary>
	/// Written first by write; read reads the number and does not check it.
	/// </summary>
	private const int FORMAT_VERSION = 1;
	
	private CConnector connector;
	
	private E_STATE state;
	private E_PRESENT present;
	
	/// <summary>
	/// Both flags are cleared at the start of each trySend, so they describe the latest run only.
	/// </summary>
	private bool haveError;
	private bool connectionError;
	
	private Dictionary<string,CScore> scores;

	private Dictionary<string,CAchiv> achives;
	private bool wantResetAllAchives;

	/// <summary>
	/// Entries are sent from the end of the list, so the most recently queued goes first.
	/// </summary>
	private LinkedList<ISended> sendeds;
	
	private bool authenticated;
	
	private bool sending;
	
	/// <summary>
	/// Authentication starts at once; the state stays AUTHENTICATE until process sees a result.
	/// </summary>
	public CSocialSender( CConnector _connector ){
		connector = _connector;
		scores = new Dictionary<string, CScore>();
		achives = new Dictionary<string,CAchiv>();
		sendeds = new LinkedList<ISended>();
		
		state = E_STATE.AUTHENTICATE;
		Plugins.getSocial().authenticate();
	}
	
	/// <summary>
	/// Only stores the value; nothing is reported until trySend queues it.
	/// </summary>
	public void changeAchiv( string id, double percent ){
		CAchiv achiv = null;
		if( achives.ContainsKey( id ) ){
			achiv = achives[id];
			achiv.curPercent = percent;
		} else {
			achiv = new CAchiv( id, percent );
			achives[id] = achiv;
		}
	}
	
	public void changeScore( string id, long value ){
		CScore score = null;
		if( scores.ContainsKey( id ) ){
			score = scores[id];
			score.curScore = value;
		} else {
			score = new CScore( id, value );
			scores[id] = score;
		}
	}
	
	/// <summary>
	/// Ignored unless the state is NONE, but a present request set before it is kept for a later
	/// run.
	/// </summary>
	public void trySend(){
		if( state == E_STATE.NONE ){
			haveError = false;
			connectionError = false;
			if( isAuthenticated() ){
				foreach( KeyValuePair<string, CAchiv> i in achives ){
					if( i.Value.isNeedSend() && !sendeds.Contains( i.Value ) ){
						sendeds.AddLast( i.Value );
					}
				}
				foreach( KeyValuePair<string, CScore> i in scores ){
					if( i.Value.isNeedSend() && !sendeds.Contains( i.Value ) ){
						sendeds.AddLast( i.Value );
					}
				}
				// If the connector holds a recent SUCCESS, no new check starts and the next
				// process call moves on at once.
				state = E_STATE.CHECK_CONNECTION;
				connector.check();
				sending = false;
			} else {
				state = E_STATE.AUTHENTICATE;
				Plugins.getSocial().authenticate();
			}
		}
	}
	
	public double getAchiv( string id ){
		if( achives.ContainsKey( id ) ) return achives[id].curPercent;
		return 0;
	}
	
	public long getScore( string id ){
		if( scores.ContainsKey( id ) ) return scores[id].curScore;
		return 0;
	}
	
	public void process(){
		if( state == E_STATE.AUTHENTICATE ){
			E_RESULT res = Plugins.getSocial().getResult();
			if( res != E_RESULT.NONE ){
				state = E_STATE.NONE;
				// Authentication that reports success while the platform still says it is
				// unauthenticated is logged, and trySend then starts authentication again.
				if( res == E_RESULT.SUCCESS && !isAuthenticated() ) Fwk.error( "GameCenter authenticate bug" );
				if( res == E_RESULT.SUCCESS ) trySend();
				else if( res == E_RESULT.FAIL ){
					present = E_PRESENT.NONE;
					haveError = true;
				} else present = E_PRESENT.NONE;
			}
		} else if( state == E_STATE.CHECK_CONNECTION ){
			E_RESULT res = connector.getResult();
			if( res == E_RESULT.SUCCESS ){
				// The reset runs before sending, so values cleared by reset are reported after it.
				if( wantResetAllAchives ){
					state = E_STATE.RESET;
					Plugins.getSocial().resetAllAchivs();
				} else {
					state = E_STATE.SEND;
				}
			} else if( res == E_RESULT.FAIL ){
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				
				haveError = true;
				connectionError = true;
			}
		} else if( state == E_STATE.RESET ){
			E_RESULT res = Plugins.getSocial().getResult();
			if( res == E_RESULT.SUCCESS ){
				wantResetAllAchives = false;
				state = E_STATE.SEND;
			} else if( res == E_RESULT.FAIL ){
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				
				haveError = true;
			}
		} else if( state == E_STATE.SEND ){
			if( sending ){
				// NONE keeps waiting; both SUCCESS and FAIL take the entry off the queue.
				if( Plugins.getSocial().getResult() == E_RESULT.SUCCESS ){
					// Marks the value as reported; with curScore 120 and lastScore 100, 120 is
					// sent and lastScore becomes 120.
					sendeds.Last.Value.success();
					sendeds.RemoveLast();
					sending = false;
				} else if( Plugins.getSocial().getResult() == E_RESULT.FAIL ){	
					// The failed entry keeps its values, so the next trySend queues it again.
					sendeds.RemoveLast();
					sending = false;
					haveError = true;
				}
			} else if( sendeds.Count > 0 ){
				sendeds.Last.Value.send();
				sending = true;
			} else if( present == E_PRESENT.ACHIVES ){
				state = E_STATE.PRESENT;
				Plugins.getSocial().presentAllAchivs();
			} else if( present == E_PRESENT.SCORES ){
				state = E_STATE.PRESENT;
				Plugins.getSocial().presentAllScores();
			} else {
				state = E_STATE.NONE;
			}
		} else if( state == E_STATE.PRESENT ){
			E_RESULT res = Plugins.getSocial().getResult();
			if( res == E_RESULT.SUCCESS ){
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
			} else if( res == E_RESULT.FAIL ){
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				haveError = true;
			}
		}
	}
	
	public bool isDone(){
		return state == E_STATE.NONE;
	}
	
	public bool isHaveError(){
		return haveError;
	}
	
	public bool isHaveConnectionError(){
		return connectionError;
	}
	
	/// <summary>
	/// Clears local progress and marks a platform reset for the next successful connection check;
	/// write saves the mark.
	/// </summary>
	public void reset(){
		wantResetAllAchives = true;
		foreach( KeyValuePair<string, CAchiv> i in achives ) i.Value.reset();
	}
	
	public void presentAchives(){
		present = E_PRESENT.ACHIVES;
		trySend();
	}
	
	public void presentScores(){
		present = E_PRESENT.SCORES;
		trySend();
	}
	
	public void cancelPresent(){
		present = E_PRESENT.NONE;
	}

	/// <summary>
	/// Layout: version, achievement count, then a key and two doubles for each, score count, then a
	/// key and two longs for each, then the reset mark. read must follow the same order.
	/// </summary>
	public void write( BinaryWriter bin ){
		bin.Write( FORMAT_VERSION );

		bin.Write( achives.Count );
		foreach( KeyValuePair<string, CAchiv> i in achives ){
			bin.Write( i.Key );
			bin.Write( i.Value.curPercent );
			bin.Write( i.Value.lastPercent );
		}
		
		bin.Write( scores.Count );
		foreach( KeyValuePair<string, CScore> i in scores ){
			bin.Write( i.Key );
			bin.Write( i.Value.curScore );
			bin.Write( i.Value.lastScore );
		}

		bin.Write( wantResetAllAchives );
	}
	
	public void read( BinaryReader bin ){
		// Replaces all stored values.
		achives.Clear();
		scores.Clear();

		bin.ReadInt32();

		int count = bin.ReadInt32();
		string id;
		for( int i = 0; i < count; i++ ){
			id = bin.ReadString();
			achives[id] = new CAchiv( id, bin.ReadDouble(), bin.ReadDouble() );
		}
		count = bin.ReadInt32();
		for( int i = 0; i < count; i++ ){
			id = bin.ReadString();
			scores[id] = new CScore( id, bin.ReadInt64(), bin.ReadInt64() );
		}
	
		wantResetAllAchives = bin.ReadBoolean();
	}

	private bool isAuthenticated(){
		return Plugins.getSocial().isAuthenticated();
	}

	/// <summary>
	/// Scores are reported only when strictly above the last reported value, so a lower score is
	/// never sent.
	/// </summary>
	private class CScore : ISended {
		public string id;
		public long curScore;
		public long lastScore;
		
		public CScore( string _id, long _curScore ){
			id = _id;
			curScore = _curScore;
			lastScore = 0;
		}
		public CScore( string _id, long _curScore, long _lastScore ){
			id = _id;
			curScore = _curScore;
			lastScore = _lastScore;
		}

		public void send(){
			Plugins.getSocial().reportScore( id, curScore );
		}
			
		public void success(){
			lastScore = curScore;
		}
		
		public bool isNeedSend(){
			return curScore > lastScore;
		}
	}
	
	private class CAchiv : ISended {
		public string id;
		public double curPercent;
		public double lastPercent;

		public CAchiv( string _id, double _curPercent ){
			id = _id;
			curPercent = _curPercent;
			lastPercent = 0;
		}
		public CAchiv( string _id, double _curPercent, double _lastPercent ){
			id = _id;
			curPercent = _curPercent;
			lastPercent = _lastPercent;
		}

		public void send(){
			Plugins.getSocial().reportAchiv( id, curPercent );
		}
		
		public void success(){
			lastPercent = curPercent;
		}
		
		public bool isNeedSend(){
			return curPercent > lastPercent;
		}
		
		/// <summary>
		/// Zeroes both values, so nothing is queued until progress rises above zero.
		/// </summary>
		public void reset(){
			curPercent = 0;
			lastPercent = 0;
		}
	}
	
	private enum E_PRESENT {
		NONE,
		ACHIVES,
		SCORES,
	}

	/// <summary>
	/// NONE is the only idle state that isDone reports and that trySend accepts.
	/// </summary>
	private enum E_STATE {
		NONE,
		AUTHENTICATE,
		CHECK_CONNECTION,
		RESET,
		SEND,
		PRESENT,
	}
	
	private interface ISended {
		void send();
		bool isNeedSend();
		void success();
	}

}
