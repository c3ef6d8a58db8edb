using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's progress and purchases, kept in store.dat: spectacles, unlocked towers and bonuses,
/// the tower slots, a record per level, the chosen and furthest level and the full-version flag.
/// </summary>
public class CStore
{
	public const int LEVELS_COUNT = 40;
	public const int SLOTS_COUNT = 5;
	private const int FORMAT_VERSION = 1;
	private const string FILE_NAME = "/store.dat";

	/// <summary>
	/// Record of one level.
	/// </summary>
	public class CLevelInfo
	{
		public bool locked = true;
		public int stars;
		public int score;
		public int replays;
		public int sessions;
		public int specsAttemp;
	}

	public int spectacles;
	public bool specsForFacebook;
	public bool specsForTwitter;
	public int specsTellFriendCount;
	public bool unlockFullVersion;
	/// <summary>
	/// True for a player whose first run was this version (no settings.dat then).
	/// </summary>
	public bool newUser;

	private CLevelInfo[] levels;
	private int curLevel;
	private int maxLevel;
	private bool realPlay;
	private LinkedList<string> unlockedTowers = new LinkedList<string>();
	private LinkedList<string> unlockedBonuses = new LinkedList<string>();
	private LinkedList<SMakeObjectData> towersSlots = new LinkedList<SMakeObjectData>();

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CStore(CGame _game, int settingsVersion)
	{
		if (load() == false) {
			spectacles = 0;
			specsForFacebook = false;
			specsForTwitter = false;
			specsTellFriendCount = 0;
			unlockFullVersion = false;
			// settings.dat is missing only on the first run of an install.
			newUser = settingsVersion == -1;

			unlockedTowers.Clear();
			unlockedBonuses.Clear();
			towersSlots.Clear();

			// Items that cost nothing are the player's from the start.
			SMakeObjectData[] items = DB.makeAvailableTowers();
			for (int i = 0; i < items.Length; ++i)
				if (((CTowerData)DB.getData(items[i].dataName)).unlockSpecs == 0)
					unlockedTowers.AddLast(items[i].dataName);

			items = DB.makeAvailableBonuses();
			for (int i = 0; i < items.Length; ++i)
				if (((CBonusData)DB.getData(items[i].dataName)).unlockSpecs == 0)
					unlockedBonuses.AddLast(items[i].dataName);

			reset();
		}

		autoTowers();
	} // CStore

