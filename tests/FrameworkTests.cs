using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Framework services (jobs 34-36) through the host: the language, music and sound switches of the
/// options, kept in settings.dat; a tap and a drag.
/// </summary>
public class FrameworkTests
{
	// Options, then in its panel: music, sound, the language button.
	private const string OPTIONS = "click 490 162\nwait 0.5\n";

	[Fact]
	public void languageMusicAndSoundSwitchAndStayAfterRestart()
	{
		HostRun run = new HostRun();
		string output = run.play(ConsoleTests.TO_MENU + "screen\n" + OPTIONS + "click 384 461\nwait 0.3\nclick 576 461\nwait 0.3\n" +
			"click 480 346\nwait 3\nscreen\nquit\n");

		// The menu is built again with the texts of texts/ru.txt: its captions change.
		string[] screens = output.Split("mesh ? (320,");
		string[] before = texts(screens[0]), after = texts(screens[1]);
		Assert.NotEmpty(before);
		Assert.False(before.SequenceEqual(after), output);
		Assert.DoesNotContain("not found", output);

		// The next start reads them back and its quit writes them again: version 8, "ru", sound
		// and music off.
		run.play(ConsoleTests.TO_MENU + "quit\n");
		using (BinaryReader reader = new BinaryReader(File.OpenRead(run.savePath("settings.dat")))) {
			Assert.Equal(8, reader.ReadInt32());
			Assert.Equal("ru", reader.ReadString());
			Assert.False(reader.ReadBoolean());
			Assert.False(reader.ReadBoolean());
		}
	}

	[Fact]
	public void tapOpensAndDragScrolls()
	{
		HostRun run = new HostRun();
		string output = run.play(ConsoleTests.TO_MENU + OPTIONS + "screen\nkey Escape\nwait 0.5\nclick 360 257\nwait 1\n" +
			"drag 800 320 200 320\nwait 1\nscreen\n");

		string[] screens = output.Split("mesh ? (320,");
		Assert.Contains("mesh scenes (180,110 600x420)", screens[0]);
		// The level select's first page is pushed off to the left by the drag.
		Assert.Matches(@"mesh scenes \(-\d+,311 120x120\)", screens[1]);
		Assert.DoesNotContain("mesh scenes (180,110 600x420)", screens[1]);
	}

	// The font meshes (texture "?") of a screen: the texts drawn.
	private static string[] texts(string screen)
	{
		return screen.Split('\n').Where(l => l.StartsWith("mesh ? (")).ToArray();
	}
}
