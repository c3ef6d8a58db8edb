using System;

/// <summary>
/// One wave: the time until the next wave starts and its sub-waves, which spawn in parallel.
/// </summary>
public class CWaveData
{
	/// <summary>
	/// count creeps of creepType with data creepData spawn at startHex, the first after pauseTime,
	/// then one every creepTime.
	/// </summary>
	public class CSubWaveData
	{
		public SHex startHex;
		public float pauseTime;
		public float creepTime;
		public int count;
		public Type creepType;
		public string creepData;
	}

	public float waveTime;
	public CSubWaveData[] subWaves;
}
