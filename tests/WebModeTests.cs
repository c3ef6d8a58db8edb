using System.IO;
using Xunit;

/// <summary>
/// The WEB plugin mode (config `plugins = WEB`): the game starts without the test plugins' dialogs
/// and a match plays from the menu's Play.
/// </summary>
public class WebModeTests
{
	[Fact]
	public void gameStartsAndMatchPlays()
	{
		HostRun run = new HostRun();
		run.config("plugins", "WEB");
		string script = "wait 2\nscreen\n";
		// The comic, Play (the episode's comic), the level; the tower's intro closed, two towers.
		for (int i = 0; i < 20; i++)
			script += "click 100 100\nwait 0.2\n";
		script += "wait 2\nclick 490 392\nwait 2\n";
		for (int i = 0; i < 10; i++)
			script += "click 100 100\nwait 0.3\n";
		script += "wait 12\nclick 768 508\nwait 1\nclick 480 60\nclick 341 384\nclick 480 60\nclick 341 256\nwait 10\nscreen\nwait 35\nquit\n";
		string output = run.play(script);

		Assert.Contains("mesh comics1 ", output);
		Assert.DoesNotContain("GameCenter authenticate", output);
		Assert.Contains("mesh active_tower ", output);
		Assert.Contains("mesh simple_creep ", output);
		// Level 1's record: played once and won, level 2 open.
		using (BinaryReader reader = new BinaryReader(File.OpenRead(run.savePath("store.dat")))) {
			reader.ReadBytes(4 + 4 + 2 + 4 + 2 + 4 + 4);
			for (int list = 0; list < 3; list++)
				for (int i = reader.ReadInt32(); i > 0; i--)
					reader.ReadString();
			reader.ReadInt32();
			Assert.False(reader.ReadBoolean());
			Assert.True(reader.ReadInt32() > 0);
			reader.ReadBytes(8);
			Assert.Equal(1, reader.ReadInt32());
			reader.ReadInt32();
			Assert.False(reader.ReadBoolean());
		}
	}
}
