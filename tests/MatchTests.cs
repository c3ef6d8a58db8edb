using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// A match of level 1 played through the host by a new player: the tower intro panel, build, the
/// upgrader, sell, win and loss as the end panel and store.dat show them; a boss killed last; block
/// creeps' leaps and a bus of two waves on the rules tests' level.
/// </summary>
public class MatchTests
{
	// New player: GameCenter and connection dialogs, the intro comic, Play, the episode comic, then
	// the level loads and opens the active tower's intro panel, closed by its cross.
	internal static string toLevelOne()
	{
		StringBuilder s = new StringBuilder("wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 0.5\n");
		for (int i = 0; i < 17; i++) s.Append("click 100 100\nwait 0.2\n");
		s.Append("wait 2\nclick 490 392\nwait 2\n");
		for (int i = 0; i < 10; i++) s.Append("click 100 100\nwait 0.3\n");
		return s.Append("wait 8\nclick 768 508\nwait 0.5\n").ToString();
	}

	// The screen blocks printed by `screen`, in order: CGame.onPostRender's image is the last thing
	// every frame draws.
	internal static string[] screens(string output)
	{
		return output.Split("PROCESS")[1].Split("mesh ? (320,640 512x128)");
	}

	// Level record i of store.dat: locked, stars, score, replays (CStore.save's layout).
	internal static int[] levelRecord(string path, int i)
	{
		using (BinaryReader r = new BinaryReader(File.OpenRead(path))) {
			r.ReadBytes(4 + 4 + 2 + 4 + 2 + 8);
			for (int l = 0; l < 3; l++)
				for (int n = r.ReadInt32(); n > 0; n--) r.ReadString();
			r.ReadInt32();
			r.ReadBytes(i * 21);
			return new int[] { r.ReadBoolean() ? 1 : 0, r.ReadInt32(), r.ReadInt32(), r.ReadInt32() };
		}
	}

	[Fact]
	public void buildUpgraderSellAndWin()
	{
		HostRun run = new HostRun();
		string[] s = screens(run.play(toLevelOne() +
			"click 480 60\nclick 341 384\nwait 0.5\nscreen\n" +      // build on hex (4,4)
			"click 341 384\nwait 0.3\nscreen\n" +                    // the upgrader: upgrade and sell
			"click 391 444\nwait 0.5\nscreen\n" +                    // sell: 20 of its 40 back
			"click 480 60\nclick 341 384\nclick 480 60\nclick 341 256\nwait 1\nscreen\n" +   // 100 - 40 + 20 buys two
			"wait 50\nscreen\n"));

		Assert.Contains("mesh active_tower (309,352 64x64)", s[0]);
		Assert.Contains("mesh scenes (255,408 72x72)", s[1]);
		Assert.Contains("mesh scenes (355,408 72x72)", s[1]);
		Assert.DoesNotContain("active_tower", s[2]);
		Assert.Contains("mesh spectacle", s[2]);
		Assert.Contains("mesh active_tower (309,352 64x64)", s[3]);
		Assert.Contains("mesh active_tower (309,224 64x64)", s[3]);
		// The crowd sits at the top of the screen, not above it.
		Assert.Contains("mesh sky (0,577 960x64)", s[3]);
		Assert.DoesNotContain(s[3].Split('\n'), l => l.StartsWith("mesh viewer") && int.Parse(l.Split(',')[1].Split(' ')[0]) > 640);
		// Won: the end panel with its three stars; the record has stars and level 2 is open.
		Assert.Contains("mesh scenes (530,357 80x80)", s[4]);
		Assert.True(levelRecord(run.savePath("store.dat"), 0)[1] > 0);
		Assert.Equal(0, levelRecord(run.savePath("store.dat"), 1)[0]);
	}

