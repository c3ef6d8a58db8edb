/*
 * Detects the running platform once, in the static constructor, and records input support, the
 * path separator, base directories for resources, saves and cache, a local URL prefix and a few
 * tuning values. The public methods only read these fields, except updateSavePath and correctPath.
 * C# runs the static constructor before any member is first used, so every getter sees finished
 * values. The directory strings are normalised to the platform separator at the end of
 * construction.
 */
using UnityEngine;
using System.IO;

	// Platform manager
	public static class Platform {
		
	#region PATHS
		
		public static string getResourcesPath () {
			return resourcesPath;
		}
		
		public static string getSavePath () {
			return savePath;
		}
		
		public static bool isAntiStretch () {
			return antiStretch;
		}
		
		public static string getWWWLocalPrefix () {
			return wwwLocalPrefix;
		}
		
		public static bool isSupportTouch () {
			return touchInput;
		}
		
		public static bool isSupportMouse () {
			return mouseInput;
		}
		
		public static E_PLATFORM getCurrent () {
			return curPlatform;
		}
		
		public static float getFingerSize () {
			return fingerSize;	
		}
		
		public static bool isCacheSupported () {
			return cacheSupported;
		}
		
		public static string getCachePath () {
			return cachePath;
		}
		
		public static char getSlash () {
			return slash;
		}
		
		/// <summary>
		/// Turns both separator kinds into the platform one, so on Windows "a/b\c" becomes "a\b\c".
		/// </summary>
		public static string correctPath (string path) {
			path = path.Replace( '\\', slash );
			return path.Replace( '/', slash );
		}
		
		public static bool isMultiThreading () {
			return multiThreading;
		}
		
		public static void updateSavePath (string path) {
			savePath = path;
		}
		
		public static bool checkIOS6 () {
			// Returns true only when "6" appears in the OS string and no other number from 1 to 19
			// appears before that position, so "6" is the major version. For example, "iPhone OS 6.1"
			// returns true, and "iPhone OS 7.0.6" returns false because "7" comes first.
			int index = SystemInfo.operatingSystem.IndexOf( "6" );
			if (index >= 0) {
				for (int i = 1; i < 20; i++)
				{
					if (i != 6) {
						int at = SystemInfo.operatingSystem.IndexOf( i.ToString() );
						if (at >= 0 && at < index) {
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}
		
		static Platform() {
			
			#region INPUT 
			if (Application.platform == RuntimePlatform.WindowsPlayer || 
				Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.OSXPlayer || 
				Application.platform == RuntimePlatform.OSXWebPlayer ||
				Application.platform == RuntimePlatform.WindowsWebPlayer ) { 
				mouseInput = true;
			} else {
				mouseInput = false;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.Android) { 
				touchInput = true;
			} else {
				touchInput = false;
			}
	        Input.multiTouchEnabled = false;
			
	 		// Windows targets get backslash paths and the antiStretch flag that the mesh UV code
	 		// reads.
	 		if (Application.platform == RuntimePlatform.WindowsPlayer || 
				Application.platform == RuntimePlatform.WindowsWebPlayer ||
				Application.platform == RuntimePlatform.WindowsEditor) {
				antiStretch = true;
				slash = '\\';
			} else {
				antiStretch = false;
				slash = '/';
			}
			#endregion
			
			#region PATHS
			
		#region SAVE PATH
			savePath = Application.dataPath;
			// On iOS everything after the folder that holds the .app bundle is cut off: walking
			// back from ".app" to the previous '/' turns "/x/y/Game.app/Data" into
			// "/x/y/Documents".
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				int index = savePath.IndexOf( ".app" );

				do {
					index--;
				} while (savePath[index] != '/');
				
				savePath = savePath.Substring( 0, index + 1 ) + "Documents";
			} else if (Application.platform == RuntimePlatform.Android) { 
				savePath = Application.persistentDataPath; 
			} else if (Application.platform == RuntimePlatform.OSXEditor || 
					   Application.platform == RuntimePlatform.WindowsEditor) {
				// In the editor dataPath ends in the project's Assets folder, so saves go to a
				// Save folder beside it, created when missing.
				int index = savePath.LastIndexOf( "/Assets" );
				savePath = savePath.Substring( 0, index ) + "/Save";
				if (!Directory.Exists( savePath )) {
					Directory.CreateDirectory( savePath ); 
				}
			}
		#endregion
			
		#region RESOURCES PATH
			// Platforms without a branch below keep an empty resources path.
			resourcesPath = string.Empty;
			if (Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.OSXPlayer ||
				Application.platform == RuntimePlatform.WindowsEditor) {
				resourcesPath = Application.dataPath + "/StreamingAssets";	
			} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
				resourcesPath = Application.dataPath + "/StreamingAssets";		
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) { 
				resourcesPath = Application.dataPath + "/Raw";
			} else if (Application.platform == RuntimePlatform.Android) { 
				resourcesPath = Application.dataPath + "!/assets";
			} else if (Application.platform == RuntimePlatform.WindowsWebPlayer || 
					   Application.platform == RuntimePlatform.OSXWebPlayer) {
				resourcesPath = Application.dataPath + "/StreamingAssets";		
				Fwk.error( resourcesPath );
				// Drops the first eight characters of the web player's path; the logging calls on
				// either side print it before and after.
				resourcesPath = resourcesPath.Substring( 8, resourcesPath.Length - 8 );
				Fwk.error( resourcesPath );
			}
		#endregion
				
		#region WWW
			if (Application.platform == RuntimePlatform.Android) { 
				wwwLocalPrefix = "jar:file://";
			} else if (Application.platform == RuntimePlatform.WindowsWebPlayer || 
					   Application.platform == RuntimePlatform.OSXWebPlayer) {
				wwwLocalPrefix = "file://";
			} else {
				wwwLocalPrefix = "file://";
			}
		#endregion
			
		#region PLATFORM 
			// Follows the runtime platform; players without a branch of their own count as PC.
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) curPlatform = E_PLATFORM.EDITOR;
			else if (Application.platform == RuntimePlatform.Android) curPlatform = E_PLATFORM.ANDROID;
			else if (Application.platform == RuntimePlatform.IPhonePlayer) curPlatform = E_PLATFORM.IOS;
			else curPlatform = E_PLATFORM.PC;
			// Web players get no cache. iOS, Android and the editor build the cache folder the way
			// the save folder is built, with Cache in place of Documents or Save, and standalone
			// players use dataPath as it is.
			if (Application.platform == RuntimePlatform.WindowsWebPlayer || 
				Application.platform == RuntimePlatform.OSXWebPlayer) {
				cacheSupported = false;
				cachePath = string.Empty;
			} else {
				cacheSupported = true;
				cachePath = Application.dataPath;
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					int index = cachePath.IndexOf( ".app" );
	
					do {
						index--;
					} while (cachePath[index] != '/');
					
					cachePath = cachePath.Substring( 0, index + 1 ) + "Cache";
	                                                          
				} else if (Application.platform == RuntimePlatform.Android) { 
					cachePath = Application.persistentDataPath + "/Cache";
				} else if (Application.platform == RuntimePlatform.OSXEditor || 
						   Application.platform == RuntimePlatform.WindowsEditor) {
					int index = cachePath.LastIndexOf( "/Assets" );
					cachePath = cachePath.Substring( 0, index ) + "/Cache";
					if (!Directory.Exists( cachePath )) {
						Directory.CreateDirectory( cachePath ); 
					}
				}
			}
			// Android uses 100, and every other platform uses 5.
			fingerSize = 5;
			if (Application.platform == RuntimePlatform.Android) {
				fingerSize = 100;	
			}
			multiThreading = true;
			
		#endregion
			// These run last, after slash is set, so all three stored directories use one
			// separator throughout.
			resourcesPath = correctPath( resourcesPath );
			savePath = correctPath( savePath );
			cachePath = correctPath( cachePath );
			#endregion
		}
		
	#endregion	
		
	#region VARIABLES
		
		private static string resourcesPath;
		private static string savePath; 
		private static string wwwLocalPrefix; 
		private static string cachePath;
		
		private static bool touchInput;
		private static bool mouseInput;
		private static bool multiThreading;
		
		private static float minTouchRadius;

		private static bool antiStretch; 
		private static float fingerSize;
		private static E_PLATFORM curPlatform;
		private static bool cacheSupported;
		private static char slash;

	#endregion
}
