/*
 * Holds every game record in one dictionary keyed by data name, so init must run before getData,
 * updateData or addLevelFiles. Helpers build the creeps, towers, shells and effects, setting each
 * record's sheet names and its frame or animation numbers. Towers come as three stage records
 * linked by upgradeName. The towers and bonuses tables fix the order that sets the tower icon
 * frames and bonus frames, and they are also handed out as the lists of what can be built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's database: one data record a data name. init builds every record with what the art
/// decides (sheets, frames, animations, sounds, upgrade chains); updateData then reads the balance
/// numbers of each record from its section of levels/params.txt.
/// </summary>
public static class DB
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// A tower shown to the player (by its info panel) at a wave of a level.
	/// </summary>
	public struct STowerIntroData
	{
		public int level;
		public string name;
		public int wave;

		public STowerIntroData(int _level, string _name, int _wave)
		{
			level = _level;
			name = _name;
			wave = _wave;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public const string MENU_BIN = "@x/gui/menu.bin";
	public const string BONUSES_BIN = "@x/bonuses.bin";
	public const string BONUSES_PNG = "@x/bonuses.png";
	public const string BUS_BIN = "@x/bus.bin";
	public const string BUS_PNG = "@x/bus.png";
	public const string DEATH_BIN = "@x/death.bin";
	public const string DEATH_PNG = "@x/death.png";
	public const string EXPLODE_BIN = "@x/explode.bin";
	public const string EXPLODE_PNG = "@x/explode.png";
	public const string GUI_UPGRADE_BIN = "@x/gui/upgrade.bin";
	public const string GUI_UPGRADE_PNG = "@x/gui/upgrade.png";
	public const string ROTATER_BIN = "@x/rotater.bin";
	public const string ROTATER_PNG = "@x/rotater.png";
	public const string SHELLS_BIN = "@x/shells.bin";
	public const string SHELLS_PNG = "@x/shells.png";
	public const string HP_BIN = "@x/gui/hp.bin";
	public const string HP_PNG = "@x/gui/hp.png";
	public const string HEARTS_BIN = "@x/hearts.bin";
	public const string HEARTS_PNG = "@x/hearts.png";
	public const string SKY_BIN = "@x/sky.bin";
	public const string SKY_PNG = "@x/sky.png";

	public const string SELECT_SND = "sounds/select.wav";
	public const string CLICK_FAIL_SND = "sounds/click_fail.wav";
	public const string ITEM_BUY_SND = "sounds/item_buy.wav";
	public const string THROW_SND = "sounds/throw.wav";
	public const string PASSIVE_SND = "sounds/passive.wav";
	public const string PASSIVE_MULTI_SND = "sounds/passive_multi.wav";
	public const string KICK_SND = "sounds/kick.wav";
	public const string ELECTRO_SND = "sounds/electro.wav";
	public const string CAPITAN_SND = "sounds/capitan.wav";
	public const string CHEER_SND = "sounds/cheer.wav";
	public const string BOWLING_SND = "sounds/bowling.wav";
	public const string CRACK_SND = "sounds/crack.wav";
	public const string BALL_STRIKE_SND = "sounds/ball_strike.wav";
	public const string BOMB_SND = "sounds/bomb.wav";
	public const string ENEMY_DEAD_SND = "sounds/enemy_dead.wav";
	public const string AUDITORY_VUVUZEL_SND = "sounds/vuvuzela.wav";
	public const string AUDITORY_GOOD_SND = "sounds/crowd_good.wav";
	public const string AUDITORY_BAD_SND = "sounds/crowd_bad.wav";

	// Depth layers (z of the plain graphics; nearer is lower). Ground marks lie behind every standing
	// party, whose depth is y * 0.001 (front graphics); effects lie in front of everything. CAuditory
	// also hands LAYER_PODIUM to its chairs and viewers, where z is a height: keep it about a pixel.
	public const float LAYER_EFFECTS = -100f;
	public const float LAYER_TIMER = 1.1f;
	public const float LAYER_TRAJECTORY = 1.2f;
	public const float LAYER_PODIUM = 1.3f;

	/// <summary>
	/// Colour as RGBA components in the 0-1 range.
	/// </summary>
	public static readonly Color GOLD_COLOR = new Color(1f, 0.85f, 0f, 1f);

	/// <summary>
	/// Filled by init and null before it. Each entry pairs a level number with the base (stage 1)
	/// name of a tower.
	/// </summary>
	public static STowerIntroData[] towerIntros;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static Dictionary<string, CData> datas;

	/// <summary>
	/// The order matters: initTowers picks an entry by its index (0-6), and makeAvailableTowers
	/// returns this array itself, not a copy.
	/// </summary>
	private static readonly SMakeObjectData[] towers = {
		new SMakeObjectData("active_tower", typeof(CQueueActiveTower)),
		new SMakeObjectData("splash_tower", typeof(CSimpleExTower)),
		new SMakeObjectData("kick_tower", typeof(CKickTower)),
		new SMakeObjectData("cheer_tower", typeof(CCheerTower)),
		new SMakeObjectData("passive_tower", typeof(CQueuePassiveTower)),
		new SMakeObjectData("bowling_tower", typeof(CSimpleTower)),
		new SMakeObjectData("capitan_tower", typeof(CCapitanTower)),
	};

	/// <summary>
	/// The position in this array gives the bonus frames: entry i gets icon frame 28 + i and big
	/// icon frame 14 + i.
	/// </summary>
	private static readonly SMakeObjectData[] bonuses = {
		new SMakeObjectData("radius_bonus", typeof(CRadiusBonus)),
		new SMakeObjectData("freeze_bonus", typeof(CFreezeBonus)),
		new SMakeObjectData("fake_bonus", typeof(CFakeBonus)),
		new SMakeObjectData("rich_bonus", typeof(CRichBonus)),
		new SMakeObjectData("defense_bonus", typeof(CDefenseBonus)),
		new SMakeObjectData("damage_bonus", typeof(CDamageBonus)),
	};

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void init()
	{
		// A new dictionary on every call, so calling init again drops any balance numbers read
		// before; updateData has to run again afterwards.
		datas = new Dictionary<string, CData>();

		initCreeps();
		initTowers();
		initShells();
		initEffects();

		for (int i = 0; i < bonuses.Length; i++)
		{
			CBonusData bonus = new CBonusData();
			// For example, freeze_bonus (i = 1) gets icon frame 29 and big icon frame 15.
			bonus.iconFrame = 28 + i;
			bonus.bigIconFrame = 14 + i;
			datas[bonuses[i].dataName] = bonus;
		}

		towerIntros = new STowerIntroData[] {
			new STowerIntroData(0, "active_tower", 0),
			new STowerIntroData(2, "splash_tower", 1),
			new STowerIntroData(4, "kick_tower", 1),
			new STowerIntroData(6, "cheer_tower", 1),
			new STowerIntroData(8, "passive_tower", 1),
			new STowerIntroData(11, "bowling_tower", 1),
			new STowerIntroData(14, "capitan_tower", 1),
		};
	}

	/// <summary>
	/// Every record reads its section; a record without one reads an empty section, so a record
	/// that needs keys reports the first missing one. Sections of unknown names are ignored.
	/// </summary>
	public static void updateData(Dictionary<string, Dictionary<string, string>> sections)
	{
		foreach (KeyValuePair<string, CData> data in datas)
		{
			Dictionary<string, string> section;
			if (!sections.TryGetValue(data.Key, out section))
				section = new Dictionary<string, string>();

			data.Value.update(section);
		}
	}

	public static CData getData(string dataName)
	{
		// An unknown name throws KeyNotFoundException from the dictionary.
		return datas[dataName];
	}

	public static T getData<T>(string dataName) where T : CData
	{
		// Also throws InvalidCastException when the record is not a T.
		return (T)datas[dataName];
	}

	/// <summary>
	/// Scale of the art set in use against the 960x640 design, whose gameplay art is 640.
	/// </summary>
	public static float getKoef()
	{
		// A gameplay size of 1280 gives 2; a size of 640 gives 1.
		return Pather.getGameplaySize() / 640f;
	}

	/// <summary>
	/// Adds what a level loads besides its GUI: the sheets of every party record and of the effects,
	/// and the sounds.
	/// </summary>
	public static void addLevelFiles(LinkedList<string> files)
	{
		foreach (CData data in datas.Values)
		{
			// Only records that are CPartyData add sheets. Shells all share one sheet and hits
			// share another, and addFile keeps a single entry for each.
			CPartyData party = data as CPartyData;
			if (party != null)
			{
				addFile(files, party.spriteName);
				addFile(files, party.texName);
			}
		}

		// The viewer sheets are not record names, so they are added here from the auditory record.
		foreach (SViewerData viewer in getData<CAuditoryData>("auditory").viewers)
		{
			addFile(files, viewer.spriteName);
			addFile(files, viewer.texName);
		}

		string[] others = {
			BONUSES_BIN, BONUSES_PNG, BUS_BIN, BUS_PNG, DEATH_BIN, DEATH_PNG, EXPLODE_BIN, EXPLODE_PNG,
			GUI_UPGRADE_BIN, GUI_UPGRADE_PNG, ROTATER_BIN, ROTATER_PNG, HP_BIN, HP_PNG, HEARTS_BIN, HEARTS_PNG,
			SKY_BIN, SKY_PNG,
			SELECT_SND, CLICK_FAIL_SND, THROW_SND, PASSIVE_SND, PASSIVE_MULTI_SND, KICK_SND, ELECTRO_SND, CAPITAN_SND,
			CHEER_SND, BOWLING_SND, CRACK_SND, BALL_STRIKE_SND, BOMB_SND, ENEMY_DEAD_SND, AUDITORY_VUVUZEL_SND,
			AUDITORY_GOOD_SND, AUDITORY_BAD_SND,
		};
		foreach (string other in others)
			addFile(files, other);
	}

	public static SMakeObjectData[] makeAvailableTowers()
	{
		// Returns the static array itself; changes made by a caller affect every later call.
		return towers;
	}

	public static SMakeObjectData[] makeAvailableBonuses()
	{
		return bonuses;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Each creep has its own sheet "@x/creeps/name": frame 0 is its body, animations 0-3 walk
	/// front, back, right and left; its frozen body is a frame of the bonuses sheet.
	/// </summary>
	private static void initCreeps()
	{
		// The last argument is the creep's frozen-body frame in the bonuses sheet; the creeps use
		// frames 21 to 32.
		addCreep("simple_creep", new CCreepData(), 21);
		addCreep("fast_creep", new CCreepData(), 22);
		addCreep("heavy_creep", new CCreepData(), 23);
		addCreep("kick_creep", new CCreepData(), 24);
		addCreep("chess_creep", new CCreepData(), 25);
		addCreep("tennis_creep", new CCreepData(), 26);

		CCreepData boss = new CCreepData();
		boss.boss = true;
		boss.deathBossAnim = 4;
		addCreep("boss_creep", boss, 27);

		// Each accel creep gets its own instance, because addCreep writes the sheet names onto the
		// object. One shared object would give both creeps the second sheet.
		addCreep("direct_accel_creep", makeAccelCreep(), 28);
		addCreep("health_accel_creep", makeAccelCreep(), 29);

		CBlockCreepData block = new CBlockCreepData();
		block.blockAnim = 4;
		block.invisAnim = 5;
		block.startBlockFrame = 8;
		block.endBlockFrame = 14;
		block.pushFrame1 = 9;
		block.pushFrame2 = 10;
		block.pushFrame3 = 11;
		block.finalDistance = 0.5f;
		// block_creep gets frozen-body frame 30; the other numbers are frames and animations of
		// its own sheet.
		addCreep("block_creep", block, 30);

		CBodyCreepData body = new CBodyCreepData();
		body.poserAnim1 = 4;
		body.poserAnim2 = 5;
		addCreep("body_creep", body, 31);

		CJumpCreepData jump = new CJumpCreepData();
		jump.jumpAnimFront = 4;
		jump.jumpAnimBack = 5;
		jump.jumpAnimRight = 6;
		jump.jumpAnimLeft = 7;
		jump.startJumpFrame = 3;
		jump.endJumpFrame = 7;
		addCreep("jump_creep", jump, 32);
	}

	private static CAccelCreepData makeAccelCreep()
	{
		CAccelCreepData data = new CAccelCreepData();
		data.accelAnimFront = 4;
		data.accelAnimBack = 5;
		data.accelAnimRight = 6;
		data.accelAnimLeft = 7;
		return data;
	}

	private static void addCreep(string name, CCreepData data, int freezeFrame)
	{
		// For example, "fast_creep" gives "@x/creeps/fast_creep.bin" and
		// "@x/creeps/fast_creep.png".
		data.spriteName = "@x/creeps/" + name + ".bin";
		data.texName = "@x/creeps/" + name + ".png";
		data.mainFrame = 0;
		data.freezeFrame = freezeFrame;
		data.moveAnimFront = 0;
		data.moveAnimBack = 1;
		data.moveAnimRight = 2;
		data.moveAnimLeft = 3;
		datas[name] = data;
	}

	/// <summary>
	/// Three stages a tower, "x", "x2" and "x3", each with its own sheet "@x/towers/name" of the
	/// same layout; animation 0 stands (the cheer tower's 0-2 are its poses).
	/// </summary>
	private static void initTowers()
	{
		// Arguments are the index into towers and the icon frame; icon frames step by two (0, 2
		// ... 12). The delegate runs once per stage, so each stage record is a separate object.
		addTowers(0, 0, delegate(int stage) {
			CQueueActiveTowerData data = new CQueueActiveTowerData();
			// Names the shell of the same stage: stage 2 gives "active_shell2", which initShells
			// creates.
			data.shellData = stageName("active_shell", stage);
			data.atackAnimFront = 1;
			data.atackAnimBack = 2;
			data.atackFrame = 2;
			data.positeFrameFront = 3;
			data.positeFrameBack = 7;
			return data;
		});
		addTowers(1, 2, delegate(int stage) {
			CSimpleExTowerData data = new CSimpleExTowerData();
			data.shellType = typeof(CArcShell);
			data.shellData = stageName("splash_shell", stage);
			data.atackAnimFront = 1;
			data.atackAnimFront2 = 2;
			data.atackAnimBack = 3;
			data.atackAnimBack2 = 4;
			data.atackFrame = 2;
			data.positeFrameFront = 3;
			data.positeFrameFront2 = 7;
			data.positeFrameBack = 11;
			data.positeFrameBack2 = 15;
			return data;
		});
		addTowers(2, 4, delegate(int stage) {
			CKickTowerData data = new CKickTowerData();
			data.atackAnimFront = 1;
			data.atackAnimBack = 2;
			data.reloadAnimCircle = 3;
			data.reloadAnimEnd = 4;
			data.attackFrame = 2;
			// The last stage kills kickable creeps with a shock instead of a kick.
			data.electro = stage == 3;
			return data;
		});
		addTowers(3, 6, delegate(int stage) {
			CCheerTowerData data = new CCheerTowerData();
			data.poserAnim1 = 0;
			data.poserAnim2 = 1;
			data.poserAnim3 = 2;
			return data;
		});
		addTowers(4, 8, delegate(int stage) {
			CQueuePassiveTowerData data = new CQueuePassiveTowerData();
			data.atackAnimFront = 1;
			data.atackAnimBack = 2;
			data.atackFrame = 2;
			data.positeFrameFront = 3;
			data.positeFrameBack = 7;
			data.positeFrameMulti = 9;
			return data;
		});
		addTowers(5, 10, delegate(int stage) {
			CSimpleTowerData data = new CSimpleTowerData();
			data.shellType = typeof(CBowlingShell);
			data.shellData = stageName("bowling_shell", stage);
			data.atackAnimFront = 1;
			data.atackAnimBack = 2;
			data.atackFrame = 2;
			data.positeFrameFront = 3;
			data.positeFrameBack = 7;
			return data;
		});
		addTowers(6, 12, delegate(int stage) {
			// This tower sets only what addTowers fills in: its sheets, icon and upgrade link.
			return new CCapitanTowerData();
		});
	}

	private static void addTowers(int index, int iconFrame, Func<int, CTowerData> make)
	{
		for (int stage = 1; stage <= 3; stage++)
		{
			// For example, index 2 at stage 2 gives "kick_tower2", the sheet
			// "@x/towers/kick_tower2.bin" and upgradeName "kick_tower3". Stage 3 gets an empty
			// upgradeName, which ends the chain.
			string name = stageName(towers[index].dataName, stage);
			CTowerData data = make(stage);
			data.spriteName = "@x/towers/" + name + ".bin";
			data.texName = "@x/towers/" + name + ".png";
			data.iconFrame = iconFrame;
			data.upgradeName = stage < 3 ? stageName(towers[index].dataName, stage + 1) : string.Empty;
			datas[name] = data;
		}
	}

	private static string stageName(string name, int stage)
	{
		// Stage 1 keeps the bare name, so the base names in towers and towerIntros refer to the
		// first stage.
		return stage == 1 ? name : name + stage;
	}

	/// <summary>
	/// Shells are frames and animations of the shells sheet.
	/// </summary>
	private static void initShells()
	{
		for (int stage = 1; stage <= 3; stage++)
		{
			CQueueShellData active = new CQueueShellData();
			// Each active shell has two frames: stage 1 uses 0 and 1, stage 2 uses 2 and 3, stage
			// 3 uses 4 and 5.
			active.mainFrame = (stage - 1) * 2;
			active.mainFrame2 = (stage - 1) * 2 + 1;
			active.hitName = "ball_hit";
			addShell(stageName("active_shell", stage), active);

			CArcShellData splash = new CArcShellData();
			// Splash frames 6, 7 and 8 come right after the active frames. The trace uses frames
			// 40 to 43.
			splash.mainFrame = 5 + stage;
			splash.navigate = true;
			splash.explodeName = stageName("splash_explode", stage);
			splash.traceStartFrame = 40;
			splash.traceFramesCount = 4;
			addShell(stageName("splash_shell", stage), splash);

			CBowlingShellData bowling = new CBowlingShellData();
			bowling.moveAnimUp = 0;
			bowling.moveAnimRightUp = 1;
			bowling.moveAnimRight = 2;
			bowling.moveAnimRightDown = 3;
			bowling.moveAnimDown = 4;
			bowling.crashAnim = 5;
			// The last stage is a fire ball with a burning trace.
			bowling.fire = stage == 3;
			bowling.hitName = "bowling_hit";
			addShell(stageName("bowling_shell", stage), bowling);

			CExplodeData explode = new CExplodeData();
			explode.widthAnim = 0;
			explode.widthFrame = 0;
			// Added directly rather than through addShell, so no sheet names are set on it here.
			datas[stageName("splash_explode", stage)] = explode;
		}
	}

	private static void addShell(string name, CShellData data)
	{
		data.spriteName = SHELLS_BIN;
		data.texName = SHELLS_PNG;
		datas[name] = data;
	}

	/// <summary>
	/// Hits, the bonus effects, the cups and the crowd.
	/// </summary>
	private static void initEffects()
	{
		// The hits share one sheet and differ by animation index and by whether they rotate.
		addHit("damage_hit", 0, false);
		addHit("ball_hit", 1, true);
		addHit("bowling_hit", 2, true);

		addParty("snowball", new CPartyData(), BONUSES_BIN, BONUSES_PNG);
		addParty("meteor", new CPartyData(), BONUSES_BIN, BONUSES_PNG);
		addParty("gold_effect", new CPartyData(), "@x/gui/spectacle.bin", "@x/gui/spectacle.png");

		// Each cup gets its own instance, since addParty writes different sheets onto it.
		addParty("cup", makeCup(), "@x/cup.bin", "@x/cup.png");
		addParty("fake_cup", makeCup(), "@x/fake_cup.bin", "@x/fake_cup.png");

		CAuditoryData auditory = new CAuditoryData();
		auditory.minStayAnimTime = 2f;
		auditory.maxStayAnimTime = 6f;
		auditory.minSmileAnimTime = 0.5f;
		auditory.maxSmileAnimTime = 2f;
		// Three viewers, each with its own sheet from viewer1 to viewer3 and the same animation
		// numbers.
		auditory.viewers = new SViewerData[3];
		for (int i = 0; i < auditory.viewers.Length; i++)
		{
			auditory.viewers[i].spriteName = "@x/viewers/viewer" + (i + 1) + ".bin";
			auditory.viewers[i].texName = "@x/viewers/viewer" + (i + 1) + ".png";
			auditory.viewers[i].stayAnim = 0;
			auditory.viewers[i].stayRandomAnim = 1;
			auditory.viewers[i].waveAnim = 2;
			auditory.viewers[i].happyAnim = 3;
			auditory.viewers[i].sorrowAnim = 4;
		}
		addParty("auditory", auditory, "@x/auditory.bin", "@x/auditory.png");
	}

	private static CCupData makeCup()
	{
		CCupData data = new CCupData();
		data.mainAnim = 0;
		data.beautyAnim = 1;
		data.tnt1Frame = 10;
		data.tnt2Frame = 11;
		data.tnt3Frame = 12;
		return data;
	}

	private static void addHit(string name, int anim, bool rotate)
	{
		CHitData data = new CHitData();
		data.anim = anim;
		data.rotate = rotate;
		addParty(name, data, "@x/hits.bin", "@x/hits.png");
	}

	private static void addFile(LinkedList<string> files, string name)
	{
		// The linear Contains check keeps each name once, in the order it was first added.
		if (!files.Contains(name))
			files.AddLast(name);
	}

	private static void addParty(string name, CPartyData data, string spriteName, string texName)
	{
		data.spriteName = spriteName;
		data.texName = texName;
		datas[name] = data;
	}
}
