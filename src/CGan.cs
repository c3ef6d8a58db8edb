/*
 * Collects gameplay, purchase, rating and sharing events from the game and level callbacks and
 * sends each one as an analytics event whose category is the game version string. Per-level
 * counters hold time at each speed, pause time, tower build, sell and upgrade counts, and wave
 * counts; onLevelBegin resets them and trackLevelEnd sends them when a level is won, lost or
 * restarted. Long-lived counters and one-shot flags persist in statistics.dat. The constructor
 * loads them, counts the run, reports an install or update, then saves, and save must write fields
 * in exactly the order load reads them.
 */
using System;
using System.IO;
using Service;

public class CGan :
	IGameCollector,
	ILevelCollector
{
	/// <summary>
	/// Number of levels; sent as the level value once level index 39 has stars, and used as the
	/// upper bound for level values sent.
	/// </summary>
	private const int LEVELS = 40;
	/// <summary>
	/// Static, so it belongs to the type rather than one instance; it stays empty unless load reads
	/// a stored version, and the constructor treats empty as a fresh install.
	/// </summary>
	private static string gameVersion = string.Empty;
	/// <summary>
	/// Written first by save; load compares the stored number against thresholds to decide which
	/// later fields exist in the file.
	/// </summary>
	private const int FORMAT_VERSION = 4;

	public int lastPlayingLevel;
	/// <summary>
	/// Sentinel for a time never set; a span measured from it is far above 30 minutes, so the first
	/// gameRun counts a run.
	/// </summary>
	private static DateTime OLD_DATE =
		new DateTime(1900, 1, 1);

	/// <summary>
	/// Sum of Timer.delta over every process call, persisted across runs; onPurseButtonClick sends
	/// it once, truncated to an int.
	/// </summary>
	private float sumGameTime;
	/// <summary>
	/// Persisted; the first purse button click ever clears it, so purse_add_small is sent at most
	/// once per statistics file.
	/// </summary>
	private bool firstPurse;

	/// <summary>
	/// Store level index set in onLevelBegin; getLevelName turns it into the action name of every
	/// level event.
	/// </summary>
	private int lvlNum = 0;
	/// <summary>
	/// True from a wave's begin until its shift, so onWaveBegin and trackLevelEnd can report a wave
	/// that ended without a shift as 0.
	/// </summary>
	private bool waveStarted = false;

	/// <summary>
	/// Start of the current stretch at one speed; onLevelScale and trackLevelEnd credit the time
	/// since then and restart it.
	/// </summary>
	public DateTime lastTimeScaleTime;
	public DateTime pauseOnTime;
	/// <summary>
	/// Seconds per speed in the current level; pause and absence spans are subtracted ahead of time
	/// because trackLevelEnd adds the whole span since lastTimeScaleTime, so a bucket can be
	/// negative before the level ends.
	/// </summary>
	public int timeScaleOneX;
	public int timeScaleTwoX;
	public int timeScaleFourX;
	/// <summary>
	/// Seconds with the pause panel open in the current level; onAppForeground subtracts time spent
	/// in background while paused.
	/// </summary>
	public int menuPauseTime = 0;
	public bool isPauseOnBackground = false;
	public bool purseAddLevelSended = false;
	public bool purseAddStarsSended = false;
	/// <summary>
	/// Persisted streaks: a win clears both, a loss clears restarts and extends losses, a restart
	/// clears losses and extends restarts; onPurseSuccess reports them.
	/// </summary>
	public int refreshesInRow = 0;
	public int losesInRow = 0;
	public bool ratemeLevelSended = false;
	public int ratemeCount = 0;
	/// <summary>
	/// Play seconds summed over past sessions by onAppBackground and persisted; onPurseSuccess adds
	/// the current session and reports the total once.
	/// </summary>
	public int purseAddTime = 0;
	public bool purseAddTimeSended = false;
	public int shopEnterTime = 0;
	public bool shopEnterTimeSended = false;
	public bool shopEnterLevelSended = false;
	/// <summary>
	/// Start of the current session, set at construction and on each return to foreground.
	/// </summary>
	public DateTime gameStartTime;
	public DateTime gameEndTime;
	/// <summary>
	/// Set on going to background; onAppForeground measures the absence from it.
	/// </summary>
	public DateTime gameAbsenceTime;
	/// <summary>
	/// One entry per available tower type; names are claimed in purchase order, so named entries
	/// form a prefix and the first empty name ends every scan.
	/// </summary>
	public CTowerStatistics[] towerTypes;

	//unlock
	DateTime firstUnlockTime;
	/// <summary>
	/// Persisted; only the first unlock answer, yes or no, sets firstUnlockTime.
	/// </summary>
	bool firstUnlock = true;

	private int timeScaleCount = 0;
	private int waveRunCount = 0;


	/// <summary>
	/// Run counts indexed by day of month minus one; gameRun sends and clears them when the day
	/// changes.
	/// </summary>
	private int[] runsPerDay;
	/// <summary>
	/// -1 until the first gameRun, which also tells gameRun there is nothing to send yet.
	/// </summary>
	private int lastRunDay = -1;

	/// <summary>
	/// Purchase amounts in cents since the last background; sent there as a custom dimension and
	/// cleared.
	/// </summary>
	private int accumMoney = 0;

	/// <summary>
	/// Per-level counters for one tower type, keyed by its data name.
	/// </summary>
	public class CTowerStatistics
	{
		public string towerName = string.Empty;

		public int build = 0;
		public int sell = 0;
		public int upgrade1 = 0;
		public int upgrade2 = 0;

		public CTowerStatistics()
		{
		}

		/// <summary>
		/// Sends one event per nonzero counter, labelled with the tower name and action; e.g. build
		/// 2 and sell 0 sends only "&lt;name&gt;_build" with value 2.
		/// </summary>
		public void createStatMessages(string tempNameOfLevel)
		{
			if(build > 0)
			{
				trackEvent(tempNameOfLevel, towerName + "_build", build);
			}

			if(sell > 0)
			{
				trackEvent(tempNameOfLevel, towerName + "_sell", sell);
			}

			if(upgrade1 > 0)
			{
				trackEvent(tempNameOfLevel, towerName + "_upgrade_1", upgrade1);
			}

			if(upgrade2 > 0)
			{
				trackEvent(tempNameOfLevel, towerName + "_upgrade_2", upgrade2);
			}
		}

		/// <summary>
		/// Set from DB in the CGan constructor before towerTypes is allocated; every loop over
		/// towerTypes uses it as the bound.
		/// </summary>
		public static int TOWER_TYPES_COUNT = 0;
	}

	private CGame game;
	private CLevel lastLevel;

	public CGan(CGame _game)
	{
		game = _game;

		gameStartTime = DateTime.Now;
		lastTimeScaleTime = OLD_DATE;
		pauseOnTime = OLD_DATE;
		gameEndTime = OLD_DATE;

		firstUnlock = true;
		lastRunDay = -1;

		// 31 slots cover any day of the month; save and load also read and write a fixed 31.
		runsPerDay = new int[31];

		sumGameTime = 0.0f;

		firstPurse = true;

		CTowerStatistics.TOWER_TYPES_COUNT = DB.makeAvailableTowers().Length;
		towerTypes = new CTowerStatistics[CTowerStatistics.TOWER_TYPES_COUNT];

		for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
		{
			towerTypes[i] = new CTowerStatistics();
		}

		// The store dimension gets the lowercase enum name when not in test mode and the name as
		// written otherwise.
		if(game.getStore().getTestMode() == E_TEST_MODE.TEST_NONE)
		{
			Plugins.getGan().setCustomDimension(ECustomDimension.STORE, game.getStore().getTestMode().ToString().ToLower());
		}
		else
		{
			Plugins.getGan().setCustomDimension(ECustomDimension.STORE, game.getStore().getTestMode().ToString());
		}

		// load must come before gameRun and the version check, which both read restored fields.
		load();

		gameRun();

		// An empty stored version means no earlier version was read, so this is an install and the
		// install date is recorded; any other mismatch is an update.
		if(getGameVersion() != gameVersion)
		{
			if(String.IsNullOrEmpty(gameVersion))
			{
				trackEvent("System", "install", 0);

				// Year, month and day joined by dots without zero padding.
				string datetime = DateTime.Now.Year + "." + DateTime.Now.Month + "." + DateTime.Now.Day;
				Plugins.getGan().setCustomDimension(ECustomDimension.INSTALL, datetime);
			}
			else
			{
				trackEvent("System", "update", 0);
			}

			// Stored so a later run with the same version sends neither install nor update.
			gameVersion = getGameVersion();
		}

		trackEvent("System", "run", 1);

		// Saves at once so the install or update and the counted run are kept even if the app
		// stops before going to background.
		save();
	}

	public void process()
	{
		sumGameTime += Timer.delta;
	}

	//------------------------------------------lvlSpecs-------------------------------------------------

	public void onLevelBegin(CLevel _level)
	{
		lastLevel = _level;
		lvlNum = game.getStore().getCurLevel();

		// Persisted; onPurseItem reports it as the last level played.
		lastPlayingLevel = lvlNum;

		trackEvent(getLevelName(lvlNum), "run_count", 1);

		timeScaleOneX = 0;
		timeScaleTwoX = 0;
		timeScaleFourX = 0;
		menuPauseTime = 0;

		lastTimeScaleTime = DateTime.Now;

		// Stops after clearing the first unnamed slot; slots after it have never been used because
		// names fill in order.
		for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
		{
			towerTypes[i].build = 0;
			towerTypes[i].sell = 0;
			towerTypes[i].upgrade1 = 0;
			towerTypes[i].upgrade2 = 0;

			if(string.IsNullOrEmpty(towerTypes[i].towerName))
			{
				break;
			}
		}

		timeScaleCount = 0;
		waveRunCount = 0;
	}

	public void onLevelEnd()
	{
	}

	public void onCreepKill(CCreep creep, CShell shell)
	{
	}

	public void onTowerBuy(CTower tower)
	{
		string towerName = tower.getDataName();

		// Finds this name's slot or claims the first empty one; if every slot holds another name,
		// the buy is not counted.
		for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
		{
			if(towerTypes[i].towerName == towerName)
			{
				towerTypes[i].build += 1;
				break;
			}
			else
				if(String.IsNullOrEmpty(towerTypes[i].towerName))
			{
				towerTypes[i].towerName = towerName;
				towerTypes[i].build += 1;
				break;
			}
		}
	}

	public void onTowerUpgrade(CTower tower)
	{
		string towerName = tower.getDataName();

		// A data name ending in '2' counts as a second upgrade of the name with that digit
		// removed, e.g. "x2" adds to upgrade2 of "x"; any other name adds to upgrade1 under the
		// full name. Either way only names already recorded by onTowerBuy are counted.
		if(towerName[towerName.Length - 1] == '2')
		{
			towerName = towerName.Substring(0, towerName.Length - 1);

			for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
			{
				if(towerTypes[i].towerName == towerName)
				{
					towerTypes[i].upgrade2 += 1;
					break;
				}
			}
		}
		else
		{
			for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
			{
				if(towerTypes[i].towerName == towerName)
				{
					towerTypes[i].upgrade1 += 1;
					break;
				}
			}
		}
	}

	public void onTowerSell(CTower tower)
	{
		string towerName = tower.getDataName();

		// Only names already in towerTypes are counted; names stay in their slots across levels.
		for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
		{
			if(towerTypes[i].towerName == towerName)
			{
				towerTypes[i].sell += 1;
				break;
			}
		}
	}


	public void onAppBackground()
	{
		Plugins.getGan().setCustomDimension(ECustomDimension.ACCUM_MONEY, accumMoney.ToString());
		accumMoney = 0;

		// Session length since gameStartTime; adding it to both totals lets time-to-purchase and
		// time-to-shop span many sessions.
		TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
		purseAddTime += (int)timeMeasure.TotalSeconds;
		shopEnterTime += (int)timeMeasure.TotalSeconds;

		gameEndTime = DateTime.Now;

		Int32 sessionTime = (Int32)timeMeasure.TotalSeconds;

		// Sessions of 0 seconds, or of 10000 seconds or more, are not reported.
		if(sessionTime > 0 && sessionTime < 10000)
		{
			trackEvent("System", "session_time", sessionTime);
		}

		// Marks that the app left while paused, so onAppForeground takes the absence from
		// menuPauseTime instead of a speed bucket; isPaused is only checked during real play.
		if(game.getStore().isRealPlay() && lastLevel.isPaused())
		{
			isPauseOnBackground = true;
		}

		gameAbsenceTime = DateTime.Now;
	}

	/// <summary>
	/// At level end, trackLevelEnd credits the whole time since lastTimeScaleTime, background time
	/// included. Subtracting the absence here in advance cancels it out.
	/// </summary>
	public void onAppForeground()
	{
		// gameEndTime was set on going to background, so this counts a new run only after an
		// absence of 30 minutes or more.
		gameRun();

		// Starts a new session for the next background measurement and the purse and shop time
		// totals.
		gameStartTime = DateTime.Now;

		TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - gameAbsenceTime.Ticks);

		if(isPauseOnBackground)
		{
			isPauseOnBackground = false;
			// onLevelPausePanelOff will add the whole span since pauseOnTime, absence included, so
			// it is taken out here.
			menuPauseTime -= (int)timeMeasure.TotalSeconds;
		}
		else
			if(game.getStore().isRealPlay())
		{
			// Only exact speeds 1, 2 and 4 are adjusted; any other scale leaves the buckets
			// unchanged.
			if(lastLevel.getScale() == 1.0f)
			{
				timeScaleOneX -= (int)timeMeasure.TotalSeconds;
			}
			else
				if(lastLevel.getScale() == 2.0f)
			{
				timeScaleTwoX -= (int)timeMeasure.TotalSeconds;
			}
			else
					if(lastLevel.getScale() == 4.0f)
			{
				timeScaleFourX -= (int)timeMeasure.TotalSeconds;
			}
		}
	}

	//new Unlock statistics 
	public void onUnlockSuccess()
	{
		// Seconds since the first unlock answer divided by 864 and truncated, e.g. 8640 s gives
		// 10; results outside 1 to 299999 are not sent.
		int timeUnlock = (int)((float)(new TimeSpan(DateTime.Now.Ticks - firstUnlockTime.Ticks).TotalSeconds) / 864f);

		if(timeUnlock > 0 && timeUnlock < 300000)
		{
			trackEvent("System", "unlock_time", timeUnlock);
		}
	}

	public void onUnlockBuy()
	{
		if(firstUnlock)
		{
			firstUnlock = false;
			firstUnlockTime = DateTime.Now;
		}

		trackEvent("System", "unlock_yes", 0);
	}

	public void onUnlockCancel()
	{
		if(firstUnlock)
		{
			firstUnlock = false;
			firstUnlockTime = DateTime.Now;
		}

		trackEvent("System", "unlock_no", 0);
	}

	//tutorial
	public void onTutorialStart(CTutorial tutorial)
	{
	}

	public void onTutorialRealStart(CTutorial tutorial)
	{
	}

	public void onTutorialComplete(CTutorial tutorial, bool success)
	{
	}

	//------------------------------------------------onLevelPause----------------------------------------------------------

	public void onLevelPausePanelOn()
	{
		// Start of the pause; onLevelPausePanelOff measures from it.
		pauseOnTime = DateTime.Now;

		trackEvent(getLevelName(lvlNum), "menu_pause_count", 1);
	}

	public void onLevelPausePanelOff()
	{
		// The pause span goes to menuPauseTime and is taken from the current speed bucket ahead of
		// time, since trackLevelEnd adds the full span since lastTimeScaleTime; e.g. a 20 s pause
		// at 2x adds 20 to menuPauseTime and removes 20 from timeScaleTwoX.
		TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - pauseOnTime.Ticks);

		menuPauseTime += (int)timeMeasure.TotalSeconds;

		if(lastLevel.getScale() == 1.0f)
		{
			timeScaleOneX -= (int)timeMeasure.TotalSeconds;
		}
		else
			if(lastLevel.getScale() == 2.0f)
		{
			timeScaleTwoX -= (int)timeMeasure.TotalSeconds;
		}
		else
				if(lastLevel.getScale() == 4.0f)
		{
			timeScaleFourX -= (int)timeMeasure.TotalSeconds;
		}
	}

	//-------------------------ILevelCollector---------------------------------------------

	public void onLevelWin()
	{
		string tempNameOfLevel = getLevelName(lvlNum);

		trackEvent(tempNameOfLevel, "win_count", 1);
		trackEvent(tempNameOfLevel, "win_lives", lastLevel.getLifes());
		trackEvent(tempNameOfLevel, "win_money", lastLevel.getGold());
		trackEvent(tempNameOfLevel, "win_staginess", lastLevel.getLocalSpecs());

		// Also closes any open wave and sends speed, pause, tower and count statistics.
		trackLevelEnd(tempNameOfLevel);

		refreshesInRow = 0;
		losesInRow = 0;
	}

	public void onLevelLose()
	{
		string tempNameOfLevel = getLevelName(lvlNum);

		trackEvent(tempNameOfLevel, "lose_count", 1);
		trackEvent(tempNameOfLevel, "lose_wave", lastLevel.getWavesMgr().getCurWave());
		trackEvent(tempNameOfLevel, "lose_money", lastLevel.getGold());
		trackEvent(tempNameOfLevel, "lose_staginess", lastLevel.getLocalSpecs());

		trackLevelEnd(tempNameOfLevel);

		refreshesInRow = 0;
		losesInRow++;
	}

	public void onLifeLose()
	{
	}

	public void onLifeLoseAll()
	{
	}

	public void onCreepWin(CCreep creep)
	{
	}

	public void onLevelPauseOn()
	{
	}

	public void onLevelPauseOff()
	{
	}

	public void onLevelScale(int scale)
	{
		// The time since the last change goes to the bucket of the speed before the new one when
		// speeds step 1, 2, 4, 1: a switch to 2 credits 1x, to 4 credits 2x, to 1 credits 4x.
		// Other values credit nothing but still restart the stretch.
		timeScaleCount++;
		TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - lastTimeScaleTime.Ticks);

		if(scale == 2)
		{
			timeScaleOneX += (int)timeMeasure.TotalSeconds;
		}

		if(scale == 4)
		{
			timeScaleTwoX += (int)timeMeasure.TotalSeconds;
		}

		if(scale == 1)
		{
			timeScaleFourX += (int)timeMeasure.TotalSeconds;
		}

		lastTimeScaleTime = DateTime.Now;
	}

	public void onLevelRefresh()
	{
		string tempNameOfLevel = getLevelName(lvlNum);

		trackEvent(tempNameOfLevel, "restart_count", 1);
		trackEvent(tempNameOfLevel, "restart_lives", lastLevel.getLifes());
		trackEvent(tempNameOfLevel, "restart_wave", lastLevel.getWavesMgr().getCurWave());
		trackEvent(tempNameOfLevel, "restart_money", lastLevel.getGold());
		trackEvent(tempNameOfLevel, "restart_staginess", lastLevel.getLocalSpecs());

		trackLevelEnd(tempNameOfLevel);
		refreshesInRow++;
		losesInRow = 0;
	}

	public void onWaveShift(float timeLeft)
	{
		string tempNameOfLevel = getLevelName(lvlNum);
		waveRunCount++;

		// timeLeft is truncated toward zero before sending.
		trackEvent(tempNameOfLevel, "wave_time_count", (int)timeLeft);

		waveStarted = false;
	}

	public void onWaveBegin(CWaveData wave)
	{
		// A begin while a wave is still open, with no shift since, reports that wave with 0 time
		// left; the new wave stays open.
		if(waveStarted)
		{
			trackEvent(getLevelName(lvlNum), "wave_time_count", 0);
		}
		else
		{
			waveStarted = true;
		}
	}

	public void onFirstCreepRestart(CCreep creep)
	{
	}

	public void onFirstCreepAttack(CCreep creep)
	{
	}

	public void onBonusUse(CBonus bonus)
	{
		string tempNameOfLevel = getLevelName(lvlNum);
		String tempBonusName = "unknown";
		string dataName = bonus.getDataName();

		// The bonus name is the data name before its last "_bonus", e.g. "freeze_bonus" gives a
		// "freeze_wave" event; the data name is expected to contain "_bonus".
		tempBonusName = dataName.Substring(0, dataName.LastIndexOf("_bonus"));
		trackEvent(tempNameOfLevel, tempBonusName + "_wave", lastLevel.getWavesMgr().getCurWave());
	}

	public void onPurseItem(string dataName, E_ITEM_TYPE itemType)
	{
		trackEvent("System", "buy_count_" + dataName, 1);

		// Stars on level index 39 count as having reached every level and send LEVELS; otherwise
		// the max level is sent only when it lies within 0 to LEVELS.
		if(game.getStore().getLevelData(39).stars > 0)
		{
			trackEvent("System", "buy_level_" + dataName, LEVELS);
		}
		else
		{
			int levelNum = game.getStore().getMaxLevel();

			if(levelNum >= 0 && levelNum <= LEVELS)
			{
				trackEvent("System", "buy_level_" + dataName, levelNum);
			}
		}

		if(lastPlayingLevel >= 0 && lastPlayingLevel <= LEVELS)
		{
			trackEvent("System", "buy_last_level_" + dataName, lastPlayingLevel);
		}

		int spectacles = game.getStore().spectacles;
		// Score values outside 0 to 100000 are not sent.
		if(spectacles >= 0 && spectacles <= 100000)
		{
			trackEvent("System", "buy_staginess_" + dataName, spectacles);
		}

		if(game.getStore().isRealPlay())
		{
			trackEvent("System", "buy_ingame_" + dataName, 1);
		}

		if(CItemAdvertPanel.anyAdvertGrayTowersOnScreen)
		{
			trackEvent("System", "buy_gray_" + dataName, 1);
		}
	}

	//-----------visit-----------

	public void onMainMenu()
	{
	}

	public void onLoadingStart()
	{
	}

	public void onComicsStart()
	{
	}

	//---------------- banner --------------

	public void onBannerShow()
	{
		trackEvent("Banner", "shows", 1);
	}

	public void onBannerClick()
	{
		trackEvent("Banner", "clicks", 1);
	}

	//-------------save/load-------------

	public void save()
	{
		try
		{
			using FileStream file = File.Open(Platform.getSavePath() + "/statistics.dat", FileMode.Create);

			BinaryWriter stream = new BinaryWriter(file);

			// Field order here must match load exactly; a new field needs a higher FORMAT_VERSION
			// and a matching version check in load.
			stream.Write(FORMAT_VERSION); //format

			//version
			stream.Write(gameVersion);
			stream.Write(lastPlayingLevel);

			//purse
			stream.Write(purseAddLevelSended);
			stream.Write(purseAddStarsSended);
			stream.Write(refreshesInRow);
			stream.Write(losesInRow);

			//rateme
			stream.Write(ratemeLevelSended);
			stream.Write(ratemeCount);

			//purse 2 statistics
			stream.Write(purseAddTime);
			stream.Write(purseAddTimeSended);

			//shop 1 statistics
			stream.Write(shopEnterTime);
			stream.Write(shopEnterTimeSended);
			stream.Write(shopEnterLevelSended);

			//--------------------Unlock------------------
			stream.Write(firstUnlock);
			stream.Write(firstUnlockTime.Ticks);

			stream.Write(gameEndTime.Ticks);

			//sessions per day:
			stream.Write(lastRunDay);

			for(int number = 0; number < 31; ++number)
			{
				stream.Write(runsPerDay[number]);
			}

			//money in runs
			stream.Write(accumMoney);

			//allGameTime and allPur
			stream.Write(sumGameTime);
			stream.Write(firstPurse);

			file.Close();
		}
		catch
		{
			// Any exception during save is only logged; the file may be left partly written.
			Fwk.error("Can't save statistics to file");
		}
	}

	private void gameRun()
	{
		// When the day of month differs from the last run, each nonzero slot is sent as
		// runs_per_day and cleared; only the day number is compared, so the same day in another
		// month does not trigger the flush.
		if(lastRunDay >= 0)
		{
			if(lastRunDay != DateTime.Now.Day)
			{
				for(int i = 0; i < runsPerDay.Length; ++i)
				{
					if(runsPerDay[i] > 0)
					{
						trackEvent("System", "runs_per_day", runsPerDay[i]);
						runsPerDay[i] = 0;
					}
				}
			}
		}

		TimeSpan timeFromLastRun = new TimeSpan(DateTime.Now.Ticks - gameEndTime.Ticks);

		// Only a start at least 30 minutes after the last background counts as a run, e.g. a
		// return after 10 minutes adds nothing.
		if(timeFromLastRun.TotalSeconds >= 30.0f * 60.0f)
		{
			// Day 1 goes to slot 0 and day 31 to slot 30.
			runsPerDay[DateTime.Now.Day - 1]++;
		}

		lastRunDay = DateTime.Now.Day;
	}

	private void trackLevelEnd(string tempNameOfLevel)
	{
		if(waveStarted)
		{
			waveStarted = false;

			trackEvent(tempNameOfLevel, "wave_time_count", 0);
		}

		// Credits the open stretch to the current speed and restarts it, so a later call does not
		// count the same seconds again.
		TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - lastTimeScaleTime.Ticks);

		if(lastLevel.getScale() == 1.0f)
		{
			timeScaleOneX += (int)timeMeasure.TotalSeconds;
		}

		if(lastLevel.getScale() == 2.0f)
		{
			timeScaleTwoX += (int)timeMeasure.TotalSeconds;
		}

		if(lastLevel.getScale() == 4.0f)
		{
			timeScaleFourX += (int)timeMeasure.TotalSeconds;
		}

		lastTimeScaleTime = DateTime.Now;

		trackEvent(tempNameOfLevel, "time_scale_1x_time", timeScaleOneX);
		trackEvent(tempNameOfLevel, "time_scale_2x_time", timeScaleTwoX);
		trackEvent(tempNameOfLevel, "time_scale_4x_time", timeScaleFourX);
		trackEvent(tempNameOfLevel, "menu_pause_time", menuPauseTime);

		// Stops at the first unnamed slot, since named slots form a prefix.
		for(int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; ++i)
		{
			if(!string.IsNullOrEmpty(towerTypes[i].towerName))
			{
				towerTypes[i].createStatMessages(tempNameOfLevel);
			}
			else
			{
				break;
			}
		}

		// These counts and the buckets are not cleared here; onLevelBegin resets them for the next
		// level.
		trackEvent(tempNameOfLevel, "time_scale_count", timeScaleCount);
		trackEvent(tempNameOfLevel, "wave_run_count", waveRunCount);
	}

	private void load()
	{
		try
		{
			if(File.Exists(Platform.getSavePath() + "/statistics.dat"))
			{
				using FileStream file = Utils.openFile(Platform.getSavePath() + "/statistics.dat");

				BinaryReader stream = new BinaryReader(file);

				int version = stream.ReadInt32();

				//version
				gameVersion = stream.ReadString();
				lastPlayingLevel = stream.ReadInt32();

				//purse
				purseAddLevelSended = stream.ReadBoolean();
				purseAddStarsSended = stream.ReadBoolean();
				refreshesInRow = stream.ReadInt32();
				losesInRow = stream.ReadInt32();

				//rateme
				ratemeLevelSended = stream.ReadBoolean();
				ratemeCount = stream.ReadInt32();

				//purse 2 statistics
				purseAddTime = stream.ReadInt32();
				purseAddTimeSended = stream.ReadBoolean();

				//shop 1 statistics
				shopEnterTime = stream.ReadInt32();
				shopEnterTimeSended = stream.ReadBoolean();
				shopEnterLevelSended = stream.ReadBoolean();

				// Older formats hold extra booleans here that are read and discarded: one for
				// versions 1 and 2, four before version 1.
				if(version >= 1 && version <= 2)
				{
					stream.ReadBoolean();
				}
				else
					if(version < 1)
				{
					stream.ReadBoolean();
					stream.ReadBoolean();
					stream.ReadBoolean();
					stream.ReadBoolean();
				}

				// Fields absent from older formats keep the values set by the constructor.
				if(version >= 2)
				{
					//------------------Unlock------------------
					firstUnlock = stream.ReadBoolean();
					firstUnlockTime = new DateTime(stream.ReadInt64());
					gameEndTime = new DateTime(stream.ReadInt64());

					//sessions per day:
					lastRunDay = stream.ReadInt32();

					for(int number = 0; number < 31; ++number)
					{
						runsPerDay[number] = stream.ReadInt32();
					}
				}

				if(version >= 3)
				{
					//money in runs
					accumMoney = stream.ReadInt32();
				}

				if(version >= 4)
				{
					//allGameTime and allPur
					sumGameTime = stream.ReadSingle();
					firstPurse = stream.ReadBoolean();
				}


				file.Close();
			}
		}
		catch
		{
			// Fields read before a failure keep their loaded values and the rest keep their
			// defaults.
			Fwk.error("Can't load statistics from file");
		}
	}

	public void onPurseScreenEnter()
	{
		trackEvent("System", "purse_enter", 1);
	}

	public void onPurseButtonClick(int index)
	{
		// index is zero-based while event names are one-based, so index 0 sends purse_add_click_1.
		trackEvent("System", "purse_add_click_" + (index + 1), 1);

		if(firstPurse)
		{
			firstPurse = false;

			if(index <= 2)
			{
				trackEvent("System", "purse_add_small", (int)sumGameTime);
			}
		}
	}

	public void onPurseSuccess(int index)
	{
		// The purse dimension is set to "yes" for a purchase index of 3 or more while the max
		// level is 9 or less.
		if(index >= 3 && game.getStore().getMaxLevel() <= 9)
		{
			Plugins.getGan().setCustomDimension(ECustomDimension.PURSE, "yes");
		}

		// Price converted to truncated cents, e.g. 4.5 dollars adds 450; index must be valid in
		// the purchases array.
		accumMoney += (int)(((CUserConfig)Config.getUserConfig()).purchases[index].dollars * 100.0f);

		trackEvent("System", "purse_add_ok_" + (index + 1), 1);

		// Level and streaks are sent only on the first successful purchase ever, since the flag is
		// persisted.
		if(!purseAddLevelSended)
		{
			if(game.getStore().getLevelData(39).stars > 0)
			{
				trackEvent("System", "purse_add_level", LEVELS);
			}
			else
			{
				int levelNum = game.getStore().getMaxLevel();

				if(levelNum >= 0 && levelNum <= LEVELS)
				{
					trackEvent("System", "purse_add_level", levelNum);
				}
			}

			purseAddLevelSended = true;

			if(refreshesInRow > 0)
			{
				trackEvent("System", "purse_add_replay_count", refreshesInRow);
			}

			if(losesInRow > 0)
			{
				trackEvent("System", "purse_add_lose_count", losesInRow);
			}
		}

		if(!purseAddStarsSended)
		{
			int starsCount = 0;

			// Sums star values of 1 to 3 over the 40 levels; any other value adds nothing, e.g. 3,
			// 2 and 0 stars give 5.
			for(int i = 0; i < LEVELS; i++)
			{
				if(game.getStore().getLevelData(i).stars > 0 && game.getStore().getLevelData(i).stars <= 3)
				{
					starsCount += game.getStore().getLevelData(i).stars;
				}
			}

			trackEvent("System", "purse_add_stars", starsCount);

			purseAddStarsSended = true;
		}

		if(!purseAddTimeSended)
		{
			TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
			purseAddTime += (int)timeMeasure.TotalSeconds;

			if(purseAddTime > 0 && purseAddTime < 300000)
			{
				trackEvent("System", "purse_add_time", purseAddTime);
			}

			purseAddTimeSended = true;
		}

		// Buckets by max level: 0–9 episode_1, 10–19 episode_2, 20–29 episode_3, 30–38 episode_4,
		// then episode_4 while level index 39 has no stars and episode_all once it has; e.g.
		// maxLevel 14 and index 0 send purse_add_1_episode_2 with value 15.
		int maxLevel = game.getStore().getMaxLevel();

		if(maxLevel < 10)
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_1", (maxLevel + 1));
		}
		else
			if(maxLevel < 20)
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_2", (maxLevel + 1));
		}
		else
				if(maxLevel < 30)
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_3", (maxLevel + 1));
		}
		else
					if(maxLevel < 39)
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_4", (maxLevel + 1));
		}
		else
						if(game.getStore().getLevelData(39).stars == 0) //bonus_level
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_4", (maxLevel + 1));
		}
		else
							if(game.getStore().getLevelData(39).stars > 0) //bonus_level
		{
			trackEvent("System", "purse_add_" + (index + 1) + "_episode_all", (maxLevel + 1));
		}
	}

	public void onPurseAutobuy()
	{
		trackEvent("System", "autobuy_count", 1);
	}

	//-------------gp---------

	public void onAchievementsClick()
	{
		trackEvent("System", "achivments_click", 1);
	}

	public void onScoresClick()
	{
		trackEvent("System", "leaderboard_click", 1);
	}

	public void onResetProgress()
	{
		lastPlayingLevel = 0;

		trackEvent("System", "reset_count", 1);

		if(game.getStore().getLevelData(39).stars > 0)
		{
			trackEvent("System", "reset_level", LEVELS);
		}
		else
		{
			// Unlike the purchase events, this level value is sent without a range check.
			trackEvent("System", "reset_level", game.getStore().getMaxLevel());
		}

		int starsCount = 0;

		for(int i = 0; i < LEVELS; i++)
		{
			if(game.getStore().getLevelData(i).stars > 0 && game.getStore().getLevelData(i).stars <= 3)
			{
				starsCount += game.getStore().getLevelData(i).stars;
			}
		}

		trackEvent("System", "reset_stars", starsCount);
	}

	//------------------ocp message---------------

	public void onRatemeSelect(int value)
	{
		// Positive means yes, negative no and zero later; a yes sends the number of onRatemeShow
		// calls so far, and only the first yes ever sends the level.
		if(value > 0)
		{
			trackEvent("System", "rateme_yes", 0);
			trackEvent("System", "rateme_count", ratemeCount);

			if(!ratemeLevelSended)
			{
				if(game.getStore().getLevelData(39).stars > 0)
				{
					trackEvent("System", "rateme_level", LEVELS);
				}
				else
				{
					trackEvent("System", "rateme_level", game.getStore().getMaxLevel());
				}

				ratemeLevelSended = true;
			}
		}
		else
			if(value < 0)
		{
			trackEvent("System", "rateme_no", 0);
		}
		else
		{
			trackEvent("System", "rateme_later", 1);
		}
	}

	public void onRatemeShow()
	{
		ratemeCount++;
	}

	public void onLevelWaitWin()
	{

	}

	public void onLevelWaitLose()
	{

	}

	// +++++++ shop 1 statistics +++++++
	public void onShopEnterByMenu()
	{
		if(!shopEnterTimeSended)
		{
			// Time-to-shop adds the current session to the saved total and is sent once, only when
			// it is 1 to 299999 seconds.
			TimeSpan timeMeasure = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
			shopEnterTime += (int)timeMeasure.TotalSeconds;

			if(shopEnterTime > 0 && shopEnterTime < 300000)
			{
				trackEvent("System", "shop_enter1_time", shopEnterTime);
			}

			shopEnterTimeSended = true;
		}

		if(!shopEnterLevelSended)
		{
			if(game.getStore().getLevelData(39).stars > 0)
			{
				trackEvent("System", "shop_enter1_level", LEVELS);
			}
			else
			{
				int levelNum = game.getStore().getMaxLevel();

				if(levelNum >= 0 && levelNum <= LEVELS)
				{
					trackEvent("System", "shop_enter1_level", levelNum);
				}
			}

			shopEnterLevelSended = true;
		}
	}

	//------------------tell a friends-------------------

	public void onTellFriendsClick()
	{
		trackEvent("System", "tell_count", 1);
	}

	public void onTellFriendsSuccess()
	{
		trackEvent("System", "tell_ok", 1);
	}

	public void onTellOdnoclassnikiFriendsSuccess()
	{
		trackEvent("System", "tell_odnoclassniki_done", 1);
	}

	//--------------------------------------------------

	public static string getGameVersion()
	{
		// Bundle version and platform joined by an underscore; used as every event's category and
		// compared with the stored version on start.
		return Plugins.getService().getBundleVersion() + "_" + Platform.getCurrent().ToString();
	}

	private string getLevelName(int levelNumber)
	{
		// Tens give the first number and units the second, both one-based, e.g. 0 gives level_1.1,
		// 13 gives level_2.4 and 39 gives level_4.10.
		return "level_" + ((levelNumber / 10) + 1).ToString() + "." + ((levelNumber % 10) + 1).ToString();
	}

	public void onFacebookShare(bool byAllStars)
	{
		if(byAllStars)
		{
			trackEvent("System", "facebook_post5", 1);
		}
		else
			if(game.getStore().getCurLevel() == 9)
		{
			trackEvent("System", "facebook_post1", 1);
		}
		else
				if(game.getStore().getCurLevel() == 19)
		{
			trackEvent("System", "facebook_post2", 1);
		}
		else
					if(game.getStore().getCurLevel() == 29)
		{
			trackEvent("System", "facebook_post3", 1);
		}
		else
						if(game.getStore().getCurLevel() == 39)
		{
			trackEvent("System", "facebook_post4", 1);
		}
	}

	public void onFacebookLogin(E_RESULT result)
	{
		if(result == E_RESULT.SUCCESS)
		{
			trackEvent("System", "facebook_oAuth_login", 1);
		}
		else
			if(result == E_RESULT.FAIL)
		{
			trackEvent("System", "facebook_oAuth_error", 1);
		}
		else
				if(result == E_RESULT.CANCEL)
		{
			trackEvent("System", "facebook_oAuth_cancel", 1);
		}
	}

	/// <summary>
	/// Static so the nested CTowerStatistics can call it; every event gets the current version
	/// string as its category.
	/// </summary>
	private static void trackEvent(string action, string label, int value)
	{
		Plugins.getGan().trackEvent(getGameVersion(), action, label, value);
	}
}
