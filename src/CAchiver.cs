/*
 * Turns gameplay events into achievement percentages and leaderboard scores held by a
 * CSocialSender, and keeps the local counters behind them in a binary file. The IGameCollector and
 * ILevelCollector callbacks feed it. Counting events bump a counter and pass a derived percent to
 * changeAchiv, level wins sum stars and scores from the store, and entering the main menu or
 * comics asks the sender to trySend. onLevelBegin must run before onLevelWin, since the win
 * handler reads the store through lastLevel. The constructor fills the id tables before calling
 * load, and save writes the same fields in the same order that load reads them.
 */
using UnityEngine;
using System.IO;

public class CAchiver : IGameCollector, ILevelCollector
{
	private const int FORMAT_VERSION = 1;

	/// <summary>
	/// Values index achivs. The order also sets the index passed to giveAchiv and the panel name
	/// built in changeAchiv, so inserting or reordering members shifts both.
	/// </summary>
	private enum E_ACHIV
	{
		KILL10000,
		FREEZE50,
		FAKE50,
		RICH50,
		DEFENSE50,
		DAMAGE50,
		KILL1000,
		KILL100,
		ALLSTARS,
		REPLAY10,
		SELL100,
		UPGRADE100,
		BUY100,
		RADIUS50,
		EP1STARS,
		EP2STARS,
		EP3STARS,
		EP4STARS,

		/// <summary>
		/// Sizes the id array, so it must stay last.
		/// </summary>
		COUNT
	}
	
	private enum E_SCORE
	{
		EP1,
		EP2,
		EP3,
		EP4,
		ALL,

		COUNT
	}

	/// <summary>
	/// Lifetime counters persisted by save; achievement percents are derived from them on each
	/// change.
	/// </summary>
	private int killsCount;
	private int sellsCount;
	private int upgradesCount;
	private int buysCount;
	private int radiusUses;
	private int freezeUses;
	private int fakeUses;
	private int richUses;
	private int defenseUses;
	private int damageUses;
	private string[] achivs;
	private string[] scores;

	private CSocialSender socSender;
	private bool canSave;
	/// <summary>
	/// Set only between onLevelBegin and onLevelEnd; while it is null, reaching 100 percent shows
	/// no panel.
	/// </summary>
	private CLevel lastLevel;

	public CAchiver(CConnector connector)
	{
		socSender = new CSocialSender(connector);

		achivs = new string[(int)E_ACHIV.COUNT];
		achivs[(int)E_ACHIV.KILL100] = "Goal_Defense_Achieve_CruelSport";
		achivs[(int)E_ACHIV.KILL1000] = "Goal_Defense_Achieve_GameNoRules";
		achivs[(int)E_ACHIV.KILL10000] = "Goal_Defense_Achieve_SportLegend";
		achivs[(int)E_ACHIV.ALLSTARS] = "Goal_Defense_Achieve_Champion";
		achivs[(int)E_ACHIV.EP1STARS] = "Goal_Defense_Achieve_Captain";
		achivs[(int)E_ACHIV.EP2STARS] = "Goal_Defense_Achieve_Bear";
		achivs[(int)E_ACHIV.EP3STARS] = "Goal_Defense_Achieve_Union";
		achivs[(int)E_ACHIV.EP4STARS] = "Goal_Defense_Achieve_KongFu";
		achivs[(int)E_ACHIV.REPLAY10] = "Goal_Defense_Achieve_Insistent";
		achivs[(int)E_ACHIV.SELL100] = "Goal_Defense_Achieve_FieldChange";
		achivs[(int)E_ACHIV.UPGRADE100] = "Goal_Defense_Achieve_League";
		achivs[(int)E_ACHIV.BUY100] = "Goal_Defense_Achieve_BigTeam";
		achivs[(int)E_ACHIV.RADIUS50] = "Goal_Defense_Achieve_AirAttack";
		achivs[(int)E_ACHIV.FREEZE50] = "Goal_Defense_Achieve_Winter";
		achivs[(int)E_ACHIV.FAKE50] = "Goal_Defense_Achieve_FakeBase";
		achivs[(int)E_ACHIV.RICH50] = "Goal_Defense_Achieve_DoubleMoney";
		achivs[(int)E_ACHIV.DEFENSE50] = "Goal_Defense_Achieve_Protector";
		achivs[(int)E_ACHIV.DAMAGE50] = "Goal_Defense_Achieve_HardFist";

		scores = new string[(int)E_SCORE.COUNT];
		scores[(int)E_SCORE.EP1] = "Goal_Defense_Box1";
		scores[(int)E_SCORE.EP2] = "Goal_Defense_Box2";
		scores[(int)E_SCORE.EP3] = "Goal_Defense_Box3";
		scores[(int)E_SCORE.EP4] = "Goal_Defense_Box4";
		scores[(int)E_SCORE.ALL] = "Goal_Defense_Total";

		// Runs after the id tables and the sender exist, because load hands the reader on to
		// socSender.read.
		load();
	}

