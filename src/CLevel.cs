using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A match: the hex grid and its path graph, the parties by kind, gold, lifes and spectacles, the
/// waves, the bonus modes, time scale and pause, tutorials, and the end of the match.
///
/// Level stream (a level file, or a copy made by saveToStream). BinaryWriter, little-endian; a
/// string is a 7-bit length then UTF-8:
///   int version (7); int countX, countY (columns; rows of even columns, odd columns have one fewer);
///   byte cell per hex, column by column, rows from 0 (0 free, 1 road: walk only, 2 rock: no walk);
///   int cupX, cupY; int startGold, startLifes;
///   int waves; per wave: float waveTime, int subWaves; per sub-wave: int startX, startY,
///     float pauseTime, float creepTime, int count, string creep class (e.g. "CCreep"), string creep data;
///   string auditory data ("" = no crowd); int last party id;
///   int partys; per party: string class, string data name, then the party's saveToStream.
/// An editor save (and so a level file) holds only towers; cups and the crowd are made anew.
/// </summary>
public class CLevel : CObject, IActionsReceiver
{
	/// <summary>
	/// Front graphics: z is height above the ground, drawn upwards on the screen; lower on the
	/// screen is nearer.
	/// </summary>
	private class CFrontGraphics : IGraphics
	{
		private const float DEPTH_KOEF = 0.001f;

		public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix)
		{
			if (!filtering)
			{
				posite.x = (int)posite.x;
				posite.y = (int)posite.y;
				posite.z = (int)posite.z;
			}
			matrix = Matrix4x4.TRS(preparePosite(posite), rotate, scale);
		}

		public Vector3 preparePosite(Vector3 posite)
		{
			return new Vector3(posite.x, posite.y + posite.z, posite.y * DEPTH_KOEF);
		}

