/*
 * Static hub that builds the framework's services in a fixed order, hands them out through
 * getters, routes log calls and releases the services again. startInit must run first: until it
 * sets ready, error, warning, message, debugle and makeException store records in tmpRecords, and
 * startInit replays those records into the console and logger once both exist. Config is loaded
 * before anything else because the choice between the debug and release logger and console depends
 * on it. The starter for the main type is created last and updated once.
 */
using UnityEngine;
using System.Collections.Generic;


public class Fwk
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static long startTime;
	private static IConsole console;
	private static CMaterialsMgr matMgr;
	private static CMonoTouch monoTouch;
	private static CMeshesMgr meshMgr;
	private static CResourcesMgr resMgr;
	private static CStarter starter;
	private static CSoundsMgr sndMgr;
	private static CMusicMgr musMgr;
	private static ILogger logger;
	private static CStatistics stats;
	private static CGesturesMgr gestMgr;
	/// <summary>
	/// Set by the first makeException call and never cleared in this class, so later exceptions are
	/// ignored and isExceptionExists stays true.
	/// </summary>
	private static bool exception;
	private static IGraphics baseGraphics;
	/// <summary>
	/// False until startInit has built the logger and console and flushed the buffer; each log call
	/// checks it to choose between direct output and buffering.
	/// </summary>
	private static bool ready = false;
	/// <summary>
	/// Holds records that arrive before ready. It is created at the start of startInit and set to
	/// null once its records are replayed.
	/// </summary>
	private static LinkedList<CRecord> tmpRecords;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void startInit(System.Type mainType, System.Type userConfigType)
	{
		ready = false;

		tmpRecords = new LinkedList<CRecord>();

		startTime = System.DateTime.Now.Ticks;

		// 1. Config
		Config.init();
		Config.load(userConfigType);

		// 2. Logger
		if (!Config.isCorrect() || Config.isDebugEnabled()) logger = new CDebugLogger();
		else logger = new CReleaseLogger();

		// 3. Render
		Render.init();

		// 4. Main camera
		MainCamera.init(-1.0f);

		// 5. Pather
		Pather.init();

		// 6. Touch
		monoTouch = new CMonoTouch();

		// 7. Console
		if (!Config.isCorrect() || Config.isDebugEnabled()) {
			console = new CDebugConsole();
			
			// Reported through error while ready is still false, so it is buffered and shown once
			// the buffer is flushed.
			if (!Config.isCorrect()) error("Error load config file. Please reinstall application or set configuration (Menu->Building) if you using Editor.");
		} else {
			console = new CReleaseConsole();
		}
		

		// 8. Statistics
		stats = new CStatistics();

		// 9. Materials manager
		matMgr = new CMaterialsMgr();

		// 10. Meshes manager
		meshMgr = new CMeshesMgr();

		// 11. Resources manager
		resMgr = new CResourcesMgr();

		// 12. Sounds manager
		sndMgr = new CSoundsMgr();

		// 13. Music manager
		musMgr = new CMusicMgr();

		// 14. Gestures manager
		gestMgr = new CGesturesMgr();

		// 15. Plugins
		Plugins.init();

		// On Android, a screen outside 460..1920 wide or 300..1080 high shows a plugin message and
		// returns early. Graphics, the flush and the starter are then skipped and ready stays
		// false, so later log calls keep buffering.
		if (Platform.getCurrent()==E_PLATFORM.ANDROID)
		if (Render.getHeight()<300.0f || Render.getHeight()>1080.0f ||
			Render.getWidth()<460.0f || Render.getWidth()>1920.0f) {

			Plugins.getAndroidMessage().showMessage();
			return;
		}

		// 16. Graphics
		baseGraphics = new CBaseGraphics();



		// The init time is printed only when the config loaded and lists an init_time command.
		if (Config.isCorrect())
		if (Config.getCommands().Find("init_time")!=null) {

			// Ticks are 100 ns, so dividing by 10e6 (ten million) gives seconds; 25,000,000 ticks
			// gives 2.5.
			float time = (float)((System.DateTime.Now.Ticks - startTime) / 10e6);
			console.addMessage("Framework init time - " + time);
		}

		// Replays buffered records in the order they arrived. MESSAGE records go only to the
		// console, matching message(). Without a console, records are printed through Unity
		// instead.
		for (LinkedListNode<CRecord> n=tmpRecords.First; n!=null; n=n.Next) {

			if (console!=null) console.addRecord(n.Value.type, n.Value.str);
			else MonoBehaviour.print(n.Value.type + ": " + n.Value.str);

			if (n.Value.type!=E_RECORD.MESSAGE)
			if (logger!=null) logger.addRecord(n.Value.type, n.Value.str);
		}

		tmpRecords = null;

		// ready is set before the starter is created, so records from its first update go straight
		// to the logger and console.
		ready = true;

		// X. Starter
		starter = new CStarter(mainType);
		starter.onUpdate();
	}

	public static void release()
	{
		// The starter is released first. The null check covers the Android early return, which
		// skips creating it.
		if (starter!=null) starter.release();


		Plugins.release();
		matMgr.release();
		meshMgr.release();
		resMgr.release();
		musMgr.release();
		sndMgr.release();
		stats.release();
		gestMgr.release();

		console.release();
		monoTouch.release();
		logger.release();

		MainCamera.release();
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void makeException(System.Exception e)
	{
		// Only the first exception is recorded; later calls return without logging or rethrowing.
		if (!exception) {

			exception = true;

			if (ready) {

				if (logger!=null) logger.addException(e);
				if (console!=null) console.addException(e);

			} else tmpRecords.AddLast(new CRecord(E_RECORD.EXCEPTION, e.ToString()));

			// In the editor, or when debug is disabled, the recorded exception is rethrown,
			// provided the config loaded. In a debug build on a device it is only logged.
			if (Platform.getCurrent()==E_PLATFORM.EDITOR || !Config.isDebugEnabled()) if (Config.isCorrect()) throw e;
		}
	}

	public static void error(System.Object obj)
	{
		if (ready) {

			if (logger!=null) logger.addError(obj);
			if (console!=null) console.addError(obj);

		} else {

			// A null object is stored as the text "(null)" so the replay in startInit always has a
			// string to print.
			if (obj!=null) tmpRecords.AddLast(new CRecord(E_RECORD.ERROR, obj.ToString()));
			else tmpRecords.AddLast(new CRecord(E_RECORD.ERROR, "(null)"));
		}
	}

	public static void warning(System.Object obj)
	{
		if (ready) {

			if (logger!=null) logger.addWarning(obj);
			if (console!=null) console.addWarning(obj);

		} else {

			if (obj!=null) tmpRecords.AddLast(new CRecord(E_RECORD.WARNING, obj.ToString()));
			else tmpRecords.AddLast(new CRecord(E_RECORD.WARNING, "(null)"));
		}
	}

	public static void message(System.Object obj)
	{
		if (ready) {

			// Messages go to the console only, never to the logger.
			if (console!=null) console.addMessage(obj);

		} else {

			if (obj!=null) tmpRecords.AddLast(new CRecord(E_RECORD.MESSAGE, obj.ToString()));
			else tmpRecords.AddLast(new CRecord(E_RECORD.MESSAGE, "(null)"));
		}
	}

	public static void debugle(System.Object obj)
	{
		if (ready) {

			if (logger!=null) logger.addDebugle(obj);
			if (console!=null) console.addDebugle(obj);

		} else {

			if (obj!=null) tmpRecords.AddLast(new CRecord(E_RECORD.DEBUGLE, obj.ToString()));
			else tmpRecords.AddLast(new CRecord(E_RECORD.DEBUGLE, "(null)"));
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static bool isExceptionExists()
	{
		return exception;
	}

	public static IConsole getCsl()
	{
		return console;
	}

	public static CResourcesMgr getResMgr()
	{
		return resMgr;
	}

	public static CMaterialsMgr getMatMgr()
	{
		return matMgr;
	}

	public static CMonoTouch getTouch()
	{
		return monoTouch;
	}

	public static CMeshesMgr getMeshMgr()
	{
		return meshMgr;
	}

	public static CSoundsMgr getSndMgr()
	{
		return sndMgr;
	}

	public static CMusicMgr getMusMgr()
	{
		return musMgr;
	}

	public static ILogger getLog()
	{
		return logger;
	}

	public static IGraphics getGraphics()
	{
		return baseGraphics;
	}

	public static CStatistics getStats()
	{
		return stats;
	}

	public static CGesturesMgr getGest()
	{
		return gestMgr;
	}

	public static void quit()
	{
		// Does nothing if startInit has not created the starter.
		if (starter!=null) starter.quit();
	}
}
