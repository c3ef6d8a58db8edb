// Stand-in of the Unity engine (UnityEngine): application, screen, time, system info and log.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		// The editor on a Mac: the branch of Platform that takes its paths from dataPath.
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }
		public static string dataPath { get; internal set; }
		/// <summary>
		/// This stub gives a Save folder beside dataPath, unlike Unity, which uses a
		/// platform-specific folder.
		/// </summary>
		public static string persistentDataPath { get { return System.IO.Path.GetDirectoryName (dataPath) + "/Save"; } }

		internal static bool quitting;

		/// <summary>
		/// This stub only prints the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
		/// <summary>
		/// This stub only sets a flag, unlike Unity, which closes the running player.
		/// </summary>
		public static void Quit () { quitting = true; }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static int sleepTimeout { get; set; } = -2;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
		public static string deviceUniqueIdentifier {
			get { return Convert.ToHexString (System.Security.Cryptography.SHA1.HashData (System.Text.Encoding.UTF8.GetBytes (Environment.MachineName))).ToLowerInvariant (); }
		}
		public static string deviceModel { get { return "stand-in"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString (); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// A fixed amount in this stub, unlike Unity, which reports the device's real memory.
		/// </summary>
		public static int systemMemorySize { get { return 1024; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine (message); }
	}
}