		public Vector2 depreparePosite(Vector3 posite)
		{
			return new Vector2(posite.x, posite.y);
		}
	}

	private enum E_STATE
	{
		PLAY,
		WAIT_WIN,
		WAIT_LOSE,
		WIN,
		LOSE
	}

	private const int VERSION = 7;
	private const string CUP_DATA = "cup";
	/// <summary>
	/// Time from the last creep (or the last life) to the result.
	/// </summary>
	private const float END_TIME = 2f;
	private const float GRAVITATION_960 = 800f;
	private const int SCORE_KILL = 10;
	private const int SCORE_LIFE = 100;
	private const int SPECS_STAR = 10;

	private CLevelScene scene;
	private string name;
	private CLevelData data;
	private string auditoryName;
	private CHexes grid;
	private CQueueGraph queueGraph;
	private CWavesMgr wavesMgr;
	private CModesMgr modesMgr;
	private IGraphics frontGraphics;

	private LinkedList<IParty>[] partys;
	/// <summary>
	/// Parties activated since the last step; they join their lists at the end of the step.
	/// </summary>
	private LinkedList<IParty> added;
	private LinkedList<CTrajectory> trajectories;
	private LinkedList<CTutorial> tutorials;

	private SHex cupHex;
	private int lastId;
	private int gold;
	private int lifes;
	private int kills;
	private int localSpecs;
	private float scale;
	private bool paused;
	private float time;
	private E_STATE state;
	private float endTime;
	private int stars;
	/// <summary>
	/// begun: a real play has started (store and collector know it); real: the current process call
	/// is not a sandbox run (true before the first, so panels shown at the start add their tutorials).
	/// </summary>
	private bool begun;
	private bool real = true;

	public CLevel(CLevelScene _scene, string _name, Stream stream)
	{
		scene = _scene;
		name = _name;
		partys = new LinkedList<IParty>[Enum.GetValues(typeof(E_PARTY)).Length];
		for (int i = 0; i < partys.Length; i++)
		{
			partys[i] = new LinkedList<IParty>();
		}
		added = new LinkedList<IParty>();
		trajectories = new LinkedList<CTrajectory>();
		tutorials = new LinkedList<CTutorial>();
		frontGraphics = new CFrontGraphics();
		modesMgr = new CModesMgr();
		queueGraph = new CQueueGraph(this);
		scale = 1;

		BinaryReader bin = new BinaryReader(stream);
		int version = bin.ReadInt32();

		int countX = bin.ReadInt32();
		int countY = bin.ReadInt32();
		byte[,] cells = new byte[countX, countY];
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < (x % 2 == 0 ? countY : countY - 1); y++)
			{
				cells[x, y] = bin.ReadByte();
			}
		}
		grid = new CHexes(countX, countY, cells);
		cupHex = new SHex(bin.ReadInt32(), bin.ReadInt32());

		CLevelData levelData = new CLevelData();
		levelData.startGold = bin.ReadInt32();
		levelData.startLifes = bin.ReadInt32();
		levelData.waves = new CWaveData[bin.ReadInt32()];
		for (int i = 0; i < levelData.waves.Length; i++)
		{
			CWaveData wave = new CWaveData();
			wave.waveTime = bin.ReadSingle();
			wave.subWaves = new CWaveData.CSubWaveData[bin.ReadInt32()];
			for (int j = 0; j < wave.subWaves.Length; j++)
			{
				CWaveData.CSubWaveData sub = new CWaveData.CSubWaveData();
				sub.startHex = new SHex(bin.ReadInt32(), bin.ReadInt32());
				sub.pauseTime = bin.ReadSingle();
				sub.creepTime = bin.ReadSingle();
				sub.count = bin.ReadInt32();
				sub.creepType = Type.GetType(bin.ReadString());
				sub.creepData = bin.ReadString();
				wave.subWaves[j] = sub;
			}
			levelData.waves[i] = wave;
		}
		auditoryName = bin.ReadString();
		lastId = bin.ReadInt32();
		setData(levelData);

		// Parties get their saved ids back in loadFromStream; links by id are resolved in postLoad
		// once all exist.
		IParty[] loaded = new IParty[bin.ReadInt32()];
		for (int i = 0; i < loaded.Length; i++)
		{
			Type type = Type.GetType(bin.ReadString());
			loaded[i] = (IParty)Activator.CreateInstance(type, new object[] { this, bin.ReadString() });
			loaded[i].loadFromStream(bin, version);
			loaded[i].activate();
		}

		CCup cup = new CCup(this, CUP_DATA);
		cup.setPosite2(grid.fromHex(cupHex));
		cup.activate();
		if (auditoryName.Length > 0)
		{
			new CAuditory(this, auditoryName).activate();
		}

		flush();
		for (int i = 0; i < loaded.Length; i++)
		{
			loaded[i].postLoad();
		}
		restartMoves();
	}

	public void saveToStream(Stream stream, bool editorSave)
	{
		BinaryWriter bin = new BinaryWriter(stream);
		bin.Write(VERSION);

		bin.Write(grid.getCountX());
		bin.Write(grid.getCountY(0));
		for (int x = 0; x < grid.getCountX(); x++)
		{
			for (int y = 0; y < grid.getCountY(x); y++)
			{
				bin.Write(grid.getCell(new SHex(x, y)));
			}
		}
		bin.Write(cupHex.x);
		bin.Write(cupHex.y);

		bin.Write(data.startGold);
		bin.Write(data.startLifes);
		bin.Write(data.waves.Length);
		foreach (CWaveData wave in data.waves)
		{
			bin.Write(wave.waveTime);
			bin.Write(wave.subWaves.Length);
			foreach (CWaveData.CSubWaveData sub in wave.subWaves)
			{
				bin.Write(sub.startHex.x);
				bin.Write(sub.startHex.y);
				bin.Write(sub.pauseTime);
				bin.Write(sub.creepTime);
				bin.Write(sub.count);
				bin.Write(sub.creepType.Name);
				bin.Write(sub.creepData);
			}
		}
		bin.Write(auditoryName);
		bin.Write(lastId);

		// An editor save keeps the towers only; cups and the crowd are never saved.
		LinkedList<IParty> saved = new LinkedList<IParty>();
		foreach (IParty party in getAllPartys())
		{
			if (!party.isReleased() && party.getType() != E_PARTY.SINGLETON && (!editorSave || party.getType() == E_PARTY.TOWER))
			{
				saved.AddLast(party);
			}
		}
		bin.Write(saved.Count);
		foreach (IParty party in saved)
		{
			bin.Write(party.GetType().Name);
			bin.Write(party.getDataName());
			party.saveToStream(bin, editorSave);
		}
		bin.Flush();
	}

	public override void release()
	{
		if (!isReleased())
		{
			base.release();

			foreach (IParty party in new List<IParty>(getAllPartys()))
			{
				if (!party.isReleased())
				{
					party.release();
				}
			}
			wavesMgr.release();
			foreach (CTrajectory trajectory in trajectories)
			{
				trajectory.release();
			}
			foreach (CTutorial tutorial in tutorials)
			{
				tutorial.release();
			}

			if (begun)
			{
				getGame().getStore().stopLevel();
				getGame().getCollector().onLevelEnd();
			}
		}
	}

	public CLevelScene getScene()
	{
		return scene;
	}

	public CGame getGame()
	{
		return scene.getMgr().getGame();
	}

	public CLevelGui getGui()
	{
		return scene.getGui();
	}

	public string getName()
	{
		return name;
	}

	public CLevelData getData()
	{
		return data;
	}

	/// <summary>
	/// Gold and lifes go back to the start values and the waves start over.
	/// </summary>
	public void setData(CLevelData _data)
	{
		data = _data;
		gold = data.startGold;
		lifes = data.startLifes;
		state = E_STATE.PLAY;
		if (wavesMgr != null)
		{
			wavesMgr.release();
		}
		wavesMgr = new CWavesMgr(this, data);
	}

	public CHexes getGrid()
	{
		return grid;
	}

	public CHexes getGraph()
	{
		return grid;
	}

	public CQueueGraph getQueueGraph()
	{
		return queueGraph;
	}

	public CWavesMgr getWavesMgr()
	{
		return wavesMgr;
	}

	public CModesMgr getModesMgr()
	{
		return modesMgr;
	}

	public IGraphics getFrontGraphics()
	{
		return frontGraphics;
	}

	public IGraphics getPlainGraphics()
	{
		return Fwk.getGraphics();
	}

	public LinkedList<IParty> getPartys(E_PARTY type)
	{
		return partys[(int)type];
	}

	public IParty findParty(E_PARTY type, int id)
	{
		foreach (IParty party in getAllPartys())
		{
			if (party.getType() == type && party.getId() == id && !party.isReleased())
			{
				return party;
			}
		}
		return null;
	}

	public IParty findParty(int id)
	{
		foreach (IParty party in getAllPartys())
		{
			if (party.getId() == id && !party.isReleased())
			{
				return party;
			}
		}
		return null;
	}

	public int generateId()
	{
		return ++lastId;
	}

	public void add(IParty party)
	{
		added.AddLast(party);
	}

	public SHex getCupHex()
	{
		return cupHex;
	}

	/// <summary>
	/// Where creeps walk: a standing fake cup, else the cup.
	/// </summary>
	public SHex getTargetCupHex()
	{
		foreach (IParty party in getAllPartys())
		{
			if (party is CFakeCup && !party.isReleased())
			{
				return ((CFakeCup)party).getHex();
			}
		}
		return cupHex;
	}

	public int getGold()
	{
		return gold;
	}

	public bool isHaveGold(int _gold)
	{
		return gold >= _gold;
	}

	public void changeGold(int delta)
	{
		gold += delta;
	}

	public int getLifes()
	{
		return lifes;
	}

	public void loseLife()
	{
		if (lifes > 0)
		{
			lifes--;
			getGame().getCollector().onLifeLose();
			if (lifes == 0)
			{
				getGame().getCollector().onLifeLoseAll();
				waitLose();
			}
		}
	}

	public void loseAllLifes()
	{
		if (lifes > 0)
		{
			lifes = 0;
			getGame().getCollector().onLifeLoseAll();
			waitLose();
		}
	}

	public void onCreepKill()
	{
		kills++;
	}

	/// <summary>
	/// Spectacles go to the store at once; the level counts its own.
	/// </summary>
	public void changeSpecs(int specs)
	{
		localSpecs += specs;
		getGame().getStore().spectacles += specs;
	}

	public int getLocalSpecs()
	{
		return localSpecs;
	}

	public float getScale()
	{
		return scale;
	}

	/// <summary>
	/// The model runs scale steps a frame.
	/// </summary>
	public void setScale(float _scale)
	{
		scale = _scale;
		getGame().getCollector().onLevelScale((int)scale);
	}

	public bool isPaused()
	{
		return paused;
	}

	public void setPause(bool pause)
	{
		if (paused != pause)
		{
			paused = pause;
			foreach (IParty party in getAllPartys())
			{
				if (party.isPausable())
				{
					if (paused)
					{
						party.pauseOn();
					}
					else
					{
						party.pauseOff();
					}
				}
			}

			if (paused)
			{
				getGame().getCollector().onLevelPauseOn();
			}
			else
			{
				getGame().getCollector().onLevelPauseOff();
			}
		}
	}

	public float getTime()
	{
		return time;
	}

	/// <summary>
	/// An early wave call moves the level clock with the wave schedule.
	/// </summary>
	public void addShiftTime(float shift)
	{
		time += shift;
	}

	public bool isPlaying()
	{
		return state != E_STATE.WIN && state != E_STATE.LOSE;
	}

	public bool isWin()
	{
		return state == E_STATE.WIN;
	}

	public int getStars()
	{
		return stars;
	}

	public float getGravitation()
	{
		return GRAVITATION_960 * DB.getKoef();
	}

	/// <summary>
	/// One frame. A real frame also begins the match the first time, runs the tutorials and the
	/// trajectories; the CMrBot sandbox passes false.
	/// </summary>
	public void process(bool _real)
	{
		real = _real;
		if (real && !begun)
		{
			begun = true;
			getGame().getStore().startLevel();
			getGame().getCollector().onLevelBegin(this);
		}

		if (!paused)
		{
			for (int i = 0; i < (int)scale; i++)
			{
				step();
			}
		}

		if (real)
		{
			LinkedListNode<CTutorial> node = tutorials.First;
			while (node != null)
			{
				LinkedListNode<CTutorial> next = node.Next;
				node.Value.process();
				if (node.Value.isEnded())
				{
					node.Value.release();
					tutorials.Remove(node);
				}
				node = next;
			}
		}
	}

	public void draw()
	{
		wavesMgr.draw();
		foreach (LinkedList<IParty> list in partys)
		{
			foreach (IParty party in list)
			{
				if (!party.isReleased())
				{
					party.draw();
				}
			}
		}
		foreach (CTrajectory trajectory in trajectories)
		{
			trajectory.draw();
		}
		foreach (CTutorial tutorial in tutorials)
		{
			tutorial.draw();
		}
	}

	/// <summary>
	/// Called by the scene before it restarts the level; a restart during play counts as a replay.
	/// </summary>
	public void refresh()
	{
		if (begun)
		{
			if (isPlaying())
			{
				getGame().getStore().loseLevel();
			}
			getGame().getCollector().onLevelRefresh();
		}
	}

	/// <summary>
	/// A free hex without parties, not a start or a cup, whose blocking leaves a path to the cup
	/// from every start and every live creep.
	/// </summary>
	public bool isCanBuild(SHex hex, CTower tower)
	{
		if (!grid.isHexExists(hex) || grid.getCell(hex) != CHexes.FREE || grid.isBlocked(hex) ||
			hex == cupHex || hex == getTargetCupHex() || grid.getPartys(hex).Count > 0)
		{
			return false;
		}

		LinkedList<SHex> starts = wavesMgr.getStarts();
		if (starts.Contains(hex))
		{
			return false;
		}

		grid.setBlocked(hex, true);
		bool result = true;
		LinkedList<SHex> path = new LinkedList<SHex>();
		foreach (SHex start in starts)
		{
			result = result && grid.calcPath(start, cupHex, path, E_SEARCH.SIMPLE);
		}
		foreach (IParty party in getAllPartys())
		{
			if (party.getType() == E_PARTY.CREEP && !party.isReleased() && !((CCreep)party).isDied())
			{
				result = result && grid.calcPath(((CCreep)party).getHex(), cupHex, path, E_SEARCH.SIMPLE);
			}
		}
		grid.setBlocked(hex, false);

		return result;
	}

	/// <summary>
	/// Builds the tower on the hex if the gold and the hex allow; the tower's activation blocks its
	/// hex and re-paths the creeps.
	/// </summary>
	public bool buyTower(CTower tower, SHex hex)
	{
		if (!isHaveGold(tower.getGold()) || !isCanBuild(hex, tower))
		{
			return false;
		}

		changeGold(-tower.getGold());
		tower.setPosite2(grid.fromHex(hex));
		tower.activate();
		getGame().getCollector().onTowerBuy(tower);
		return true;
	}

	/// <summary>
	/// Every live creep looks for its path again, and trajectories whose path changed are redone.
	/// </summary>
	public void restartMoves()
	{
		foreach (IParty party in new List<IParty>(getAllPartys()))
		{
			if (party.getType() == E_PARTY.CREEP && !party.isReleased())
			{
				((CCreep)party).restartMove();
			}
		}

		for (LinkedListNode<CTrajectory> node = trajectories.First; node != null; node = node.Next)
		{
			if (node.Value.isMove() && node.Value.isPathChanged())
			{
				CTrajectory old = node.Value;
				node.Value = old.cloneTrajectory();
				old.release();
			}
		}
	}

	/// <summary>
	/// One tutorial of a type at a time, and none in a sandbox run.
	/// </summary>
	public void addTutorial(Type tutorialType)
	{
		if (!real)
		{
			return;
		}
		foreach (CTutorial tutorial in tutorials)
		{
			if (tutorial.GetType() == tutorialType)
			{
				return;
			}
		}
		tutorials.AddLast((CTutorial)Activator.CreateInstance(tutorialType, new object[] { this }));
	}

	/// <summary>
	/// Offers the full version while it is locked.
	/// </summary>
	public void showBuyPanel()
	{
		if (!getGame().getStore().unlockFullVersion)
		{
			CUnlockPanel panel = (CUnlockPanel)scene.addPanel(typeof(CUnlockPanel));
			panel.setReceiver(this, 0, 0);
		}
	}

	/// <summary>
	/// The unlock panel's answer; the level goes on either way.
	/// </summary>
	public void onAction(int actId)
	{
	}

	public bool isTouchEnabled()
	{
		return scene.isTouchEnabled();
	}

	/// <summary>
	/// A sub-wave starts: a trajectory already showing that start and creep kind follows the new
	/// wave, else a new one shows the path.
	/// </summary>
	public void onChangeSubwave(int subWave, SHex startHex, float pauseTime, Type creepType)
	{
		if (!real)
		{
			return;
		}
		foreach (CTrajectory trajectory in trajectories)
		{
			if (trajectory.isMove() && trajectory.getHex() == startHex && trajectory.getCreepType() == creepType)
			{
				trajectory.changeWave(wavesMgr.getCurWave(), subWave);
				return;
			}
		}
		trajectories.AddLast(new CTrajectory(this, startHex, wavesMgr.getCurWave(), subWave, creepType));
	}

	/// <summary>
	/// Screen pixels to a grid hex; false off the grid.
	/// </summary>
	public bool screenToHex(Vector2 screen, out SHex hex)
	{
		hex = grid.toHex(screen);
		return grid.isHexExists(hex);
	}

	public Vector2 hexToScreen(SHex hex)
	{
		return MainCamera.toScreenCoords(getPlainGraphics(), grid.fromHex(hex));
	}

	private void step()
	{
		time += Timer.delta;
		modesMgr.process();
		wavesMgr.process();

		foreach (LinkedList<IParty> list in partys)
		{
			for (LinkedListNode<IParty> node = list.First; node != null; node = node.Next)
			{
				if (!node.Value.isReleased())
				{
					node.Value.process();
				}
			}
		}
		flush();

		if (real)
		{
			LinkedListNode<CTrajectory> node = trajectories.First;
			while (node != null)
			{
				LinkedListNode<CTrajectory> next = node.Next;
				node.Value.process();
				if (node.Value.isHided())
				{
					node.Value.release();
					trajectories.Remove(node);
				}
				node = next;
			}
		}

		if (state == E_STATE.PLAY)
		{
			if (wavesMgr.isEnded() && !isCreepsAlive())
			{
				state = E_STATE.WAIT_WIN;
				endTime = END_TIME;
				getGame().getCollector().onLevelWaitWin();
			}
		}
		else if (state == E_STATE.WAIT_WIN || state == E_STATE.WAIT_LOSE)
		{
			endTime -= Timer.delta;
			if (endTime <= 0)
			{
				finish();
			}
		}
	}

	/// <summary>
	/// Added parties join their lists and released ones are dropped.
	/// </summary>
	private void flush()
	{
		while (added.Count > 0)
		{
			IParty party = added.First.Value;
			added.RemoveFirst();
			partys[(int)party.getType()].AddLast(party);
		}

		foreach (LinkedList<IParty> list in partys)
		{
			LinkedListNode<IParty> node = list.First;
			while (node != null)
			{
				LinkedListNode<IParty> next = node.Next;
				if (node.Value.isReleased())
				{
					list.Remove(node);
				}
				node = next;
			}
		}
	}

	private IEnumerable<IParty> getAllPartys()
	{
		foreach (LinkedList<IParty> list in partys)
		{
			foreach (IParty party in list)
			{
				yield return party;
			}
		}
		foreach (IParty party in added)
		{
			yield return party;
		}
	}

	// A dying creep counts until its death has ended: a boss pays its kill only then.
	private bool isCreepsAlive()
	{
		foreach (IParty party in getAllPartys())
		{
			if (party.getType() == E_PARTY.CREEP && !party.isReleased())
			{
				return true;
			}
		}
		return false;
	}

	private void waitLose()
	{
		if (state == E_STATE.PLAY || state == E_STATE.WAIT_WIN)
		{
			state = E_STATE.WAIT_LOSE;
			endTime = END_TIME;
			getGame().getCollector().onLevelWaitLose();
		}
	}

	/// <summary>
	/// The result. A real win keeps the best stars and score in the store's record, opens the next
	/// level and pays spectacles for new stars; a real loss counts a replay.
	/// </summary>
	private void finish()
	{
		CStore store = getGame().getStore();
		if (state == E_STATE.WAIT_WIN)
		{
			state = E_STATE.WIN;
			if (lifes == data.startLifes)
			{
				stars = 3;
			}
			else if (lifes * 2 >= data.startLifes)
			{
				stars = 2;
			}
			else
			{
				stars = 1;
			}

			if (begun)
			{
				int newStars = stars - store.getCurLevelData().stars;
				store.winLevel(stars, kills * SCORE_KILL + lifes * SCORE_LIFE);
				if (newStars > 0)
				{
					CSpectacleEffect effect = new CSpectacleEffect(this, string.Empty);
					effect.setSpecs(newStars * SPECS_STAR);
					effect.activate();
				}
				getGame().save(true);
			}
			getGame().getCollector().onLevelWin();
		}
		else
		{
			state = E_STATE.LOSE;
			if (begun)
			{
				store.loseLevel();
				getGame().save(true);
			}
			getGame().getCollector().onLevelLose();
		}
	}
}