	public CSocialSender getSender()
	{
		return socSender;
	}

	public void onLevelBegin(CLevel _level)
	{
		lastLevel = _level;
		
		// Ten replays of the current level give 10 * 10 = 100 percent.
		changeAchiv(E_ACHIV.REPLAY10, lastLevel.getGame().getStore().getCurLevelData().replays * 10f);
	}
	
	public void onLevelEnd()
	{
		lastLevel = null;
	}

	public void reset()
	{
		killsCount = 0;
		sellsCount = 0;
		upgradesCount = 0;
		buysCount = 0;
		radiusUses = 0;
		freezeUses = 0;
		fakeUses = 0;
		richUses = 0;
		defenseUses = 0;
		damageUses = 0;

		socSender.reset();
	}

	public void onCreepKill(CCreep creep, CShell shell)
	{
		// The guard stops the counter at int.MaxValue instead of letting it wrap to a negative
		// value.
		if(killsCount < int.MaxValue)
		{
			killsCount++;
			// One kill adds one percent toward KILL100, a tenth of one toward KILL1000 and a
			// hundredth toward KILL10000: 250 kills give 100 (clamped), 25 and 2.5.
			changeAchiv(E_ACHIV.KILL100, killsCount);
			changeAchiv(E_ACHIV.KILL1000, killsCount / 10f);
			changeAchiv(E_ACHIV.KILL10000, killsCount / 100f);
		}
	}

	public void onTowerBuy(CTower tower)
	{
		if(buysCount < int.MaxValue)
		{
			buysCount++;
			changeAchiv(E_ACHIV.BUY100, buysCount);
		}
	}

	public void onTowerUpgrade(CTower tower)
	{
		if(upgradesCount < int.MaxValue)
		{
			upgradesCount++;
			changeAchiv(E_ACHIV.UPGRADE100, upgradesCount);
		}
	}

	public void onTowerSell(CTower tower)
	{
		if(sellsCount < int.MaxValue)
		{
			sellsCount++;
			changeAchiv(E_ACHIV.SELL100, sellsCount);
		}
	}

	public void onAppBackground()
	{
	}

	public void onAppForeground()
	{
	}

	public void onTutorialStart(CTutorial tutorial)
	{
	}
	
	public void onTutorialRealStart(CTutorial tutorial)
	{
	}

	public void onTutorialComplete(CTutorial tutorial, bool complete)
	{
	}

	public void onUnlockSuccess()
	{
	}
	
	public void onUnlockCancel()
	{
	}

	public void onUnlockBuy()
	{
	}

