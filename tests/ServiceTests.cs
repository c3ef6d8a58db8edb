using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Plugins.init's choice of services, and the services from the host: achievements sent and kept
/// in achivs.dat, analytics on the console and in statistics.dat, the promo banner's close and link,
/// and the banner manager's fades in-process (frames run in the framework's collection).
/// </summary>
[Collection("Framework")]
public class ServiceTests
{
	private const string CONSOLE = "click 20 20\nwait 0.5\n";

	// The banner's side for CDPBannerMgr in-process: keeps the alpha and position it is given.
	private class Banner : IDPBanner
	{
		public string folder;
		public float alpha = 1f;
		private Vector2 posite;
		public void onUse(CDPBannerMgr mgr) { }
		public void release() { }
		public void onDebug(string text) { }
		public void onError(string text) { }
		public void onReinit(Texture2D tex, Vector2 size) { }
		public void setPosite2(Vector2 _posite) { posite = _posite; }
		public Vector2 getPosite2() { return posite; }
		public void setAlpha(float _alpha) { alpha = _alpha; }
		public void process() { }
		public void draw() { }
		public void onShow() { }
		public void onHide() { }
		public void onClick() { }
		public string getRequestAddress() { return "file://" + folder + "/banner.txt"; }
		public string getSavePath() { return folder; }
	}

	[Fact]
	public void pluginsInitGivesEveryGetterAService()
	{
		Config.init();
		foreach ((E_PLUGINS value, Plugins.E_MODE mode, string prefix) in new[] { (E_PLUGINS.DEBUG, Plugins.E_MODE.TEST, "CTest"), (E_PLUGINS.WEB, Plugins.E_MODE.WEB, "CWeb") }) {
			Config.getParams().plugins = value;
			Plugins.init();
			Assert.Equal(mode, Plugins.getMode());
			object[] own = { Plugins.getMail(), Plugins.getCon(), Plugins.getGan(), Plugins.getService(), Plugins.getPurs(), Plugins.getFacebook(), Plugins.getSocial(), Plugins.getTapjoy() };
			foreach (object service in own) Assert.StartsWith(prefix, service.GetType().Name);
			object[] web = { Plugins.getChartboost(), Plugins.getAdMob(), Plugins.getOdnoclassniki(), Plugins.getAndroidMessage(), Plugins.getVungle() };
			foreach (object service in web) Assert.StartsWith("CWeb", service.GetType().Name);
			Plugins.release();
		}
	}

	[Fact]
	public void centredBannerIsGoneAtOnceOrFades()
	{
		Banner banner = new Banner() { folder = Path.Combine(Path.GetTempPath(), "banner-" + System.Guid.NewGuid().ToString("N")) };
		Directory.CreateDirectory(Path.Combine(banner.folder, "960"));
		File.WriteAllText(Path.Combine(banner.folder, "banner.txt"), "banner_path=file://" + banner.folder + "\nbanner_name=banner.png\n" +
			"banner_link=http://example.com/\nalign_x=centre\nalign_y=centre\ntime_delta=0\n");
		File.WriteAllBytes(Path.Combine(banner.folder, "960", "banner.png"), new Texture2D(320, 80, TextureFormat.ARGB32, false).EncodeToPNG());
		CDPBannerMgr mgr = new CDPBannerMgr(banner, new Vector2(960, 640));

		// Shown (faded in), then hidden at once, as a click on it does: no longer seen.
		mgr.showBannerAfter();
		for (int i = 0; i < 40; i++) { Player.frame(); mgr.process(); }
		Assert.Equal(1f, banner.alpha);
		mgr.hideBannerNow();
		Assert.Equal(0f, banner.alpha);
		// Shown again, then closed: it fades out over frames.
		mgr.showBanner();
		for (int i = 0; i < 40; i++) { Player.frame(); mgr.process(); }
		mgr.hideBanner();
		Player.frame(); mgr.process();
		Assert.InRange(banner.alpha, 0.5f, 0.99f);
		mgr.release();
	}

	[Fact]
	public void servicesFromTheHost()
	{
		HostRun run = new HostRun();
		MenuTests.writeStore(run, 0, 1, 3);
		// An opaque banner with a close circle near its top right, shown at every start.
		string banner = Path.Combine(run.root, "stubs", "banner");
		File.WriteAllText(Path.Combine(banner, "banner.txt"), "banner_path=file://stubs/banner\nbanner_name=banner.png\nbanner_link=http://example.com/?id=1\n" +
			"align_x=centre\nalign_y=max\ntime_delta=0\nclose_960=300,20,15\n");
		Texture2D image = new Texture2D(320, 80, TextureFormat.ARGB32, false);
		for (int y = 0; y < 80; y++)
			for (int x = 0; x < 320; x++) image.SetPixel(x, y, Color.red);
		File.WriteAllBytes(Path.Combine(banner, "960", "banner.png"), image.EncodeToPNG());

		// The banner's close hides it; an achievement given from the console.
		string output = run.play(MenuTests.BOOT + "wait 1\nscreen\nclick 620 620\nwait 1\n" + CONSOLE + "click 400 25\ntype achiv 0 50\nclick 935 25\nwait 0.5\nscreen\n");
		Assert.Contains("mesh ? (320,560 512x128)", output);
		Assert.Contains("mesh ? (320,640 512x128)", output);
		Assert.DoesNotContain("OpenURL", output);
		Assert.Contains("label 'install'", output);
		Assert.Contains("Goal_Defense_Achieve_SportLegend", File.ReadAllText(run.savePath("achivs.dat")));

		// At the next start: the kept achievement is reported; statistics.dat knows the install.
		output = run.play(MenuTests.BOOT + "click 400 600\nwait 0.5\n" + CONSOLE + "screen\n");
		Assert.Contains("OpenURL http://example.com/?id=1", output);
		Assert.Contains("action 'Banner' label 'clicks'", output);
		Assert.Contains("Social report achievement: id 'Goal_Defense_Achieve_SportLegend' percent '50'", output);
		Assert.Contains("label 'run'", output);
		Assert.DoesNotContain("label 'install'", output);
	}
}
