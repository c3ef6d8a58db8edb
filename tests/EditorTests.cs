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
			"level2;8; build; kick_tower; 9,4\n");
		// The dialogs of the test plugins; a touch outside the picker (it opens again); level1.lvl, Open.
		output = run.play("wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\nclick 10 320\nwait 0.2\n" + clickFile +
			"wait 0.2\nclick 865 100\nwait 12\nclick 768 508\nwait 1\n" +
			// AI on for 3 s, off; Refresh; Log load, AI on (the replay); Calc Wave; Return.
			"click 890 155\nwait 3\nclick 890 155\nscreen\nclick 890 95\nwait 3\nscreen\n" +
			"click 890 198\nclick 890 155\nwait 8\nscreen\nclick 890 233\nwait 0.5\nclick 890 35\nwait 12\nscreen\nquit\n");

		// Each level screen ends with the bot's last button.
		string[] screens = output.Split("button (840,395 100x25) Calc Wave");
		Assert.Equal(4, screens.Length);
		Assert.Contains("Creeps move", screens[0]);
		Assert.Contains("mesh active_tower ", screens[0]);
		Assert.True(File.Exists(Path.Combine(run.root, "way.txt")));
		Assert.DoesNotContain("_tower ", screens[1]);
		Assert.Contains("T=7 3 2- active_tower", screens[2]);
		Assert.Contains("mesh passive_tower ", screens[2]);
		Assert.DoesNotContain("kick_tower", screens[2]);
		Assert.Matches(@"hp=\d+", screens[3]);
		Assert.Contains("window (35,65 890x510) Select file", screens[3]);
	}
}