	public void save()
	{
		try {
			FileStream stream = File.Open(Platform.getSavePath() + FILE_NAME, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(FORMAT_VERSION);
			writer.Write(spectacles);
			writer.Write(specsForFacebook);
			writer.Write(specsForTwitter);
			writer.Write(specsTellFriendCount);
			writer.Write(unlockFullVersion);
			writer.Write(newUser);
			writer.Write(curLevel);
			writer.Write(maxLevel);

			writeList(writer, unlockedTowers);
			writeList(writer, unlockedBonuses);

			writer.Write(towersSlots.Count);
			foreach (SMakeObjectData data in towersSlots)
				writer.Write(data.dataName);

			writer.Write(levels.Length);
			foreach (CLevelInfo info in levels) {
				writer.Write(info.locked);
				writer.Write(info.stars);
				writer.Write(info.score);
				writer.Write(info.replays);
				writer.Write(info.sessions);
				writer.Write(info.specsAttemp);
			}

			stream.Close();
		}
		catch {
			Fwk.error("Can't save store to file");
		}
	} // save

	/// <summary>
	/// Resets the level progress: every level locked but the first, no records, level 0 chosen.
	/// Spectacles, bought items and the full version stay.
	/// </summary>
	public void reset()
	{
		levels = new CLevelInfo[LEVELS_COUNT];
		for (int i = 0; i < levels.Length; ++i)
			levels[i] = new CLevelInfo();
		levels[0].locked = false;

		curLevel = 0;
		maxLevel = 0;
		realPlay = false;
	} // reset

	/// <summary>
	/// Index of the furthest level opened; 0 means the player never got past the first one.
	/// </summary>
	public int getMaxLevel()
	{
		return maxLevel;
	}

	public int getCurLevel()
	{
		return curLevel;
	}

	public void setCurLevel(int level)
	{
		curLevel = level;
	}

	/// <summary>
	/// Episode of the chosen level, 10 levels an episode.
	/// </summary>
	public int getCurEpisode()
	{
		return System.Math.Min(curLevel / 10, LEVELS_COUNT / 10 - 1);
	}

	public CLevelInfo getLevelData(int level)
	{
		return levels[level];
	}

	public CLevelInfo getCurLevelData()
	{
		return levels[curLevel];
	}

	/// <summary>
	/// True while a level is being played.
	/// </summary>
	public bool isRealPlay()
	{
		return realPlay;
	}

	/// <summary>
	/// A match of the chosen level begins.
	/// </summary>
	public void startLevel()
	{
		levels[curLevel].sessions++;
		realPlay = true;
	}

	/// <summary>
	/// The chosen level is won: its best stars and score are kept and the next level opens. The
	/// chosen level stays; the scene picks the next one.
	/// </summary>
	public void winLevel(int stars, int score)
	{
		CLevelInfo info = levels[curLevel];
		info.stars = System.Math.Max(info.stars, stars);
		info.score = System.Math.Max(info.score, score);

		if (curLevel + 1 < levels.Length) {
			levels[curLevel + 1].locked = false;
			maxLevel = System.Math.Max(maxLevel, curLevel + 1);
		}
		realPlay = false;
	}

	/// <summary>
	/// The chosen level is lost or restarted: one more replay, which eases its first episodes.
	/// </summary>
	public void loseLevel()
	{
		levels[curLevel].replays++;
		realPlay = false;
	}

	/// <summary>
	/// The match is left without a result.
	/// </summary>
	public void stopLevel()
	{
		realPlay = false;
	}

	public E_TEST_MODE getTestMode()
	{
		return E_TEST_MODE.TEST_NONE;
	}

	public LinkedList<string> getUnlockedTowers()
	{
		return unlockedTowers;
	}

	public LinkedList<string> getUnlockedBonuses()
	{
		return unlockedBonuses;
	}

	/// <summary>
	/// Towers in the level's build bar, at most SLOTS_COUNT, in bar order.
	/// </summary>
	public LinkedList<SMakeObjectData> getTowersSlots()
	{
		return towersSlots;
	}

	/// <summary>
	/// Keeps the unlocked, distinct slots (at most SLOTS_COUNT) and fills the free places with the
	/// other unlocked towers in data order, so a bought tower joins the bar while there is room.
	/// </summary>
	public void autoTowers()
	{
		LinkedList<SMakeObjectData> slots = new LinkedList<SMakeObjectData>();

		foreach (SMakeObjectData data in towersSlots)
			addSlot(slots, data);

		SMakeObjectData[] towers = DB.makeAvailableTowers();
		for (int i = 0; i < towers.Length; ++i)
			addSlot(slots, towers[i]);

		towersSlots.Clear();
		foreach (SMakeObjectData data in slots)
			towersSlots.AddLast(data);
	} // autoTowers

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void addSlot(LinkedList<SMakeObjectData> slots, SMakeObjectData data)
	{
		if (slots.Count >= SLOTS_COUNT || unlockedTowers.Contains(data.dataName) == false)
			return;

		foreach (SMakeObjectData slot in slots)
			if (slot.dataName == data.dataName)
				return;

		slots.AddLast(data);
	}

	private bool load()
	{
		string path = Platform.getSavePath() + FILE_NAME;

		try {
			if (File.Exists(path)) {
				FileStream stream = Utils.openFile(path);
				BinaryReader reader = new BinaryReader(stream);

				reader.ReadInt32();
				spectacles = reader.ReadInt32();
				specsForFacebook = reader.ReadBoolean();
				specsForTwitter = reader.ReadBoolean();
				specsTellFriendCount = reader.ReadInt32();
				unlockFullVersion = reader.ReadBoolean();
				newUser = reader.ReadBoolean();
				curLevel = reader.ReadInt32();
				maxLevel = reader.ReadInt32();

				readList(reader, unlockedTowers);
				readList(reader, unlockedBonuses);

				// Slots are kept by data name; the tower's class comes from the data again.
				LinkedList<string> names = new LinkedList<string>();
				readList(reader, names);
				towersSlots.Clear();
				SMakeObjectData[] towers = DB.makeAvailableTowers();
				foreach (string name in names)
					for (int i = 0; i < towers.Length; ++i)
						if (towers[i].dataName == name)
							towersSlots.AddLast(towers[i]);

				levels = new CLevelInfo[LEVELS_COUNT];
				int count = reader.ReadInt32();
				for (int i = 0; i < levels.Length; ++i) {
					levels[i] = new CLevelInfo();
					if (i < count) {
						levels[i].locked = reader.ReadBoolean();
						levels[i].stars = reader.ReadInt32();
						levels[i].score = reader.ReadInt32();
						levels[i].replays = reader.ReadInt32();
						levels[i].sessions = reader.ReadInt32();
						levels[i].specsAttemp = reader.ReadInt32();
					}
				}
				levels[0].locked = false;

				stream.Close();
				return true;
			}
		}
		catch {
			Fwk.error("Can't load store from file");
		}

		return false;
	} // load

	private static void writeList(BinaryWriter writer, LinkedList<string> list)
	{
		writer.Write(list.Count);
		foreach (string s in list)
			writer.Write(s);
	}

	private static void readList(BinaryReader reader, LinkedList<string> list)
	{
		list.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
			list.AddLast(reader.ReadString());
	}
} // CStore