	[Fact]
	public void bossKilledLastIsCountedBeforeTheEnd()
	{
		// One boss on the rules tests' corridor and four towers beside its path, each upgraded once
		// through the upgrader: the level ends only once the boss's slow death has paid its kill
		// (score: 1 kill x 10 + 10 lifes x 100).
		HostRun run = LevelRulesTests.level(400, 10, "boss_creep", (3f, 1));
		StringBuilder s = new StringBuilder(toLevelOne());
		for (int x = 1; x < 9; x += 2)
			s.Append(LevelRulesTests.build(x, 0) + "click " + LevelRulesTests.at(x, 0) + "\nwait 0.3\nclick " + LevelRulesTests.at(x, 0, -50, 60) + "\nwait 0.3\n");
		run.play(s + "wait 40\n");
		Assert.Equal(1010, levelRecord(run.savePath("store.dat"), 0)[2]);
	}

	[Fact]
	public void towerBlockedShorterThanItsRiseLandsAgain()
	{
		// A block creep beside a tower on (1,1) leaps at it and lifts it for 0.3 s, less than the
		// tower's rise off the screen takes: it comes down all the same.
		HostRun run = LevelRulesTests.level(100, 10, "CBlockCreep", "block_creep", 0, 1, 60f, (5f, 1), (40f, 1));
		string pars = Path.Combine(run.root, "Assets", "StreamingAssets", "levels", "params.txt");
		File.WriteAllText(pars, File.ReadAllText(pars).Replace("time = 3\nradius = 1.5", "time = 0.3\nradius = 1.5"));
		string[] s = screens(run.play(toLevelOne() + LevelRulesTests.build(1, 1) + "wait 15\nscreen\n"));
		Assert.True(LevelRulesTests.towerAt(s[0], 1, 1));
	}

	[Fact]
	public void busOfTwoWavesLeavesAfterTheLastCreep()
	{
		// The bus on (3,1) for the first wave's creep at 10 s is met 2 s in by the second wave's,
		// due at 5 s: it comes for that one and waits until the first wave's has got off.
		HostRun run = LevelRulesTests.level(0, 10, "CCreep", "simple_creep", 3, 1, 2f, (10f, 1), (3f, 1));
		string[] s = screens(run.play(toLevelOne() + "wait 8\nscreen\nwait 7\nscreen\n"));
		Assert.Contains("mesh bus (331,368 ", s[0]);
		Assert.DoesNotContain("mesh bus", s[1]);
	}

	[Fact]
	public void blockCreepWhoseTowerIsSoldMidLeapLiftsTheNext()
	{
		// The block creep leaps at the tower on (1,1), which is sold through the upgrader in the
		// leap's first frames (the leap begins 48 frames after the tap): the creep goes on to the
		// tower on (3,0) and lifts it.
		HostRun run = LevelRulesTests.level(100, 10, "CBlockCreep", "block_creep", 0, 1, 60f, (5f, 1), (40f, 1));
		string[] s = screens(run.play(toLevelOne() + LevelRulesTests.build(1, 1) + LevelRulesTests.build(3, 0) + "wait 2.5\nclick " +
			LevelRulesTests.at(1, 1) + "\nwait 1.6\nclick " + LevelRulesTests.at(1, 1, 50, 60) + "\n" + string.Concat(Enumerable.Repeat("wait 0.5\nscreen\n", 10))));
		Assert.False(LevelRulesTests.towerAt(s[0], 1, 1));
		Assert.Contains(s.Take(10), x => !LevelRulesTests.towerAt(x, 3, 0));
	}

	[Fact]
	public void noTowersLoses()
	{
		HostRun run = new HostRun();
		string[] s = screens(run.play(toLevelOne() + "wait 70\nscreen\n"));

		// The lose panel: restart and menu only.
		Assert.Contains("mesh scenes (360,253 240x70)", s[0]);
		Assert.Contains("mesh scenes (360,170 240x70)", s[0]);
		Assert.DoesNotContain("mesh scenes (360,87 240x70)", s[0]);
		int[] record = levelRecord(run.savePath("store.dat"), 0);
		Assert.Equal(0, record[1]);
		Assert.Equal(1, record[3]);
		Assert.Equal(1, levelRecord(run.savePath("store.dat"), 1)[0]);
	}
}
