/*
 * Turns game events reported to the level's collector into timed crowd reactions that a subclass
 * performs. Handlers build CEvent objects and queue them with addReaction. Each frame, process
 * walks the whole queue: it counts down each event's start delay, asks the subclass to begin it
 * through reactionNow, and calls reactionOff and removes it when its length runs out. Events the
 * subclass refuses stay queued and retry. Handlers can cancel a specific event early with
 * reactionOff(evt), the only way endless events end, and after a win or loss wait finish stops
 * further queuing.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class CAuditoryEvents : CParty, ILevelCollector
{
	protected enum E_REACTION {BAD, VERY_BAD, GOOD, VERY_GOOD, WAVE, VUVUZEL};
	/// <summary>
	/// startTime is the delay before the reaction is requested, and it turns negative once
	/// requested. A negative lengthTime makes the event endless. waitQueue is true while the
	/// subclass is refusing the event. Without a length the event lasts 0.75 seconds.
	/// </summary>
	private class CEvent
	{
		public		E_REACTION							reaction;
		public		float								startTime;
		public		float								lengthTime;
		public		bool								waitQueue;
		public		bool								endless;
		public CEvent(E_REACTION _reaction, float start, float len)
		{
			reaction = _reaction;
			startTime = start;
			lengthTime = len;
			endless = lengthTime < 0.0f;
		}
		public CEvent(E_REACTION _reaction, float len)
		{
			reaction = _reaction;
			startTime = 0.0f;
			lengthTime = len;
			endless = lengthTime < 0.0f;
		}
		public CEvent(E_REACTION _reaction)
		{
			reaction = _reaction;
			startTime = 0.0f;
			lengthTime = 0.75f;
			endless = false;
		}
	};

	private LinkedList<CEvent>		events;

	/// <summary>
	/// One-shot flags that keep first-time reactions from repeating. finish blocks addReaction once
	/// the level's end is pending.
	/// </summary>
	private	bool					killFirst;
	private bool					upgradeFirst;
	private bool					buildFirst;
	private bool					loseLifeFirst;
	private bool					fiveSecWavePause;
	private bool					attack15Wave;
	private bool					finish;
	private CEvent					fiveSecWavePauseEvent;

	/// <summary>
	/// A creep whose path no tower reaches, paired with the endless BAD event kept for it.
	/// </summary>
	private CCreep					freeMoveCreep;
	private CEvent					freeMoveCreepEvent;

	public CAuditoryEvents(CLevel _level, string dataName) :
		base(_level, dataName)
	{
		getLevel().getGame().getCollector().reg(this);
		events = new LinkedList<CEvent>();
	}

	public override void onGui()
	{
		// Each button queues the labelled reaction with no delay, lasting 1 or 4 seconds.
		if (GUI.Button(new Rect(10, 300, 40, 40), "-1.0f"))
			addReaction(new CEvent(E_REACTION.VERY_BAD, 0.0f, 4.0f));
		if (GUI.Button(new Rect(10, 350, 40, 40), "-0.5f"))
			addReaction(new CEvent(E_REACTION.BAD, 0.0f, 1.0f));
		if (GUI.Button(new Rect(10, 400, 40, 40), "0.5f"))
			addReaction(new CEvent(E_REACTION.GOOD, 0.0f, 1.0f));
		if (GUI.Button(new Rect(10, 450, 40, 40), "1.0f"))
			addReaction(new CEvent(E_REACTION.VERY_GOOD, 0.0f, 4.0f));

		if (GUI.Button(new Rect(10, 500, 40, 40), "wave"))
			addReaction(new CEvent(E_REACTION.WAVE, 0.0f, 4.0f));
	}
	public override	void release()
	{
		if (!isReleased())
		{
			base.release();
			getLevel().getGame().getCollector().unreg(this);
		}
	}
	public override void process()
	{
		base.process();
		LinkedListNode<CEvent> node = events.First;
		while (node != null)
		{
			bool removed = false;
			// Pending start: once the delay crosses below 0, the subclass is asked, and a refusal
			// puts the event in the waiting state.
			if (node.Value.startTime >= 0.0f)
			{
				node.Value.startTime -= Timer.delta;
				if (node.Value.startTime < 0.0f)
					node.Value.waitQueue = !reactionNow(node.Value.reaction);
			}
			else if (node.Value.waitQueue)
			{
				// Waiting: endless events retry every frame, while others count their length down
				// and retry when it runs out.
				if (node.Value.lengthTime >= 0.0f || node.Value.endless)
				{
					if (!node.Value.endless)
						node.Value.lengthTime -= Timer.delta;
					if (node.Value.lengthTime < 0.0f || node.Value.endless)
						node.Value.waitQueue = !reactionNow(node.Value.reaction);
				}
			}
			else if (!node.Value.endless)
			{
				// Accepted and timed: when the length runs out, the subclass ends the reaction and
				// the node is dropped.
				node.Value.lengthTime -= Timer.delta;
				if (node.Value.lengthTime < 0.0f)
				{
					removed = true;
					reactionOff();
					// Next is read before Remove detaches the node. removed skips the normal
					// advance below.
					LinkedListNode<CEvent> next = node.Next;
					events.Remove(node);
					node = next;
				}
			}
			if (!removed)
				node = node.Next;
		}
	}
	public void onCreepKill(CCreep creep, CShell shell)
	{
		if (!killFirst)
		{
			killFirst = true;
			addReaction(new CEvent(E_REACTION.GOOD));
		}
		// getWavesCount() − 2 is the second-to-last wave, for example 8 when there are 10 waves. A
		// WAVE is queued only if no living creep of that wave remains.
		if (getLevel().getWavesMgr().isEnded(creep.getWave()) && creep.getWave() == getLevel().getWavesMgr().getWavesCount() - 2)
		{
			bool alive = true;
			for (LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.CREEP).First; node != null; node = node.Next)
			{
				if (!((CCreep)node.Value).isDied() && ((CCreep)node.Value).getWave() == creep.getWave())
				{
					alive = false;
					break;
				}
			}
			if (alive)
			{
				addReaction(new CEvent(E_REACTION.WAVE));
			}
		}
		if (creep == freeMoveCreep)
		{
			reactionOff(freeMoveCreepEvent);
			freeMoveCreep = null;
		}
	}
	public void onCreepWin(CCreep creep)
	{
		if (freeMoveCreep == creep)
		{
			reactionOff(freeMoveCreepEvent);
			freeMoveCreep = null;
		}
	}
	public void onTowerBuy(CTower tower)
	{
		// Counted only on store level 0, as is the upgrade check below.
		if (!buildFirst && getLevel().getGame().getStore().getCurLevel() == 0)
		{
			buildFirst = true;
			addReaction(new CEvent(E_REACTION.GOOD));
		}
		// A new tower may now reach the free-moving creep's path, which ends its BAD reaction.
		if (freeMoveCreep != null && checkAttack(freeMoveCreep))
		{
			reactionOff(freeMoveCreepEvent);
			freeMoveCreep = null;
		}
	}
	public void onTowerUpgrade(CTower tower)
	{
		if (!upgradeFirst && getLevel().getGame().getStore().getCurLevel() == 0)
		{
			upgradeFirst = true;
			addReaction(new CEvent(E_REACTION.GOOD));
		}
		if (freeMoveCreep != null && checkAttack(freeMoveCreep))
		{
			reactionOff(freeMoveCreepEvent);
			freeMoveCreep = null;
		}
	}
	public void onTowerSell(CTower tower)
	{
		if (freeMoveCreep != null && checkAttack(freeMoveCreep))
		{
			reactionOff(freeMoveCreepEvent);
			freeMoveCreep = null;
		}
	}
	public void onAppBackground()
	{
		
	}
	public void onAppForeground()
	{
	}
	public void onLevelBegin(CLevel level)
	{
	}

	public void onLevelEnd()
	{
	}

	public void onLevelScale(int scale)
	{
	}

	public void onLevelRefresh()
	{
	}

	public void onLevelWin()
	{
		
	}

	public void onLevelLose()
	{
		
	}

	public void onLevelPausePanelOn()
	{
	}

	public void onLevelPausePanelOff()
	{
	}

	public void onLevelPauseOn()
	{
	}

	public void onLevelPauseOff()
	{
	}

	public void onBonusUse(CBonus bonus)
	{
	}

	public void onWaveShift(float timeLeft)
	{
		// A wave shift cancels the pending or playing last-wave vuvuzel.
		if (fiveSecWavePause)
			reactionOff(fiveSecWavePauseEvent);
	}
	public void onLifeLose()
	{
		// When getLifes returns 1, only the first such loss is VERY_BAD, and later ones are BAD.
		if (getLevel().getLifes() == 1)
		{
			if (loseLifeFirst)
				addReaction(new CEvent(E_REACTION.BAD));
			else
			{
				loseLifeFirst = true;
				addReaction(new CEvent(E_REACTION.VERY_BAD));
			}
		}
		else
			addReaction(new CEvent(E_REACTION.VERY_BAD));
	}
	public void onLifeLoseAll()
	{
		addReaction(new CEvent(E_REACTION.VERY_BAD));
	}
	public void onWaveBegin(CWaveData wave)
	{
		// Only for the last wave, and once per instance. The vuvuzel starts 5 s before the
		// shortest sub-wave pause and plays for 5 s. For example, a pause of 12 s starts it after
		// 7 s, and pauses under 5 s start it at once.
		if (!fiveSecWavePause && getLevel().getWavesMgr().getCurWave() == getLevel().getWavesMgr().getWavesCount() - 1)
		{
			float pauseTime = -1;
			for (int i = 0; i < wave.subWaves.Length; ++i)
			{
				if (pauseTime < 0.0f || wave.subWaves[i].pauseTime < pauseTime)
					pauseTime = wave.subWaves[i].pauseTime;
			}
			fiveSecWavePauseEvent = addReaction(new CEvent(E_REACTION.VUVUZEL, Mathf.Max(pauseTime - 5.0f, 0.0f), 5.0f));
			if (fiveSecWavePauseEvent != null)
				fiveSecWavePause = true;
			
		}
		// Reset so that onFirstCreepAttack can react once again in this wave.
		attack15Wave = false;
	}
	public void onFirstCreepRestart(CCreep creep)
	{
		// A path no tower covers starts a single endless BAD event. The creep is tracked only if
		// that event was queued, which fails after finish.
		if (!checkAttack(creep))
		{
			if (freeMoveCreep == null)
				freeMoveCreepEvent = addReaction(new CEvent(E_REACTION.BAD, 0.0f, -1));
			if (freeMoveCreepEvent != null)
				freeMoveCreep = creep;
		}
		else if (freeMoveCreep != null)
		{
			freeMoveCreep = null;
			reactionOff(freeMoveCreepEvent);
		}
	}
	public void onFirstCreepAttack(CCreep creep)
	{
		if (!attack15Wave)
		{
			int count = 0;
			CWaveData wave = getLevel().getData().waves[creep.getWave()];
			for (int i = 0; i < wave.subWaves.Length; ++i)
				count += wave.subWaves[i].count;
			// The total creep count across all sub-waves must reach 15.
			if (count >= 15)
			{
				addReaction(new CEvent(E_REACTION.VUVUZEL));
				attack15Wave = true;
			}
		}
	}
	public void onLevelWaitWin()
	{
		// finish is set after this final event is queued, so the final event still gets through.
		events.Clear();
		reactionOff();
		addReaction(new CEvent(E_REACTION.VERY_GOOD, 0.0f, 2.5f));
		finish = true;
	}
	public void onLevelWaitLose()
	{
		events.Clear();
		reactionOff();
		addReaction(new CEvent(E_REACTION.VERY_BAD, 0.0f, 2.5f));
		finish = true;
	}
	public void onTutorialStart(CTutorial tutorial)
	{
	}
	public void onTutorialComplete(CTutorial tutorial, bool complete)
	{
	}
	public void onTutorialRealStart(CTutorial tutorial)
	{
	}

	protected abstract void		reactionOff();
	protected abstract bool		reactionNow(E_REACTION r);

	private	void				reactionOff(CEvent evt)
	{
		// When the event is first in the queue and already started, the subclass is told to stop
		// before removal.
		if (events.Count > 0 && events.First.Value == evt)
		{
			if (evt.startTime < 0.0f)
				reactionOff();
			events.RemoveFirst();
		}
		else
		{
			for (LinkedListNode<CEvent> node = events.First; node != null; node = node.Next)
			{
				if (node.Value == evt)
				{
					// Further down the queue, only an endless event that has already started
					// triggers reactionOff.
					if (evt.endless && evt.startTime < 0.0f)
						reactionOff();
					events.Remove(node);
					break;
				}
			}
		}
	}
	private CEvent			addReaction(CEvent evt)
	{
		// Returns null once finish is set, and callers test for that null.
		if (finish)
			return null;
		return events.AddLast(evt).Value;
	}
	private	bool				checkAttack(CCreep creep)
	{
		// True when any hex on the creep's path lies within (radius + 0.5) hex lengths of any
		// tower. For example, radius 2 with hex length 1 covers 2.5 units.
		for (LinkedListNode<SHex> hex = creep.getPath().First; hex != null; hex = hex.Next)
		{
			for (LinkedListNode<IParty> tower = getLevel().getPartys(E_PARTY.TOWER).First; tower != null; tower = tower.Next)
			{
				if ((tower.Value.getPosite2() - getLevel().getGrid().fromHex(hex.Value)).magnitude < ((((CTower)tower.Value).getRadius()) + 0.5f) * getLevel().getGrid().getHexLength())
					return true;
			}
		}
		return false;
	}
};
