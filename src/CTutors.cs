using System.Collections.Generic;
using System.IO;

/// <summary>
/// Which tutorials the player has done; kept in settings.dat.
/// </summary>
public class CTutors
{
	/// <summary>
	/// The tower slots tutorial (CTowerSlotTutorial) is done.
	/// </summary>
	public bool towerSlot;
	/// <summary>
	/// The freeze auto-fire tutorial (CAutoFreezeTutorial) is done.
	/// </summary>
	public bool autoFire;

	// Towers whose introduction panel was shown.
	private LinkedList<string> learnedTowers = new LinkedList<string>();

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CTutors()
	{
		reset();
	}

	public void reset()
	{
		towerSlot = false;
		autoFire = false;
		learnedTowers.Clear();
	}

	public bool isTowerLearned(string towerDataName)
	{
		return learnedTowers.Contains(towerDataName);
	}

	public void learnTower(string towerDataName)
	{
		if (learnedTowers.Contains(towerDataName) == false)
			learnedTowers.AddLast(towerDataName);
	}

	public void save(BinaryWriter writer)
	{
		writer.Write(towerSlot);
		writer.Write(autoFire);
		writer.Write(learnedTowers.Count);
		foreach (string name in learnedTowers)
			writer.Write(name);
	}

	/// <summary>
	/// Reads the block written by save(); the settings version is the same for every layout so far.
	/// </summary>
	public void load(BinaryReader reader, int version)
	{
		towerSlot = reader.ReadBoolean();
		autoFire = reader.ReadBoolean();
		learnedTowers.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
			learnedTowers.AddLast(reader.ReadString());
	}
} // CTutors
