using System.IO;
using Xunit;

/// <summary>
/// The saves (jobs 5-7) through the host: settings.dat, store.dat, achivs.dat and statistics.dat
/// written on pause and on quit and read at the next start; the console's clean; reset progress
/// from the options.
/// </summary>
public class SaveTests
{
	private static readonly string[] SAVES = { "settings.dat", "store.dat", "achivs.dat", "statistics.dat" };

	[Fact]
	public void quitSavesAndTheNextStartReads()
	{
		HostRun run = new HostRun();
		run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("specs 5") + "quit\n");
		foreach (string name in SAVES)
			Assert.True(File.Exists(run.savePath(name)), name);

		string output = run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + "screen\n" + ConsoleTests.typed("specs 1"));
		// store.dat kept the spectacles; statistics.dat knows the install.
		Assert.Contains("> current specs is 6", output);
		Assert.Contains("label 'run'", output);
		Assert.DoesNotContain("label 'install'", output);
	}

	[Fact]
	public void pauseSaves()
	{
		HostRun run = new HostRun();
		// The console's quit releases the game before the quit hook, so only the pause saved.
		run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("specs 5") + "pause\nresume\n" + ConsoleTests.typed("quit"));
		foreach (string name in SAVES)
			Assert.True(File.Exists(run.savePath(name)), name);
		Assert.Contains("> current specs is 6", run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("specs 1")));
	}

	[Fact]
	public void cleanWipesTheSavesAtTheNextStart()
	{
		HostRun run = new HostRun();
		run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("specs 5", "clean"));
		Assert.True(File.Exists(run.savePath("debug.dat")));

		string output = run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + "screen\n" + ConsoleTests.typed("specs 1"));
		Assert.Contains("> all saves deleted", output);
		Assert.Contains("> current specs is 1", output);
		Assert.Contains("label 'install'", output);
		Assert.False(File.Exists(run.savePath("debug.dat")));
	}

	[Fact]
	public void resetFromTheOptionsLocksTheLevelsAgain()
	{
		HostRun run = new HostRun();
		// Stars on every level, then Options, Reset progress and yes; the quit saves.
		run.play(ConsoleTests.TO_MENU + ConsoleTests.CORNER + ConsoleTests.typed("allstars") + ConsoleTests.CORNER +
			"click 490 162\nwait 0.5\nclick 480 243\nwait 0.5\nclick 376 230\nwait 3\nquit\n");

		int[] first = MatchTests.levelRecord(run.savePath("store.dat"), 0);
		int[] second = MatchTests.levelRecord(run.savePath("store.dat"), 1);
		Assert.Equal(0, first[1]);
		Assert.Equal(1, second[0]);
		Assert.Equal(0, second[1]);
	}
}
