using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Plays the game as its player does: the host as a child process on a temporary copy of Assets/,
/// fed a command script. Saves stay in the copy's Save/ folder between runs of one instance.
/// </summary>
public class HostRun
{
	public readonly string root;
	public string output = "";

	public HostRun(Action<string> prepare = null)
	{
		string source = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(source, "Assets", "StreamingAssets"))) source = Path.GetDirectoryName(source);
		root = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		copy(Path.Combine(source, "Assets"), Path.Combine(root, "Assets"));
		// The config points the banner at stubs/banner, relative to the working folder.
		copy(Path.Combine(source, "stubs", "banner"), Path.Combine(root, "stubs", "banner"));
		if (prepare != null) prepare(Path.Combine(root, "Assets", "StreamingAssets"));
	}

	// Runs the host with the script and returns what it printed.
	public string play(string script)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + Path.Combine(root, "Assets") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.WorkingDirectory = root;
		using (Process process = Process.Start(info)) {
			process.StandardInput.Write(script.Replace("\t", ""));
			process.StandardInput.Close();
			output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
		}
		return output;
	}

	public string savePath(string name) { return Path.Combine(root, "Save", name); }

	public string config(string key, string value)
	{
		string path = Path.Combine(root, "Assets", "StreamingAssets", "config.ini");
		string[] lines = File.ReadAllLines(path);
		for (int i = 0; i < lines.Length; i++)
			if (lines[i].Split('=')[0].Trim() == key) lines[i] = key + " = " + value;
		File.WriteAllLines(path, lines);
		return path;
	}

	private static void copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from)) copy(d, Path.Combine(to, Path.GetFileName(d)));
	}
}
