// Does the Unity player's part: starts the game on the stand-in engine and drives its frames and
// input from commands on standard input.
//
//   dotnet run --project host [ASSETS] [--size WxH] < play.txt
//
// ASSETS is the game's Assets folder (default: the nearest "Assets" folder in or above the working
// folder); the screen is 960x640 unless --size gives another. Frames run as fast as they can; each
// is 1/30 s of game time. Commands, one a line (coordinates are screen pixels, origin bottom-left):
//   wait S               run S seconds (S*30 frames)
//   click X Y            move to X,Y, press, release (a frame each)
//   drag X1 Y1 X2 Y2     press at X1,Y1, move to X2,Y2 over 10 frames, release
//   key NAME             press a key by its KeyCode name (Escape is the Back key)
//   type TEXT            type the characters of TEXT
//   pause / resume       OnApplicationPause(true) / (false); no frames run while paused
//   screen               print what the last frame drew
//   quit                 OnApplicationQuit, then exit
// At the end of the commands it quits too. With no commands (input not redirected, or empty) it
// runs until the game calls Application.Quit. It also ends once the game calls Application.Quit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main (string[] args)
	{
		string assets = null;
		int width = 960, height = 640;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--size") {
				string[] wh = args[++i].Split ('x');
				width = int.Parse (wh[0]);
				height = int.Parse (wh[1]);
			}
			else assets = args[i];
		}
		if (assets == null) {
			for (DirectoryInfo dir = new DirectoryInfo (Directory.GetCurrentDirectory ()); dir != null && assets == null; dir = dir.Parent)
				if (Directory.Exists (Path.Combine (dir.FullName, "Assets"))) assets = Path.Combine (dir.FullName, "Assets");
			if (assets == null) {
				Console.Error.WriteLine ("no Assets folder found");
				return 1;
			}
		}

		Player.init (Path.GetFullPath (assets).TrimEnd ('/'), width, height);
		new GameObject ("Main").AddComponent<ComStart> ();

		bool commands = false;
		string line;
		while (Console.IsInputRedirected && (line = Console.ReadLine ()) != null) {
			string[] w = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			commands = true;
			bool alive = true;
			switch (w[0]) {
			case "wait":
				alive = run (Math.Max (1, (int) Math.Round (num (w[1]) * 30)));
				break;
			case "click":
				Player.setMouse (num (w[1]), num (w[2]), false);
				alive = run (1);
				Player.setMouse (num (w[1]), num (w[2]), true);
				alive = alive && run (1);
				Player.setMouse (num (w[1]), num (w[2]), false);
				alive = alive && run (1);
				break;
			case "drag":
				Player.setMouse (num (w[1]), num (w[2]), false);
				alive = run (1);
				for (int i = 0; i <= 10 && alive; i++) {
					Player.setMouse (num (w[1]) + (num (w[3]) - num (w[1])) * i / 10, num (w[2]) + (num (w[4]) - num (w[2])) * i / 10, true);
					alive = run (1);
				}
				Player.setMouse (num (w[3]), num (w[4]), false);
				alive = alive && run (1);
				break;
			case "key":
				Player.pressKey (Enum.Parse<KeyCode> (w[1], true));
				alive = run (2);
				break;
			case "type":
				Player.typeText (line.Trim ().Substring (4).TrimStart ());
				alive = run (1);
				break;
			case "pause":
				Player.pause (true);
				break;
			case "resume":
				Player.pause (false);
				alive = run (1);
				break;
			case "screen":
				Console.WriteLine (Player.getScreen ());
				break;
			case "quit":
				alive = false;
				break;
			default:
				Console.Error.WriteLine ("unknown command: " + line);
				break;
			}
			if (!alive) break;
		}
		if (!commands)
			while (run (1)) { }

		Player.quit ();
		Console.Out.Flush ();
		return 0;
	}

	// Runs n frames; false once the game has asked to quit.
	private static bool run (int n)
	{
		for (int i = 0; i < n; i++) {
			Player.frame ();
			if (Player.isQuitting ()) return false;
		}
		return true;
	}

	private static float num (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }
}
