using System.Collections.Generic;
using System.Reflection;
using Xunit;

/// <summary>
/// The full version's unlock panel answered through CTestPurchases' dialogs, a spectacles pack
/// bought from the shop's purse, and PurchasesLoader's mapping of owned purchases.
/// </summary>
public class PurchaseTests
{
	// Buy on the unlock panel, purchases support answered Success: the buy dialog is next.
	private const string BUY = "click 480 320\nwait 1.5\nclick 415 297\nwait 1.5\n";

	[Fact]
	public void unlockPanelUnlocksOnlyOnSuccess()
	{
		HostRun run = new HostRun();
		// Level 12 with level 11 short of three stars: the unlock panel opens at its start.
		MenuTests.writeStore(run, 0, 12, 1);
		string play = MenuTests.BOOT + "click 490 392\nwait 10\n";

		// No (cancel); Fail with its message; a restore that finds nothing; support Fail.
		string output = run.play(play + BUY + "click 480 213\nwait 1\n" + BUY + "screen\nclick 480 287\nwait 0.5\nclick 480 230\nwait 0.5\n" +
			"click 145 573\nwait 1.5\nclick 415 297\nwait 1.5\nscreen\nclick 415 297\nwait 0.5\nclick 480 230\nwait 0.5\n" +
			"click 480 320\nwait 1.5\nclick 545 297\nwait 0.5\nclick 480 230\nwait 0.5\nscreen\n");
		Assert.Contains("label (365,188 230x40) Do you want buy the 'full_version'", output);
		Assert.Contains("label (365,272 230x20) Check restore result", output);
		// The last screen: the panel is still open, no message over it.
		string last = output.Substring(output.LastIndexOf("mesh auditory"));
		Assert.Contains("mesh unlock (360,280 240x80)", last);
		Assert.DoesNotContain("mesh panels (220,170 520x300)", last);
		Assert.Equal((false, 0), (MenuTests.readStore(run).full, MenuTests.readStore(run).specs));

		// Yes, then the success message's OK: the panel closes, the full version is saved with 30 specs.
		output = run.play(play + BUY + "click 480 363\nwait 0.5\nclick 480 230\nwait 0.5\nscreen\n");
		Assert.DoesNotContain("mesh unlock", output.Substring(output.LastIndexOf("mesh auditory")));
		Assert.Equal((true, 30), (MenuTests.readStore(run).full, MenuTests.readStore(run).specs));
	}

	[Fact]
	public void purseBuysSpecsForTheItem()
	{
		HostRun run = new HostRun();
		MenuTests.writeStore(run, 0, 12, 3);
		// Shop, a locked tower, Buy without spectacles opens the purse; its first pack answered Yes.
		run.play(MenuTests.BOOT + "click 620 257\nwait 1\nclick 374 291\nwait 1\nclick 570 194\nwait 1\nclick 480 446\nwait 1.5\nclick 480 363\nwait 1\n");
		MenuTests.SStore store = MenuTests.readStore(run);
		// 100 from specs_pack1, 40 of them spent on the tower at once
		Assert.Equal(60, store.specs);
		Assert.Contains("splash_tower", store.towers);
	}

	[Fact]
	public void purchasesLoaderMapsOwnedIdsInConfigOrder()
	{
		CUserConfig user = new CUserConfig();
		user.purchases = new CPurchaseItem[4];
		for (int i = 0; i < 4; i++) {
			user.purchases[i] = new CPurchaseItem();
			user.purchases[i].id = "pack" + i;
		}
		typeof(Config).GetField("userConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, user);
		FieldInfo purchases = typeof(Plugins).GetField("purchases", BindingFlags.NonPublic | BindingFlags.Static);

		// The store reports pack3 before pack1: the ids follow the config's order.
		PurchasesLoader loader = new PurchasesLoader();
		purchases.SetValue(null, new COwned(E_RESULT.SUCCESS, "pack3", "pack1"));
		loader.onStart();
		Assert.False(loader.isDone());
		loader.process();
		Assert.True(loader.isDone());
		Assert.Equal(new int[] { 1, 3 }, loader.getButtonsIds());

		// A failed check ends the loader with the first four buttons.
		loader = new PurchasesLoader();
		purchases.SetValue(null, new COwned(E_RESULT.FAIL));
		loader.onStart();
		loader.process();
		Assert.True(loader.isDone());
		Assert.Equal(new int[] { 0, 1, 2, 3 }, loader.getButtonsIds());
	}

	// A store whose check of owned purchases answers at once.
	private class COwned : IPurchases
	{
		private E_RESULT result = E_RESULT.NONE;
		private E_RESULT answer;
		private Queue<string> owned;

		public COwned(E_RESULT _answer, params string[] ids) { answer = _answer; owned = new Queue<string>(ids); }
		public void checkPurchases() { result = answer; }
		public string robPurchases() { return owned.Count > 0 ? owned.Dequeue() : null; }
		public E_RESULT getResult() { return result; }
		public void release() {}
		public void checkSupported() {}
		public void buy(string id) {}
		public void restore() {}
		public string robRestored() { return null; }
		public bool isNeedPopup() { return false; }
		public void showAdv() {}
	}
}
