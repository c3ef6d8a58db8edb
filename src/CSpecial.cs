using System.IO;

/// <summary>
/// Special state kept in settings.dat: whether the player has reset the progress.
/// </summary>
public class CSpecial
{
	/// <summary>
	/// Set by CGame.resetProgress.
	/// </summary>
	public bool progressReseted;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CSpecial()
	{
		progressReseted = false;
	}

	/// <summary>
	/// Called every second frame; this version runs nothing timed.
	/// </summary>
	public void process()
	{
	}

	/// <summary>
	/// Called when the application comes back; nothing timed to restart in this version.
	/// </summary>
	public void restart()
	{
	}

	public void save(BinaryWriter writer)
	{
		writer.Write(progressReseted);
	}

	public void load(BinaryReader reader, int version)
	{
		progressReseted = reader.ReadBoolean();
	}
} // CSpecial
