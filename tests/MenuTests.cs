using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The main menu from the host: options, tell a friend by e-mail, the shop, the Facebook reward,
/// achievements, the exit question; then language, reset, the episodes and a level chosen there.
/// </summary>
public class MenuTests
{
	// GameCenter authenticate answered SUCCESS, the start's connection check answered as given.
	public const string BOOT = "wait 2\nclick 480 373\nwait 0.5\nclick 415 297\nwait 2\n";
	public const string BOOT_OFFLINE = "wait 2\nclick 480 373\nwait 0.5\nclick 545 297\nwait 2\n";

	[Fact]
	public void menuJobs()
	{
		HostRun run = new HostRun();
		writeStore(run, 500, 12, 3);

		string output = run.play(BOOT_OFFLINE + @"
			click 490 162
			wait 1
			click 384 461
			click 576 461
			click 480 141
			wait 0.5
			screen
			click 480 363
			wait 0.5
			click 620 257
			wait 1
			click 374 291
			wait 1
			click 570 194
			wait 1
			key Escape
			wait 0.5
			click 152 584
			wait 0.5
			click 415 297
			wait 0.5
			click 56 584
			wait 0.5
			click 545 297
			wait 0.5
			click 480 230
			wait 0.5
			click 56 584
			wait 0.5
			screen
			click 415 297
			wait 0.5
			key Escape
			wait 0.5
			click 376 230
			wait 1
			screen
		");
		Assert.Contains("label (365,188 230x40) Send e-mail", output);
		Assert.Contains("OpenURL http://www.facebook.com/", output);
		// Achievements open again after a FAIL (and its message); their dialog offers no CANCEL.
		Assert.Contains("label (365,262 230x40) GameCenter present all achievements", output);
		Assert.DoesNotContain("CANCEL", output.Substring(output.IndexOf("GameCenter present")));
		// Yes to the exit question quits: the last screen is never drawn.
		Assert.DoesNotContain("mesh", output.Substring(output.IndexOf("Chartboost showInterstitial")));

		SStore store = readStore(run);
		// 500 + 10 for the e-mail - 40 for the tower + 10 for Facebook
		Assert.Equal(480, store.specs);
		Assert.True(store.facebook);
		Assert.Equal(1, store.tellFriend);
		Assert.Contains("splash_tower", store.towers);
		Assert.Equal(("en", false, false), readSettings(run));

		output = run.play(BOOT + @"
			click 490 162
			wait 1
			click 480 346
			wait 1
			click 490 162
			wait 1
			click 480 243
			wait 0.5
			click 376 230
			wait 1
			click 415 297
			wait 0.5
			click 360 257
			wait 1
			click 154 371
			wait 10
			screen
		");
		Assert.Contains("mesh auditory", output);
		store = readStore(run);
		Assert.Equal((0, 0, 480), (store.maxLevel, store.curLevel, store.specs));
		Assert.Equal("ru", readSettings(run).Item1);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public struct SStore
	{
		public int specs, tellFriend, curLevel, maxLevel;
		public bool facebook, full;
		public List<string> towers;
	}

	// A player's store.dat (CStore's format): levels below `level` open with `stars` each.
	internal static void writeStore(HostRun run, int specs, int level, int stars)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(run.savePath("store.dat")));
		using (BinaryWriter w = new BinaryWriter(File.Create(run.savePath("store.dat")))) {
			w.Write(1);
			w.Write(specs);
			w.Write(false);
			w.Write(false);
			w.Write(0);
			w.Write(false);
			w.Write(true);
			w.Write(level);
			w.Write(level);
			w.Write(1);
			w.Write("active_tower");
			w.Write(0);
			w.Write(0);
			w.Write(40);
			for (int i = 0; i < 40; i++) {
				w.Write(i > level);
				w.Write(i < level ? stars : 0);
				w.Write(0);
				w.Write(0);
				w.Write(0);
				w.Write(0);
			}
		}
	}

	internal static SStore readStore(HostRun run)
	{
		SStore s = new SStore();
		using (BinaryReader r = new BinaryReader(File.OpenRead(run.savePath("store.dat")))) {
			r.ReadInt32();
			s.specs = r.ReadInt32();
			s.facebook = r.ReadBoolean();
			r.ReadBoolean();
			s.tellFriend = r.ReadInt32();
			s.full = r.ReadBoolean();
			r.ReadBoolean();
			s.curLevel = r.ReadInt32();
			s.maxLevel = r.ReadInt32();
			s.towers = new List<string>();
			for (int n = r.ReadInt32(); n > 0; n--) s.towers.Add(r.ReadString());
		}
		return s;
	}

	// settings.dat: language, sound on, music on.
	internal static (string, bool, bool) readSettings(HostRun run)
	{
		using (BinaryReader r = new BinaryReader(File.OpenRead(run.savePath("settings.dat")))) {
			r.ReadInt32();
			return (r.ReadString(), r.ReadBoolean(), r.ReadBoolean());
		}
	}
}
