using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// The debug console (job 37) through the host: opened from its bottom-left corner, commands typed
/// into its field and sent with its ENTER button, answers read from its records in `screen`.
/// </summary>
public class ConsoleTests
{
	// The test plugins' dialogs at start (GameCenter authenticate, Check connection): SUCCESS.
	public const string BOOT = "wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\n";
	// A new player's three-page comic tapped away; the menu takes touches a few seconds later.
	public const string TO_MENU = BOOT + "click 100 100\nclick 100 100\nclick 100 100\nwait 4\n";
	// The console's corner button (CLOSE at 10,10, 30x30) shows and hides it.
	public const string CORNER = "click 20 20\nwait 0.2\n";

	// Each command: the field clicked, the text typed, ENTER (at the field's right) clicked, the
	// console cleared before so that `screen` shows this command's answer only.
	public static string typed(params string[] commands)
	{
		StringBuilder s = new StringBuilder();
		foreach (string c in commands)
			s.Append("click 465 25\ntype clear\nclick 895 25\nclick 465 25\ntype " + c + "\nclick 895 25\nwait 0.2\nscreen\n");
		return s.ToString();
	}

	[Fact]
	public void everyCommandIsAnswered()
	{
		HostRun run = new HostRun();
		string output = run.play(TO_MENU + CORNER + typed("help", "objects", "fps", "chcpu", "config", "system", "plugins",
			"service", "datapath", "savepath", "screen", "dimming", "canurl http://Example.com", "lang", "chars", "fonts",
			"materials", "resources", "restime", "imgsize", "specs 5", "levels", "achiv 3 100", "achivs 50", "unblock",
			"allstars", "full", "levelmode", "buyfull", "stabil", "clean", "unlock") + "wait 12\nscreen\n");

		foreach (string answer in new string[] {
			"> stabil - disable random damage and low max hp for replays", "> help - print all commands",
			"> All objects count ", "> CGame_", "> Current fastCpu: False", "> Current config: Editor version", "> processorCount: ",
			"> Mode: TEST", "> Language: en", "> Application StreamAssets: ", "> Application save folder: ",
			"> render width = 960", "> dimming enabled = ", "> Can open url: 'http://example.com' = ", "> language: en",
			"> Chars:", "> texture size: ", "> Materials:", ">    @x/gui/menu.png", "> time manager set to 'True'",
			"> images size manager set to 'True'", "> current specs is 5", "> level 40", "> achiv success", "> achivs success",
			"> unlock all level", "> all stars on all levels", "> full version unlocked", "> test level mode: TEST_NONE",
			"> Unknown command 'buyfull'", "> Unknown command 'stabil'", "> all saves will deleted after restart",
			"> All items unlocked" })
			Assert.Contains(answer, output);
		Assert.Matches(@"label \(860,610 100x30\) FPS: ", output);
		// `unlock` opened the level scene; `full` and `unlock` saved the store at once.
		Assert.Contains("mesh cup ", output);
		Assert.True(File.Exists(run.savePath("debug.dat")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void fullLogDropsItsOldestRecords()
	{
		// Thirty helps of some 36 lines pass the log's 999 records: the start's records go first.
		string output = new HostRun().play(TO_MENU + CORNER +
			string.Concat(Enumerable.Repeat("click 465 25\ntype help\nclick 895 25\n", 30)) + "wait 0.2\nscreen\n");
		Assert.Contains("> clean - remove all saves", output);
		Assert.DoesNotContain("> Framework init time", output);
	}

	[Fact]
	public void exceptionIsShownAndKeptForTheNextStartAndQuitEndsTheGame()
	{
		HostRun run = new HostRun();
		// The console opens at the first error; a throwing command leaves its text in the field.
		string output = run.play(TO_MENU + CORNER + typed("exc"));
		Assert.Matches(@"label \(20,\d+ 890x\d+\) System.IndexOutOfRangeException", output);
		Assert.True(File.Exists(run.savePath("crash.log")));

		output = run.play(BOOT + "screen\n" + CORNER + CORNER + typed("quit") + "wait 5\nscreen\n");
		Assert.Contains("PREVIOUS LOG:", output);
		Assert.Contains("All objects count after quit: 0", output);
		Assert.False(File.Exists(run.savePath("crash.log")));
	}
}
