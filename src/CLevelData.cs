/// <summary>
/// Start values and waves of a level, read from the level stream.
/// </summary>
public class CLevelData
{
	public int startGold;
	public int startLifes;
	public CWaveData[] waves;

	public CLevelData()
	{
	}
}
