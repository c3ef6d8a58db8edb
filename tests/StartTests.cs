using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The start (jobs 1-3) through the host: splash, config, resource caching, the comic for a new
/// player, the config's init_time; and every file the menu and the 40 levels cache. The returning
/// player's menu is in SceneFlowTests.
/// </summary>
public class StartTests
{
	[Fact]
	public void newPlayerSeesSplashThenComicAndInitTime()
	{
		HostRun run = new HostRun();
		string output = run.play("wait 0.1\nscreen\nwait 1.9\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\nscreen\n" +
			ConsoleTests.CORNER + "screen\n");

		// 960x640 loads the portrait logo, turned to fill the screen.
		int splash = output.IndexOf("mesh logo640x960 (0,0 960x640)");
		int comic = output.IndexOf("mesh comics1 ");
		Assert.True(splash >= 0 && splash < comic, output);
		Assert.Contains("> Framework init time - ", output);
		Assert.Contains("> Build date : 31.01.2014", output);
		Assert.DoesNotContain("Error load config file", output);
	}

	[Fact]
	public void brokenConfigIsReportedAndItsCommandsSkipped()
	{
		HostRun run = new HostRun();
		run.config("plugins", "NOPE");
		string output = run.play("wait 1\nscreen\n");

		// The debug console stands in for a bad config, and the error opens it.
		Assert.Matches(@"label \(20,\d+ 890x20\) Error load config file\.", output);
		Assert.DoesNotContain("Framework init time", output);
	}

	[Fact]
	public void missingFileIsLoggedAndTheQueueGoesOn()
	{
		// select.wav is queued before click_fail.wav and item_buy.wav among the menu's files.
		HostRun run = new HostRun(assets => File.Delete(Path.Combine(assets, "sounds", "select.wav")));
		// The error opens the console: no corner tap before typing.
		string output = run.play(ConsoleTests.TO_MENU + ConsoleTests.typed("resources"));

		Assert.Contains("www error 'sounds/select.wav'", output);
		Assert.Contains(">    sounds/click_fail.wav", output);
		Assert.Contains(">    sounds/item_buy.wav", output);
		Assert.DoesNotContain(">    sounds/select.wav", output);
		Assert.Contains("mesh menu ", output);
	}

	[Fact]
	public void menuAndEveryLevelFindAndParseTheirFiles()
	{
		HostRun run = new HostRun();
		// Every level opened in turn from the level select, with all levels open and the full
		// version on; each one is left through its pause panel's menu button.
		StringBuilder s = new StringBuilder(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("unblock", "full") + ConsoleTests.CORNER);
		for (int level = 0; level < 40; level++) {
			// The select opens on the chosen level's episode; a drag turns to the next one.
			s.Append("click 360 257\nwait 1\n");
			if (level % 10 == 0 && level > 0)
				s.Append("drag 800 320 200 320\nwait 1\n");
			int i = level % 10;
			// The cross closes a new tower's intro panel; Back opens the pause panel.
			s.AppendFormat("click {0} {1}\nwait 12\nclick 768 508\nwait 0.5\nkey Escape\nwait 0.5\nclick 480 122\nwait 8\n",
				154 + 163 * (i % 5), i < 5 ? 371 : 179);
		}
		string output = run.play(s + ConsoleTests.CORNER + ConsoleTests.typed("levels"));

		// Each level began once.
		Assert.Equal(40, Regex.Matches(output, @"> {4}sessions: 1\b").Count);
		Assert.DoesNotContain("www error", output);
		Assert.DoesNotContain("not found", output);
		Assert.DoesNotContain("Exception", output);
	}
}