	public void onLevelWin()
	{
		int ep = lastLevel.getGame().getStore().getCurEpisode();

		E_ACHIV epAchiv;
		E_SCORE epScore;

		// Episodes 0 to 2 map directly; any other value, including a negative one, falls to the
		// fourth episode.
		if(ep == 0)
		{
			epAchiv = E_ACHIV.EP1STARS;
			epScore = E_SCORE.EP1;
		}
		else if(ep == 1)
		{
			epAchiv = E_ACHIV.EP2STARS;
			epScore = E_SCORE.EP2;
		}
		else if(ep == 2)
		{
			epAchiv = E_ACHIV.EP3STARS;
			epScore = E_SCORE.EP3;
		}
		else
		{
			epAchiv = E_ACHIV.EP4STARS;
			epScore = E_SCORE.EP4;
		}

		int stars = 0;
		// Sums stars over the ten consecutive level slots ep * 10 to ep * 10 + 9, skipping locked
		// ones.
		for(int i = 0; i < 10; i++)
		{
			if(!lastLevel.getGame().getStore().getLevelData(ep * 10 + i).locked)
				stars += lastLevel.getGame().getStore().getLevelData(ep * 10 + i).stars;
		}
		// 15 stars give 15 * 100 / 30 = 50 percent; changeAchiv clamps anything above 100.
		changeAchiv(epAchiv, stars * 100f / 30f);

		stars = 0;
		for(int i = 0; i < CStore.LEVELS_COUNT; i++)
		{
			if(!lastLevel.getGame().getStore().getLevelData(i).locked)
				stars += lastLevel.getGame().getStore().getLevelData(i).stars;
		}
		changeAchiv(E_ACHIV.ALLSTARS, stars * 100f / 120f);

		// Scores add up in a float and are truncated to int before they reach changeScore.
		float score = 0;
		for(int i = 0; i < CStore.LEVELS_COUNT; i++)
		{
			if(!lastLevel.getGame().getStore().getLevelData(i).locked)
				score += lastLevel.getGame().getStore().getLevelData(i).score;
		}
		changeScore(E_SCORE.ALL, (int)score);

		score = 0;
		for(int i = 0; i < 10; i++)
		{
			if(!lastLevel.getGame().getStore().getLevelData(ep * 10 + i).locked)
				score += lastLevel.getGame().getStore().getLevelData(ep * 10 + i).score;
		}
		changeScore(epScore, (int)score);
	}

	public void onLevelLose()
	{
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
	}

	public void onLevelRefresh()
	{
	}

	public void onWaveShift(float timeLeft)
	{
	}

	public void onWaveBegin(CWaveData wave)
	{
	}

	public void onFirstCreepRestart(CCreep creep)
	{
	}

	public void onFirstCreepAttack(CCreep creep)
	{
	}

	public void onMainMenu()
	{
		socSender.trySend();
	}

	public void onBonusUse(CBonus bonus)
	{
		// Matches the exact runtime type, so a subclass of one of these bonuses counts toward none
		// of them.
		if(bonus.GetType() == typeof(CRadiusBonus))
		{
			if(radiusUses < int.MaxValue)
			{
				radiusUses++;
				// Each use adds two percent, so 50 uses reach 100.
				changeAchiv(E_ACHIV.RADIUS50, radiusUses * 2f);
			}
		}
		else if(bonus.GetType() == typeof(CFreezeBonus))
		{
			if(freezeUses < int.MaxValue)
			{
				freezeUses++;
				changeAchiv(E_ACHIV.FREEZE50, freezeUses * 2f);
			}
		}
		else if(bonus.GetType() == typeof(CFakeBonus))
		{
			if(fakeUses < int.MaxValue)
			{
				fakeUses++;
				changeAchiv(E_ACHIV.FAKE50, fakeUses * 2f);
			}
		}
		else if(bonus.GetType() == typeof(CRichBonus))
		{
			if(richUses < int.MaxValue)
			{
				richUses++;
				changeAchiv(E_ACHIV.RICH50, richUses * 2f);
			}
		}
		else if(bonus.GetType() == typeof(CDefenseBonus))
		{
			if(defenseUses < int.MaxValue)
			{
				defenseUses++;
				changeAchiv(E_ACHIV.DEFENSE50, defenseUses * 2f);
			}
		}
		else if(bonus.GetType() == typeof(CDamageBonus))
		{
			if(damageUses < int.MaxValue)
			{
				damageUses++;
				changeAchiv(E_ACHIV.DAMAGE50, damageUses * 2f);
			}
		}
	}

	public void onPurseItem(string dataName, E_ITEM_TYPE itemType)
	{
	}

	public void onPurseScreenEnter()
	{
	}

	public void onPurseButtonClick(int index)
	{
	}

	public void onPurseSuccess(int index)
	{
	}

	public void onPurseAutobuy()
	{
	}

	public void onAchievementsClick()
	{
	}

	public void onScoresClick()
	{
	}

	public void onResetProgress()
	{
	}

