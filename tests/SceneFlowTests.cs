using System.IO;
using Xunit;

/// <summary>
/// The scene path from boot, through the host: a new player's comic, the menu, the level select, a
/// won level's record in store.dat, and the next start of that player.
/// </summary>
public class SceneFlowTests
{
	// The test plugins' dialogs at start (GameCenter authenticate, Check connection): SUCCESS.
	private const string BOOT = "wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\n";

	[Fact]
	public void newPlayerWinsLevelOneAndKeepsItAfterRestart()
	{
		HostRun run = new HostRun();
		// The comic's three pages, a tap each: the dialogs' taps turn none.
		string script = BOOT + "screen\nclick 100 100\nwait 0.2\nclick 100 100\nwait 0.2\nscreen\nclick 100 100\n";
		// The menu, Episodes, level 1; the tower's intro closed, two towers beside the path.
		script += "wait 2\nscreen\nclick 360 257\nwait 1\nscreen\nclick 154 371\nwait 12\nscreen\nclick 768 508\nwait 1\n" +
			"click 480 60\nclick 341 384\nclick 480 60\nclick 341 256\nwait 45\nquit\n";
		string output = run.play(script);

		int comic = output.IndexOf("mesh comics1 ");
		int menu = output.IndexOf("mesh menu ");
		int episodes = output.IndexOf("mesh country_back ");
		int level = output.IndexOf("mesh cup ");
		Assert.True(comic >= 0 && comic < menu && menu < episodes && episodes < level, output);
		// Shown before the taps and after two of them; the menu only after the third.
		Assert.Equal(2, output.Split("mesh comics1 ").Length - 1);
		Assert.True(output.LastIndexOf("mesh comics1 ") < menu);
		StoreRecord store = new StoreRecord(run.savePath("store.dat"));
		Assert.True(store.stars[0] > 0 && !store.locked[1] && store.locked[2]);

		// The player with progress: the menu at once; locked level 3 stays shut, level 2 opens.
		output = run.play(BOOT + "screen\nclick 360 257\nwait 1\nclick 480 371\nwait 2\nclick 317 371\nwait 12\nscreen\nquit\n");
		Assert.DoesNotContain("mesh comics1 ", output);
		Assert.Contains("mesh menu ", output);
		Assert.Contains("mesh cup ", output);
		StoreRecord after = new StoreRecord(run.savePath("store.dat"));
		Assert.Equal(store.stars[0], after.stars[0]);
		Assert.Equal(store.score[0], after.score[0]);
		Assert.False(after.locked[1]);
		Assert.Equal(1, after.curLevel);
	}

	/// <summary>
	/// The per-level part of store.dat, read in CStore.save's order.
	/// </summary>
	private class StoreRecord
	{
		public int curLevel;
		public bool[] locked;
		public int[] stars;
		public int[] score;

		public StoreRecord(string path)
		{
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
				reader.ReadInt32();
				reader.ReadInt32();
				reader.ReadBytes(2);
				reader.ReadInt32();
				reader.ReadBytes(2);
				curLevel = reader.ReadInt32();
				reader.ReadInt32();
				// Unlocked towers, bonuses, tower slots.
				for (int list = 0; list < 3; list++)
					for (int i = reader.ReadInt32(); i > 0; i--)
						reader.ReadString();
				int count = reader.ReadInt32();
				locked = new bool[count];
				stars = new int[count];
				score = new int[count];
				for (int i = 0; i < count; i++) {
					locked[i] = reader.ReadBoolean();
					stars[i] = reader.ReadInt32();
					score[i] = reader.ReadInt32();
					reader.ReadBytes(12);
				}
			}
		}
	}
}
