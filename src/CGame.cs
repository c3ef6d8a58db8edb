/*
 * Starts and drives the game. The constructor sets platform options and may carry out a pending
 * save wipe, then restart shows a splash image and queues levels/params.txt for caching. process
 * is a per-frame state machine. In PREPARE it waits for the cache and then builds the services. In
 * INIT_MGR it runs the scene manager until it is prepared, drops the splash and picks the first
 * scene. In READY it ticks the services and draws, with some work done only every other frame. On
 * Android, after a resume, a hidden camera draws a green pixel and reads back the screen corner;
 * if no green is found, the state becomes NEED_RESTART and everything is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;

public class CGame : CRelator, IMain
{
	/// <summary>
	/// Written first in settings.dat. load returns the value it reads back, and that value is
	/// passed to the tutors, special and CStore loaders.
	/// </summary>
	private const int FORMAT_VERSION = 8;
	/// <summary>
	/// Seconds of post-render frames after a resume before the screen corner is read back for the
	/// crash check.
	/// </summary>
	private const float CHECK_CRASH_TIME = 1f;
	
	/// <summary>
	/// NEED_RESTART is set only by the crash check; on the next process call, restart runs and
	/// returns the state to PREPARE.
	/// </summary>
	private enum E_STATE
	{
		PREPARE,
        INIT_MGR,
        READY,
		NEED_RESTART
	}
	
	private E_STATE state = E_STATE.PREPARE;
	private CImage image;
	private CResource resource;
	/// <summary>
	/// Becomes true only in PREPARE, after store and gan exist, so any save call before then writes
	/// nothing.
	/// </summary>
	private bool canSave;
	private bool gcSupport;
  
	private CScenesMgr scenesMgr;
	private CLoc loc;
	private CCollector collector;
	private CStore store;
	private CAchiver achiver;
    private CConnector connector;
	private CGan gan;
	private CChartboost chartboost;
	private CTutors tutors;
	private CSpecial special;
	private CDPBannerMgr bannerMgr;
	private CLevelsInformer levelsInformer;
    private PurchasesLoader purchasesLoader;
	/// <summary>
	/// Toggled on every READY frame, so the work gated by it runs at half the frame rate.
	/// </summary>
	private bool goodFrame;
	/// <summary>
	/// True only on Android, which is the only case where restart builds the crash detector.
	/// </summary>
	private bool checkCrashEnabled;
	private CImage crashImage;
	private CPixel testPixel;
	/// <summary>
	/// Sums Timer.delta from the moment detection is re-enabled on resume.
	/// </summary>
	private float waitCrashTime;
	private CCrashCamera crashCamera;

	public CGame ()
	{
		MainCamera.setColor (Color.black);

		// Only an Android screen of exactly 480x320 is treated as a slow CPU.
		if (Render.getWidth () == 480f && Render.getHeight () == 320f && Platform.getCurrent () == E_PLATFORM.ANDROID)
			Config.setFastCpu (false);
		else
			Config.setFastCpu (true);

		Plugins.getAdMob ().request (((CUserConfig)Config.getUserConfig ()).admobAppId);
		
		// загрузим инфу про девмод
		try {
			// debug.dat is written by the console command "clean". If its first boolean is true,
			// the listed saves are deleted, debug.dat included, so the wipe happens once.
			if (File.Exists (Platform.getSavePath () + "/debug.dat")) {
				FileStream stream = Utils.openFile (Platform.getSavePath () + "/debug.dat");
				BinaryReader reader = new BinaryReader (stream);
				bool needClean = reader.ReadBoolean ();
				// The reader's stream is closed before the loop, because debug.dat is itself one
				// of the files deleted.
				stream.Close ();

				if (needClean) {
					LinkedList<string> files = new LinkedList<string> ();
					files.AddLast ("achivs.dat");
					files.AddLast ("store.dat");
					files.AddLast ("settings.dat");
					files.AddLast ("statistics.dat");
					files.AddLast ("debug.dat");

					while (files.Count > 0) {
						string path = Platform.getSavePath () + "/" + files.First.Value;

						if (File.Exists (path))
							File.Delete (path);

						files.RemoveFirst ();
					}

					Fwk.message ("all saves deleted");
				}
			}
		}
		catch {
			Fwk.error ("Can't load debug info from file");
		}
		
		// Replaced by a new instance in PREPARE; this one exists so restart has something to
		// unregister.
		chartboost = new CChartboost();
		checkCrashEnabled = Platform.getCurrent () == E_PLATFORM.ANDROID;
		goodFrame = true;
		createGO ();
		enablePause ();
		enableQuit ();

		Fwk.message("Build date : " +((CUserConfig)Config.getUserConfig()).buildDate.ToString(new System.Globalization.CultureInfo("ru-RU")));
		
		// Builds the splash and the crash detector, queues the params cache and sets the state to
		// PREPARE.
		restart ();
	} // CGame

	/// <summary>
	/// Each member is checked for null first, because release can come before PREPARE has created
	/// them or after restart has nulled them.
	/// </summary>
	public override void release ()
	{
		base.release ();
		
		if (scenesMgr != null)
			scenesMgr.release ();

		if (resource != null)
			resource.release ();

		if (image != null)
			image.release ();
		
		if (crashImage != null)
			crashImage.release ();
		
		if (testPixel != null)
			testPixel.release ();
		
		if (crashCamera != null)
			crashCamera.release ();
		
		if (bannerMgr != null)
			bannerMgr.release ();
	} // release

	public void process ()
	{
		if (state == E_STATE.READY) {
			// With goodFrame starting true, the first READY frame sets it to false, so the gated
			// block runs on the second, fourth and later even frames.
			goodFrame = !goodFrame;
			
			if (goodFrame) {
			  // achiver stays null when Game Center is not supported.
			  if (achiver != null) {
			  	achiver.getSender().process();
			  }
			  
			  purchasesLoader.process();
			  special.process ();
			  chartboost.process ();
			  bannerMgr.process ();
			}
			
			gan.process ();
			scenesMgr.process ();
			scenesMgr.draw ();
			bannerMgr.draw();
		}
		else if (state == E_STATE.NEED_RESTART) {
			restart ();
		}
		else if (state == E_STATE.PREPARE) {
			// Waits for the levels/params.txt caching that restart requested.
			if (Fwk.getResMgr().isCacheDone ()) {
				DB.init();
				DB.updateData(Ini.parseEx(Fwk.getResMgr().getResource ("levels/params.txt").getBytes ()));

                collector = new CCollector();
                connector = new CConnector();

                // Achievements exist only with Game Center support; every other use checks achiver
                // for null or calls isAchivesSupport.
                if (Plugins.getService().isGameCenterSupport()) {
                    achiver = new CAchiver(connector);
                    collector.reg(achiver);
                }

                purchasesLoader = new PurchasesLoader();

                tutors = new CTutors();
				special = new CSpecial ();

				// Order matters here. load reads into loc, which restart creates, and into tutors
				// and special, which were built just above. It returns the saved format version,
				// or -1.
				store = new CStore (this, load());

				chartboost = new CChartboost();
                bannerMgr = new CDPBannerMgr(new CBanner(this), new Vector2(Render.getWidth(), Render.getHeight()));

				// From here on, save really writes to disk.
				canSave = true;

				gan = new CGan (this);
				levelsInformer = new CLevelsInformer();

				collector.reg (gan);
				collector.reg (chartboost);
				collector.reg (levelsInformer);

				// The state is set before the scene manager is built; the next frames run it in
				// INIT_MGR until it reports that it is prepared.
				state = E_STATE.INIT_MGR;
				scenesMgr = new CScenesMgr (this);
			}
		}
		else if (state == E_STATE.INIT_MGR) {
			scenesMgr.process ();
			scenesMgr.draw ();
			
			
			// Disabling post-render stops onPostRender from drawing the splash, so the splash
			// image and its texture can be released and the assets unloaded.
			if (scenesMgr.isPrepared ()) {
				chartboost.continueLoad ();
				disablePostRender ();
				image.release (); image = null;
				resource.release (); resource = null;
				Resources.UnloadUnusedAssets ();
				
				if (((CUserConfig)Config.getUserConfig ()).editorEnabled)
					scenesMgr.switchScene (typeof(CSelectScene));
				else {
				    purchasesLoader.onStart();

					// A maximum level of 0 counts as a fresh player, who is sent to the comics
					// scene instead of the menu.
					if (store.getMaxLevel () == 0)
						scenesMgr.switchScene (typeof(CComicsScene));
					else
						scenesMgr.switchScene (typeof(CMenuScene));
				}

				state = E_STATE.READY;
			}
		}
	} // process

	/// <summary>
	/// Draws the splash on top of the frame while post-render is enabled; image is null once
	/// INIT_MGR finishes.
	/// </summary>
	public override void onPostRender ()
	{
		if (image != null)
			image.drawNow ();
	} // onPostRender
	
	/// <summary>
	/// Called by CCrashCamera after each frame while detection is on. It keeps drawing the green
	/// pixel until a second has passed, then turns detection off and checks once.
	/// </summary>
	public void onCrashRender ()
	{
		crashImage.drawNow ();
		// At 60 frames per second, about 60 frames pass before waitCrashTime reaches
		// CHECK_CRASH_TIME.
		waitCrashTime += Timer.delta;
		
		if (waitCrashTime >= CHECK_CRASH_TIME) {
			crashCamera.disableDetect ();
			bool isCrash = checkTexturesCrash ();
			
			if (isCrash) 
				state = E_STATE.NEED_RESTART;
			
			debugle ("textures crash = " + isCrash);
		}
	} // onCrashRender

    public PurchasesLoader getPurchasesLoader() {
        return purchasesLoader;
    }

	public CLoc getLoc ()
	{
		return loc;
	} // getLoc

	public CCollector getCollector ()
	{
		return collector;
	} // getCollector

	public CStore getStore ()
	{
		return store;
	} // getStore
	
	public CChartboost getChartboost ()
	{
		return chartboost;
	} // getChartboost

	public CDPBannerMgr getDPBannerMgr ()
	{
		return bannerMgr;
	} // getDPBannerMgr
	
	/// <summary>
	/// collector is null until PREPARE finishes, so a pause or resume before then does nothing.
	/// Going to the background saves everything; coming back resets special and restarts the crash
	/// check.
	/// </summary>
	public override void onPause (bool pause)
	{
		if (collector != null)
		{
			if (pause) {
				collector.onAppBackground ();
                save(false);
			}
			else {
				collector.onAppForeground ();
				special.restart ();
				
				if (checkCrashEnabled) {
					crashCamera.enableDetect ();
					waitCrashTime = 0f;
				}
			}
		}
	} // onPause

    public override void onQuit() {
        if (collector != null)
			collector.onAppBackground ();
		
		// The no-argument save writes the store, achievements, gan and settings.
		save ();
	} // onQuit

	public CConnector getCon ()
	{
		return connector;
	} // getCon
	
	public CSpecial getSpecial ()
	{
		return special;
	} // getSpecial
	
	public void save ()
	{
		save (false);
	} // save
	
    /// <summary>
    /// With storeOnly set to true, only the store is written. Otherwise achievements, gan and
    /// settings.dat follow as well. All of it is skipped until canSave is set.
    /// </summary>
    public void save(bool storeOnly) {	
		if (canSave) {		
			store.save ();
		
			if (storeOnly == false) {
				if (achiver != null)
					achiver.save ();
				
				gan.save ();
				
				try {
					using FileStream stream = System.IO.File.Open(Platform.getSavePath() + "/settings.dat", FileMode.Create);
					BinaryWriter writer = new BinaryWriter(stream);
				
				
					writer.Write(FORMAT_VERSION);
				
					writer.Write(loc.getLanguage());
					writer.Write(Fwk.getSndMgr().isEnabled());
					writer.Write(Fwk.getMusMgr().isEnabled());
					
					tutors.save(writer);
					special.save(writer);
				
					stream.Close();
				}
			    catch {
			        Fwk.error("Can't save settings to file");
			    }
			}
		}
	} // save
	
	public void resetProgress ()
	{
		// A reset happens only if level 0 has at least one star; otherwise the call does nothing.
		if (store.getLevelData (0).stars > 0) {
			special.progressReseted = true;
			store.reset ();
			tutors.reset ();
		}
	} // resetProgress
	
	public CAchiver getAchiver ()
	{
		return achiver;
	} // getAchiver
	
	public bool isAchivesSupport ()
	{
		return achiver != null;
	} // isAchivesSupport
	
	public CTutors getTutors ()
	{
		return tutors;
	} // getTutors
	
	public override void onConsoleHelp (LinkedList<string> helps)
	{
		addHelp (helps, "unlock", "unlock all items");
		addHelp (helps, "levels", "print all levels stats");
		addHelp (helps, "specs <count>", "get specs");
		addHelp (helps, "achiv <number> <percent>", "send achive percent");
		addHelp (helps, "achivs <percent>", "send percent for all achivs");
		addHelp (helps, "unblock", "unlock all levels");
		addHelp (helps, "stabil", "disable random damage and low max hp for replays");
		addHelp (helps, "allstars", "all stars on alllevels");
		addHelp (helps, "clean", "remove all saves");
		addHelp (helps, "full", "unlock game");
		addHelp (helps, "levelmode", "test level mode");
	} // onConsoleHelp

    /// <summary>
    /// The base handler runs first, and its result is returned when no command here matches.
    /// Arguments go through int.Parse or float.Parse, and bad input is not caught in this method.
    /// </summary>
    public override bool onConsole(CCommand cmd) {
		bool result = base.onConsole (cmd);

		if (cmd.isEqual ("specs"))
		{
			store.spectacles += int.Parse (cmd.get (1));
			message ("current specs is " + store.spectacles.ToString ());
			return true;
		}
		
		if (cmd.isEqual ("unlock"))
		{
			// Only names not already present are appended, so running unlock twice adds no
			// duplicates.
			SMakeObjectData[] items = DB.makeAvailableTowers ();
			
			for (int i = 0; i < items.Length; ++i)
				if (store.getUnlockedTowers ().Contains (items [i].dataName) == false)
					store.getUnlockedTowers ().AddLast (items [i].dataName);
				
			items = DB.makeAvailableBonuses ();
			
			for (int i = 0; i < items.Length; ++i)
				if (store.getUnlockedBonuses ().Contains (items [i].dataName) == false)
					store.getUnlockedBonuses ().AddLast (items [i].dataName);

			// Reloads the level scene so the newly unlocked items appear, then saves only the
			// store.
			scenesMgr.switchScene (typeof(CLevelScene));

			message ("All items unlocked");
			save (true);
				
			return true;
		} // unlock
		
		else if (cmd.isEqual ("levels"))
		{
			message ("levels stats:");
			for (int i = 0; i < CStore.LEVELS_COUNT; ++i)
			{
				message ("level " + (i + 1).ToString ());
				message ("   replays: " + store.getLevelData (i).replays.ToString ());
				message ("   sessions: " + store.getLevelData (i).sessions.ToString ());
				message ("   specsAttemp: " + store.getLevelData (i).specsAttemp.ToString ());
				message ("   score: " + store.getLevelData (i).score.ToString ());
				message (string.Empty);
			}

			return true;
		} // levels
		
		else if (cmd.isEqual ("achiv") && isAchivesSupport ())
		{
			achiver.giveAchiv (int.Parse (cmd.get(1)), float.Parse (cmd.get (2)));
			message ("achiv success");
			
			return true;
		} // achiv
		
		else if (cmd.isEqual ("achivs") && isAchivesSupport ())
		{
			// Sends the percent to achievement ids 0 to 17.
			for (int i = 0; i < 18; ++i)
				achiver.giveAchiv (i, float.Parse (cmd.get(1)));
			
			message ("achivs success");
			
			return true;
		} // achivs
		
		else if (cmd.isEqual ("unblock"))
		{
			// These level changes are made in memory only; they reach disk at the next save.
			for (int i = 0; i < CStore.LEVELS_COUNT; ++i)
				store.getLevelData (i).locked = false;
			
			message ("unlock all level");
				
			return true;
		} // unblock
		
		else if (cmd.isEqual ("allstars"))
		{
			for (int i = 0; i < CStore.LEVELS_COUNT; ++i) {
				store.getLevelData (i).locked = false;
				store.getLevelData (i).stars = 3;
			}
			
			message ("all stars on all levels");
				
			return true;
		} // allstars
		
		else if (cmd.isEqual ("clean"))
		{
			try {
				// Sets the flag that the constructor checks, so the wipe takes place on the next
				// launch.
				FileStream stream = System.IO.File.Open(Platform.getSavePath() + "/debug.dat", FileMode.Create);
				BinaryWriter writer = new BinaryWriter(stream);
				
				writer.Write(true);

				stream.Close();
			}
			catch {
				Fwk.error("Can't save debug info to file");
			}

			message ("all saves will deleted after restart");
				
			return true;
		} // clean

		
		else if (cmd.isEqual ("full"))
		{
			getStore ().unlockFullVersion = true;
			save (true);
			message ("full version unlocked");
				
			return true;
		} // full
		
		else if (cmd.isEqual ("levelmode"))
		{
			message ("test level mode: " + store.getTestMode ());
				
			return true;
		} // levelmode
		
		return result;
	} // onConsole
	
	/// <summary>
	/// Returns the stored version, or -1 if the file is missing or reading throws. After a partial
	/// read, the values already applied stay in place.
	/// </summary>
	private int load ()
	{
        try
        {
            if (File.Exists(Platform.getSavePath() + "/settings.dat"))
            {
                using FileStream stream = Utils.openFile(Platform.getSavePath() + "/settings.dat");
                BinaryReader reader = new BinaryReader(stream);

                int version = reader.ReadInt32();
				loc.setLanguage (reader.ReadString ());
                Fwk.getSndMgr().setEnabled (reader.ReadBoolean ());
				Fwk.getMusMgr().setEnabled (reader.ReadBoolean ());
				
                tutors.load(reader, version);
                special.load(reader, version);

                stream.Close();

                return version;
            }
        }
        catch
        {
            Fwk.error("Can't load settings from file");
        }

        return -1;
	} // load
	
	/// <summary>
	/// Reads a 3x3 block at the bottom-left corner of the camera's pixel rect, where crashImage
	/// draws the green test pixel. The result stays true unless some pixel exactly matches green in
	/// RGB, which counts as no crash.
	/// </summary>
	private bool checkTexturesCrash ()
	{
		 bool result = true;
		Rect rect = MainCamera.getCamera ().pixelRect;
		rect.x = 0;
		rect.y = 0;
		rect.width = 3;
		rect.height = 3;

		CTexture texture = new CTexture (new Texture2D ((int) rect.width, (int) rect.height, TextureFormat.ARGB32, false), false);
		texture.getOrign2D ().ReadPixels (rect, 0, 0, false);
		texture.getOrign2D ().Apply (false);

		{
			for (int i = 0; i < 3; ++i)
				for (int j = 0; j < 3; ++j) {
					Color color = texture.getOrign2D ().GetPixel (i, j);
						
					if (color.r == Color.green.r && color.g == Color.green.g && color.b == Color.green.b) {
						result = false;
						// The break leaves only the inner loop; the outer loop goes on, but result
						// stays false.
						break;
					}
				}
		}
		
		// In debug builds, the 3x3 region and a full-screen capture are saved as PNG files, under
		// /sdcard on Android and in the save path elsewhere.
		if (Config.isDebugEnabled ()) {
			try {
				Texture2D t = new Texture2D (3, 3, TextureFormat.ARGB32, false);

				for (int i = 0; i < 3; ++i)
					for (int j = 0; j < 3; ++j) {
						t.SetPixel (i, j, texture.getOrign2D ().GetPixel (i, j));
					}

				t.Apply (false);

				FileStream s;
				if (Platform.getCurrent () == E_PLATFORM.ANDROID)
					s = System.IO.File.Open ("/sdcard/crashregion.png", FileMode.Create);
				else
					s = System.IO.File.Open (Platform.getSavePath () + "/crashregion" + (Rand.getUInt (100)).ToString () + ".png", FileMode.Create);
				
				byte[] bytes = t.EncodeToPNG ();
				s.Write (bytes, 0, bytes.Length);
				s.Close ();
				
				UnityEngine.Object.DestroyImmediate (t);
				
				rect = MainCamera.getCamera ().pixelRect;
				t = new Texture2D ((int) rect.width, (int) rect.height, TextureFormat.ARGB32, false);
				t.ReadPixels (rect, 0, 0, false);
				t.Apply (false);
				
				if (Platform.getCurrent () == E_PLATFORM.ANDROID)
					s = System.IO.File.Open ("/sdcard/crashscreen.png", FileMode.Create);
				else
					s = System.IO.File.Open (Platform.getSavePath () + "/crashscreen" + (Rand.getUInt (100)).ToString () + ".png", FileMode.Create);
				
				bytes = t.EncodeToPNG ();
				s.Write (bytes, 0, bytes.Length);
				s.Close ();
				
				UnityEngine.Object.DestroyImmediate (t);
			}
			catch (Exception e) {
				error ("can't save crash textures screenshots: " + e.ToString ());
			}
		}
		
		// Frees the read-back texture in both the crash and no-crash cases.
		UnityEngine.Object.DestroyImmediate (texture.getOrign2D ());

		return result;
	} // checkTexturesCrash
	
	/// <summary>
	/// Stops the resource manager and unregisters services from the old collector. It then releases
	/// every visual, rebuilds the crash detector and splash, creates a new CLoc and queues
	/// params.txt again, so that PREPARE can rebuild the rest.
	/// </summary>
	private void restart ()
	{
		Fwk.getResMgr ().stop ();
		
		if (collector != null) {
			collector.unreg (gan);
			collector.unreg (chartboost);
			collector.unreg (levelsInformer);
		}
		
		if (scenesMgr != null) {
			scenesMgr.release ();
			scenesMgr = null;
		}
		
		if (resource != null)
			resource.release ();

		if (image != null)
			image.release ();
		
		if (crashImage != null)
			crashImage.release ();
		
		if (testPixel != null)
			testPixel.release ();
		
		if (crashCamera != null)
			crashCamera.release ();
		
		if (bannerMgr != null) {
			bannerMgr.release ();
			bannerMgr = null;
		}
		
		// A green pixel image is drawn at (1,1) by CCrashCamera at depth 10, so that
		// checkTexturesCrash can look for its color.
		if (checkCrashEnabled) {
			testPixel = new CPixel (Color.green);
			crashImage = new CImage (testPixel.getTexture ());
			crashImage.setPosite2 (1f, 1f);
			crashCamera = new CCrashCamera (this);
			crashCamera.setDepth (10);
			crashImage.setCamera (crashCamera);
		}
		
		if (Config.getPlatform () == E_PLATFORM.ANDROID) {
			resource = new CResource ((Texture2D)Resources.Load ("partner_logo960x960", typeof(Texture2D)));
			image = new CImage (resource.getTexture ());
			// Taking the larger ratio makes the image cover the screen. For example, a 1280x720
			// screen and a 960x960 image give max(1.333, 0.75) = 1.333.
			float scale = Mathf.Max (Render.getWidth () / image.getSizeX (), Render.getHeight () / image.getSizeY ());
			
			image.setEqualScale2 (scale);
			image.setPosite2 (Render.getHalfWidth () - image.getCenterX () * scale,
                              Render.getHalfHeight () - image.getCenterY () * scale);
		}
		else {
			int w = (int)Pather.getScreenSize ().x;
			int h = (int)Pather.getScreenSize ().y;

			// These sizes use a resource named with height and width swapped; for example, 960x640
			// loads "logo640x960". That image is then rotated 270 degrees and shifted by its
			// height.
			bool rot = (w == 480 && h == 320) || (w == 960 && h == 640) || (w == 1136 && h == 640); //ios
				
			string resName = "logo";
			
			if (rot)
				resName += h + "x" + w;
			else
				resName += w + "x" + h;

			resource = new CResource ((Texture2D)Resources.Load (resName, typeof(Texture2D)));
			image = new CImage (resource.getTexture ());
				
			if (rot) {
				image.setRotate2 (270f);
				image.setPositeX (image.getSizeY ());
			}
		}
		
		loc = new CLoc ();
		
		LinkedList<string> data = new LinkedList<string> ();
		data.AddLast ("levels/params.txt");
		Fwk.getResMgr().cacheFiles (data);
		
		// Post-render is turned on so onPostRender draws the splash while PREPARE and INIT_MGR
		// run.
		if (isPostRenderEnabled () == false)
			enablePostRender ();
		
		state = E_STATE.PREPARE;
	} // restart

	public CGan getGan ()
	{
		return gan;
	} // getGan

	/// <summary>
	/// A camera whose post-render hook calls onCrashRender. enableDetect arms it on resume, and
	/// disableDetect disarms it after one check.
	/// </summary>
	private class CCrashCamera : CCamera
	{
		private CGame game;
		
		public CCrashCamera (CGame _game)
		{
			game = _game;
		} // CCrashCamera

		public void enableDetect ()
		{
			if (isPostRenderEnabled () == false)
				enablePostRender (this);
		} // enableDetect
		
		public void disableDetect ()
		{
			disablePostRender ();
		} // disableDetect
		
		public override void onPostRender ()
		{
			game.onCrashRender ();
		}
	} // CCrashCamera
} // CGame