	public void onRatemeSelect(int value)
	{
	}

	public void onRatemeShow()
	{
	}

	public void onLevelWaitWin()
	{
	}

	public void onLevelWaitLose()
	{
	}

	public void onFacebookLogin(E_RESULT result)
	{
	}

	public void onFacebookShare(bool byAllStars)
	{
	}

	public void onShopEnterByMenu()
	{
	}

	public void onTellFriendsClick()
	{
	}

	public void onTellFriendsSuccess()
	{
	}

	public void onLoadingStart()
	{
	}
	
	public void onComicsStart()
	{
		socSender.trySend();
	}
	
	public void onBannerShow()
	{
	}

	public void onBannerClick()
	{
	}

	public void onLevelPausePanelOn()
	{
	}

	public void onLevelPausePanelOff()
	{
	}

	/// <summary>
	/// index is cast straight to E_ACHIV, so it follows that enum's order.
	/// </summary>
	public void giveAchiv(int index, float percent)
	{
		changeAchiv((E_ACHIV)(index), percent);
	}

	public void save()
	{
		try
		{
			using FileStream stream = File.Open(Platform.getSavePath() + "/achivs.dat", FileMode.Create);
			BinaryWriter writer = new BinaryWriter(stream);

			// Layout: the version int, the four action counts, the six bonus counts, then whatever
			// socSender writes. load reads in exactly this order.
			writer.Write(FORMAT_VERSION);

			writer.Write(killsCount);
			writer.Write(sellsCount);
			writer.Write(upgradesCount);
			writer.Write(buysCount);

			writer.Write(radiusUses);
			writer.Write(freezeUses);
			writer.Write(fakeUses);
			writer.Write(richUses);
			writer.Write(defenseUses);
			writer.Write(damageUses);

			socSender.write(writer);

			stream.Close();
		}
		catch
		{
			// Any failure is only logged; the counters stay in memory unchanged.
			Fwk.error("save file achivs.dat");
		}
	}

	private void changeAchiv(E_ACHIV achiv, float percent)
	{
		// Once the sender holds 100 or more, the achievement is never touched again.
		double oldPercent = socSender.getAchiv(achivs[(int)achiv]);
		if(oldPercent < 100)
		{
			if(percent > 100) percent = 100;

			// Only increases are sent, so a lower percent after reset zeroes the counters leaves
			// the stored value alone.
			if(oldPercent < percent)
			{
				socSender.changeAchiv(achivs[(int)achiv], percent);

				if(percent >= 100 && lastLevel != null)
				{
					CAchivPanel panel = (CAchivPanel)lastLevel.getScene().addPanel(typeof(CAchivPanel), true);
					// The panel name is one-based on the enum index: KILL100, index 7, gives
					// "achiv8".
					panel.prepare((int)achiv, "achiv" + (((int)achiv) + 1).ToString());
				}
			}
		}
	}

	private void changeScore(E_SCORE score, int value)
	{
		long oldValue = socSender.getScore(scores[(int)score]);
		// Like achievements, scores only ever go up.
		if(oldValue < value)
		{
			socSender.changeScore(scores[(int)score], value);
		}
	}

	private void load()
	{
		if(File.Exists(Platform.getSavePath() + "/achivs.dat"))
		{
			try
			{
				using FileStream stream = Utils.openFile(Platform.getSavePath() + "/achivs.dat");
				BinaryReader reader = new BinaryReader(stream);

				// The format version is read and discarded; reading it only advances the stream.
				reader.ReadInt32();
				
				killsCount = reader.ReadInt32();
				sellsCount = reader.ReadInt32();
				upgradesCount = reader.ReadInt32();
				buysCount = reader.ReadInt32();

				radiusUses = reader.ReadInt32();
				freezeUses = reader.ReadInt32();
				fakeUses = reader.ReadInt32();
				richUses = reader.ReadInt32();
				defenseUses = reader.ReadInt32();
				damageUses = reader.ReadInt32();

				socSender.read(reader);

				stream.Close();
			}
			catch
			{
				// On a read error, the fields read so far keep their new values and the rest keep
				// what they held before.
				Fwk.error("load file achivs.dat");
			}
		}
	}
}
