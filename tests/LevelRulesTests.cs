using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The level's rules through the host, on a small level written here in the level stream format
/// (CLevel's header) in place of level 1: a corridor of 9 columns, rock around, that forks round
/// every odd column (its rows 0 and 1), from (0,1) to the cup at (8,1).
/// </summary>
public class LevelRulesTests
{
	// Screen centre of a hex of this grid (CHexes: hex length 64, the grid centred on 960x640).
	private static float[] hex(int x, int y)
	{
		float unit = 64f / MathF.Sqrt(12f);
		return new float[] { (960f - 28f * unit) / 2f + (3 * x + 2) * unit, 224f + (x % 2 == 0 ? 2 * y + 1 : 2 * y + 2) * 32f };
	}

	internal static string at(int x, int y, float dx = 0, float dy = 0)
	{
		return (int)(hex(x, y)[0] + dx) + " " + (int)(hex(x, y)[1] + dy);
	}

	// Builds the active tower (the only slot of a new player) on a hex.
	internal static string build(int x, int y) { return "click 480 60\nclick " + at(x, y) + "\nwait 0.3\n"; }

	// Taps a tower, then the upgrader's sell button.
	private static string sell(int x, int y) { return "click " + at(x, y) + "\nwait 0.3\nclick " + at(x, y, 50, 60) + "\nwait 0.5\n"; }

	internal static bool towerAt(string screen, int x, int y)
	{
		return screen.Split('\n').Any(l => l.StartsWith("mesh active_tower (") &&
			Math.Abs(int.Parse(l.Split('(', ',')[1]) + 32 - hex(x, y)[0]) < 3 && Math.Abs(int.Parse(l.Split(',', ' ')[3]) + 32 - hex(x, y)[1]) < 3);
	}

	// waves: per wave a pause before its creeps and their count (creeps of that data, 1.5 s apart).
	internal static HostRun level(int gold, int lifes, string creep, params (float pause, int count)[] waves)
	{
		return level(gold, lifes, "CCreep", creep, 0, 1, 60f, waves);
	}

	// The same with the creeps' class, their start hex and each wave's time before the next begins.
	internal static HostRun level(int gold, int lifes, string type, string creep, int startX, int startY, float waveTime, params (float pause, int count)[] waves)
	{
		return new HostRun(streamingAssets => {
			using (BinaryWriter bin = new BinaryWriter(File.Create(Path.Combine(streamingAssets, "levels", "level1.lvl")))) {
				bin.Write(7);
				bin.Write(9);
				bin.Write(3);
				for (int x = 0; x < 9; x++)
					for (int y = 0; y < (x % 2 == 0 ? 3 : 2); y++)
						bin.Write((byte)(x % 2 == 1 || y == 1 ? 0 : 2));
				bin.Write(8);
				bin.Write(1);
				bin.Write(gold);
				bin.Write(lifes);
				bin.Write(waves.Length);
				foreach ((float pause, int count) w in waves) {
					bin.Write(waveTime);
					bin.Write(1);
					bin.Write(startX);
					bin.Write(startY);
					bin.Write(w.pause);
					bin.Write(1.5f);
					bin.Write(w.count);
					bin.Write(type);
					bin.Write(creep);
				}
				bin.Write("");
				bin.Write(0);
				bin.Write(0);
			}
		});
	}

	[Fact]
	public void creepAtTheCupCostsALifeAndNoLifesLoses()
	{
		// One creep, no tower: it walks to the cup. With 2 lifes the level is won with 1 left
		// (2 stars, score 100 for the life); with 1 life it is lost.
		HostRun run = level(0, 2, "simple_creep", (3f, 1));
		run.play(MatchTests.toLevelOne() + "wait 40\n");
		int[] record = MatchTests.levelRecord(run.savePath("store.dat"), 0);
		Assert.Equal(2, record[1]);
		Assert.Equal(100, record[2]);

		run = level(0, 1, "simple_creep", (3f, 1));
		run.play(MatchTests.toLevelOne() + "wait 40\n");
		record = MatchTests.levelRecord(run.savePath("store.dat"), 0);
		Assert.Equal(0, record[1]);
		Assert.Equal(1, record[3]);
	}

	[Fact]
	public void buildPathKillGoldAndSell()
	{
		// 80 gold buys two towers. Four creeps killed pay 4 x 5; selling a tower gives 20 of its 40:
		// together they buy one tower again, and the second sale alone does not.
		HostRun run = level(80, 10, "simple_creep", (6f, 4), (25f, 1));
		string[] s = MatchTests.screens(run.play(MatchTests.toLevelOne() +
			build(1, 1) + build(1, 0) + "click 480 60\nclick " + at(2, 0) + "\nwait 0.3\n" + build(3, 0) + "screen\n" +
			string.Concat(Enumerable.Repeat("wait 0.5\nscreen\n", 16)) + "wait 15\nscreen\n" +
			sell(1, 1) + build(1, 1) + "screen\n" + sell(3, 0) + build(3, 0) + "screen\n" + "wait 40\n"));

		// The fork's other hex would close the only way and rock is not for building: not built.
		Assert.True(towerAt(s[0], 1, 1));
		Assert.False(towerAt(s[0], 1, 0));
		Assert.False(towerAt(s[0], 2, 0));
		Assert.True(towerAt(s[0], 3, 0));
		// Creeps go round the tower: in column 1 they walk (1,0), below (1,1) on the screen (a
		// creep's sprite box starts about its foot).
		Assert.Contains(s.Skip(1).Take(16), screen => screen.Split('\n').Any(l => l.StartsWith("mesh simple_creep (") &&
			Math.Abs(int.Parse(l.Split('(', ',')[1]) + 32 - hex(1, 0)[0]) < 16 && int.Parse(l.Split(',', ' ')[3]) < (hex(1, 0)[1] + hex(1, 1)[1]) / 2 - 16));
		// All four killed before the next wave: 20 gold and the first sale's 20 buy a tower again;
		// the second sale's 20 alone do not.
		Assert.DoesNotContain("simple_creep", s[17]);
		Assert.True(towerAt(s[18], 1, 1));
		Assert.False(towerAt(s[19], 3, 0));
		// Won with kills in the score (kills x 10 + lifes x 100).
		int[] record = MatchTests.levelRecord(run.savePath("store.dat"), 0);
		Assert.True(record[1] > 0);
		Assert.True(record[2] % 100 >= 40);
	}
}
