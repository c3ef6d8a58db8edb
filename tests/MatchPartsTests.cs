using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 10 with every tower and bonus unlocked (store.dat written here): the achievement popup and
/// the freeze, rich, damage, defense and fake-cup bonuses' effects with creeps in reach, as `screen`
/// shows them; a locked tower bought from the loadout.
/// </summary>
public class MatchPartsTests
{
	private static readonly string[] TOWERS = { "active_tower", "splash_tower", "kick_tower", "bowling_tower", "capitan_tower", "cheer_tower", "passive_tower" };
	private static readonly string[] BONUSES = { "radius_bonus", "freeze_bonus", "fake_bonus", "rich_bonus", "defense_bonus", "damage_bonus" };

	// store.dat (CStore's format): full version, levels below `level` won, the towers bought (all
	// unless given), the first five in the slots; the current level was replayed `replays` times.
	private static void writeStore(HostRun run, int level, int replays, string[] towers = null)
	{
		towers = towers ?? TOWERS;
		Directory.CreateDirectory(Path.GetDirectoryName(run.savePath("store.dat")));
		using (BinaryWriter w = new BinaryWriter(File.Create(run.savePath("store.dat")))) {
			w.Write(1);
			w.Write(2000);
			w.Write(false);
			w.Write(false);
			w.Write(0);
			w.Write(true);
			w.Write(false);
			w.Write(level);
			w.Write(level);
			foreach (string[] list in new string[][] { towers, BONUSES, towers.Take(5).ToArray() }) {
				w.Write(list.Length);
				foreach (string name in list) w.Write(name);
			}
			w.Write(40);
			for (int i = 0; i < 40; i++) {
				w.Write(i > level);
				w.Write(i < level ? 3 : 0);
				w.Write(0);
				w.Write(i == level ? replays : 0);
				w.Write(0);
				w.Write(0);
			}
		}
	}

	private static int count(string screen, string pattern)
	{
		return Regex.Matches(screen, pattern, RegexOptions.Multiline).Count;
	}

	// A gold effect of the rich mode: its second coin drawn beside the first (24, 19 px apart).
	private static bool doubleCoin(string screen)
	{
		var coins = Regex.Matches(screen, @"^mesh spectacle \((\d+),(\d+) ", RegexOptions.Multiline)
			.Select(m => (x: int.Parse(m.Groups[1].Value), y: int.Parse(m.Groups[2].Value))).ToList();
		return coins.Any(a => coins.Any(b => a.x - b.x == 24 && System.Math.Abs(a.y - b.y - 19) <= 1));
	}

	private static bool damageHit(string screen)
	{
		return count(screen, @"^mesh hits \(\d+,\d+ 48x48\)") > 0;
	}

	// Lives are the second HUD value (left x 230); 10 has two digits, 9 one.
	private static int livesDigits(string screen)
	{
		return count(screen, @"^mesh \? \(2\d\d,606 ");
	}

	[Fact]
	public void bonusesWorkAndAchievementPopsUp()
	{
		HostRun run = new HostRun();
		// The tenth replay of level 10 completes REPLAY10 as the level begins.
		writeStore(run, 9, 10);
		StringBuilder script = new StringBuilder(MenuTests.BOOT + "click 490 392\nwait 9\nscreen\nwait 4\nscreen\n");
		// The loadout's hint and confirm; bowling (slot 4) and captain (slot 5) beside the cup.
		script.Append("click 480 320\nclick 480 82\nwait 0.5\nclick 590 60\nclick 729 352\nclick 700 60\nclick 674 320\nwait 10\nscreen\n");
		// Freeze; 14 s on, rich, damage and defense together.
		script.Append("click 900 184\nwait 1\nscreen\nwait 13\nclick 900 352\nclick 900 520\nclick 900 436\n");
		for (int i = 0; i < 50; i++) script.Append("wait 0.5\nscreen\n");
		for (int i = 0; i < 30; i++) script.Append("wait 1\nscreen\n");
		string[] s = MatchTests.screens(run.play(script.ToString()));
		// The first 10 s of the three, their first 15 s, and from 25 s on.
		string[] ten = s.Skip(4).Take(20).ToArray();
		string[] fifteen = s.Skip(4).Take(30).ToArray();
		string[] after = s.Skip(54).Take(30).ToArray();

		// The popup with the achievement's icon, gone after its 3 s.
		Assert.Contains("mesh gc (", s[0]);
		Assert.DoesNotContain("mesh gc (", s[1]);

		// Freeze: a snowball on every creep on the field.
		int creeps = count(s[2], @"^mesh simple_creep ");
		Assert.True(creeps > 0);
		Assert.Equal(0, count(s[2], @"^mesh bonuses "));
		Assert.True(count(s[3], @"^mesh bonuses ") >= creeps);

		// Rich: kills show two coins for 15 s. Damage: hits show damage_hit sparks (unrotated, 48x48)
		// for 10 s; a bowling hit turned by 45 degrees has those bounds too, now and then.
		Assert.Contains(fifteen, doubleCoin);
		Assert.DoesNotContain(after, doubleCoin);
		Assert.True(ten.Count(damageHit) >= 3);
		Assert.True(s.Take(4).Concat(s.Skip(24)).Count(damageHit) <= 1);

		// Defense: creeps at the cup blow up (a death at the cup hex) and no life is lost; once it
		// has worked its 15 s the next creep there costs a life.
		Assert.Contains(fifteen, x => count(x, @"^mesh death \((7[6-9]\d),") > 0);
		Assert.All(s.Take(32), x => Assert.Equal(2, livesDigits(x)));
		Assert.Equal(1, livesDigits(after.Last()));
	}

	[Fact]
	public void lockedTowerOfTheLoadoutIsBought()
	{
		// Max level 14 opens the captain (unlock level 15): tapped in the loadout, its panel offers
		// Buy, and Buy adds it to the towers bought.
		HostRun run = new HostRun();
		writeStore(run, 14, 0, TOWERS.Where(t => t != "capitan_tower").ToArray());
		string output = run.play(MenuTests.BOOT + "click 490 392\nwait 13\nclick 552 335\nwait 0.5\nclick 576 188\nwait 0.5\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("capitan_tower", MenuTests.readStore(run).towers);
	}

	[Fact]
	public void fakeCupStandsOffTheWavesStarts()
	{
		// Level 10's waves start in its corners (0,0) and (0,6); the fake cup goes on (0,1) beside one.
		HostRun run = new HostRun();
		writeStore(run, 9, 0);
		string output = run.play(MenuTests.BOOT + "click 490 392\nwait 13\nclick 480 320\nclick 480 82\nwait 8\nclick 900 268\nscreen\nwait 3\n");
		Assert.Contains("mesh fake_cup (88,160 ", output);
		Assert.DoesNotContain("Exception", output);
	}
}
