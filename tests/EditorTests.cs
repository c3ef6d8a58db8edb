using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The editor (config `editor_enabled = 1`): the level list in the file picker, a level opened with
/// CMrBot's tools (AI, Refresh, Log load on a log.txt, Calc Wave, Return).
/// </summary>
public class EditorTests
{
	[Fact]
	public void levelListOpensLevelWithBotTools()
	{
		HostRun run = new HostRun();
		run.config("editor_enabled", "1");

		// The picker lists every level file (in the file system's order, so level1.lvl is looked up);
		// a double touch on "../" lists the parent folder.
		string output = run.play("wait 1\nscreen\nclick 95 470\nclick 95 470\nwait 0.2\nscreen\nquit\n");
		Assert.Contains("window (35,65 890x510) Select file", output);
		Assert.Equal(40, Regex.Matches(output, @"^label .* level\d+\.lvl$", RegexOptions.Multiline).Count);
		Assert.Matches(@"label \(\d+,\d+ 320x50\) .*StreamingAssets\n(.*\n)*label .* levels\n", output);
		Match file = Regex.Match(output, @"^label \((\d+),(\d+) 100x30\) level1\.lvl$", RegexOptions.Multiline);
		string clickFile = "click " + (int.Parse(file.Groups[1].Value) + 50) + " " + (640 - int.Parse(file.Groups[2].Value) - 15) + "\n";

		File.WriteAllText(Path.Combine(run.root, "log.txt"),
			"level1;7; build; active_tower; 3,2\nlevel1;8; build; passive_tower; 7,2\nlevel1;9; upgrade; 3,2\n" +
			"level1;10; beginwave\nlevel1;11; sell; 3,2\nlevel2;8; build; kick_tower; 9,4\n");
		// The dialogs of the test plugins; a touch outside the picker (it opens again); level1.lvl, Open.
		output = run.play("wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\nclick 10 320\nwait 0.2\n" + clickFile +
			"wait 0.2\nclick 865 100\nwait 12\nclick 768 508\nwait 1\n" +
			// AI on for 3 s, off; Refresh; Log load, AI on (the replay); Calc Wave; Return; the console's
			// object count.
			"click 890 155\nwait 3\nclick 890 155\nscreen\nclick 890 95\nwait 3\nscreen\n" +
			"click 890 198\nclick 890 155\nwait 8\nscreen\nclick 890 233\nwait 0.5\nclick 890 35\nwait 12\nscreen\n" +
			"click 20 20\nwait 0.2\nclick 465 25\ntype objects\nclick 895 25\nwait 0.2\nscreen\nquit\n");

		// Each level screen ends with the bot's last button.
		string[] screens = output.Split("button (840,395 100x25) Calc Wave");
		Assert.Equal(4, screens.Length);
		Assert.Contains("Creeps move", screens[0]);
		Assert.Contains("mesh active_tower ", screens[0]);
		Assert.True(File.Exists(Path.Combine(run.root, "way.txt")));
		Assert.DoesNotContain("_tower ", screens[1]);
		Assert.Contains("T=7 3 2- active_tower", screens[2]);
		Assert.Contains("mesh passive_tower ", screens[2]);
		// The log goes on past the begin-wave record (three fields); the replay sells the upgraded tower.
		Assert.DoesNotContain("mesh active_tower ", screens[2]);
		Assert.DoesNotContain("kick_tower", screens[2]);
		Assert.Matches(@"hp=\d+", screens[3]);
		Assert.Contains("window (35,65 890x510) Select file", screens[3]);
		// The bot's probe towers were released with the level.
		Assert.InRange(int.Parse(Regex.Match(screens[3], @"All objects count (\d+)").Groups[1].Value), 1, 1000);
	}

	[Fact]
	public void replayShiftsWavesOncePerBeginWaveRecord()
	{
		HostRun run = new HostRun();
		run.config("editor_enabled", "1");
		string output = run.play("wait 1\nscreen\nquit\n");
		Match file = Regex.Match(output, @"^label \((\d+),(\d+) 100x30\) level1\.lvl$", RegexOptions.Multiline);
		string clickFile = "click " + (int.Parse(file.Groups[1].Value) + 50) + " " + (640 - int.Parse(file.Groups[2].Value) - 15) + "\n";

		File.WriteAllText(Path.Combine(run.root, "log.txt"), "level1;2; beginwave\n");
		// Level1 opened; Calc Wave with the first subwave's pause typed as 2.5 (the field holds 0) and
		// the second's left at 10; Log load, AI on. The record at second 2 shifts once, ending the
		// first pause only, so the second subwave (heavy) is still held back three seconds on.
		output = run.play("wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\nclick 10 320\nwait 0.2\n" + clickFile +
			"wait 0.2\nclick 865 100\nwait 12\nclick 768 508\nwait 1\nclick 890 320\ntype 2.5\n" +
			"click 890 233\nclick 890 198\nclick 890 155\nwait 3\nscreen\nquit\n");
		Assert.Contains("mesh direct_accel_creep ", output);
		Assert.DoesNotContain("heavy_creep", output);
	}

	[Fact]
	public void botScoresEachNeighbourOfAnEvenColumnOnce()
	{
		// Odd columns sit half a row up, so (2,2)'s side neighbours are (1,1), (1,2), (3,1) and (3,2).
		CMrBot bot = new CMrBot(null);
		bot.addPoint(1, 1, 1);
		bot.addPoint(3, 2, 10);
		Assert.Equal(11, bot.getPoint(2, 2));
		bot.release();
	}
}
