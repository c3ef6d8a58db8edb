/*
 * Turns resource file names into full paths by placing them under a platform base directory and
 * substituting tokens. Registered pairs are applied first, then "@x@" becomes a chosen screen size
 * such as "1024x768", and "@x" becomes a chosen gameplay size such as "640x". init picks both
 * sizes from configured lists against the current render size. init must run before any path call,
 * because the substitution loop enumerates the pair dictionary that init creates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

	// Path operations
	public static class Pather {
		
	#region OPTIONS

		/// <summary>
		/// A zero result from calcOptimal leaves the matching token string null, and that token
		/// then stays untouched in names.
		/// </summary>
		public static void init () {
			replaces = new Dictionary<string, string>();
			screenSize = calcOptimal( Config.getScreenSizes() );
			if (screenSize.x > 0 && screenSize.y > 0) {
				screenReplace = ((int)screenSize.x) + "x" + ((int)screenSize.y);
			}
			gameplaySize = calcOptimal( Config.getGameplaySizes() );
			if (gameplaySize > 0) {
				resReplace = ((int)gameplaySize) + "x";
			}
			Fwk.debugle( "screenReplace " + screenReplace ); 	
			Fwk.debugle( "resReplace " + resReplace ); 	
		}
		
	
		public static string getPath (string fileName) {
			// Substitution runs on the bare name and again on the joined path, so tokens inside
			// the base directory are replaced too. getLocalPath builds the same path.
			return getReplaceFileName( Platform.getResourcesPath() + "/" + getReplaceFileName( fileName ) );
		}
		
		public static string getLocalPath (string fileName) {
			return getReplaceFileName( Platform.getResourcesPath() + "/" + getReplaceFileName( fileName ) );
		}
		
		public static string getDownloadPath (string fileName) {
			return getReplaceFileName( Config.getParams().downloadPath + "/" + getReplaceFileName( fileName ) ); 
		}
		
		public static string getCachePath (string fileName) {
			return getReplaceFileName( Platform.getCachePath() + "/" + getReplaceFileName( fileName ) ); 
		}
		
		public static Vector2 getScreenSize () {
			return screenSize;
		}
		
		public static float getGameplaySize () {
			return gameplaySize;
		}
		
		public static void addReplace (string source, string result) {
			replaces[source] = result;
		}
		
		public static void removeReplace (string source) {
			if (replaces.ContainsKey(source)) {
				replaces.Remove( source );
			}
		}
		
		public static string getReplace (string replace) {
			// The dictionary indexer throws for an unknown key, so isReplaceExists can be checked
			// first.
			return replaces[replace];
		}
		
		public static bool isReplaceExists (string replace) {
			return replaces.ContainsKey( replace ); 
		}
		
		public static string noOptionsInPath (string fileName) {
			// Options start at the last " -". So "hero.png -a -B" gives "hero.png -a" here, and
			// getOptions returns " -b" with its leading space kept.
			int p = fileName.LastIndexOf( " -" );
			if (p >= 0) {
				return fileName.Substring( 0, p );	
			}
			return fileName;
		}
		
		public static string getOptions (string fileName) {
			int p = fileName.LastIndexOf( " -" );
			if (p >= 0) {
				return fileName.Substring( p, fileName.Length - p ).ToLower();
			}
			return string.Empty;
		}
		
		public static string getReplaceFileName (string fileName) {
			fileName = Platform.correctPath( fileName ); 
			// When registered keys overlap, the result depends on the dictionary's enumeration
			// order, which Dictionary does not specify.
			foreach (KeyValuePair<string, string> pair in replaces) {
				fileName = fileName.Replace( pair.Key, pair.Value );
			}
			// "@x@" is replaced before "@x" because "@x" is a prefix of it; in the other order a
			// stray "@" would be left behind.
			if (screenReplace != null) {
				fileName = fileName.Replace( "@x@", screenReplace );
			}
			if (resReplace != null) {
				fileName = fileName.Replace( "@x", resReplace );
			}
			return fileName;
		}
		
		/// <summary>
		/// After an ascending sort, the loop ends on the largest size whose width fits the render
		/// width, or returns early on an exact match. If nothing fits, the largest size is kept.
		/// Example: 480x320, 960x640 and 1024x768 with a render of 1000x700 give 960x640.
		/// Array.Sort reorders the caller's array in place.
		/// </summary>
		private static Vector2 calcOptimal (Vector2[] screens) {
			if (screens != null && screens.Length > 0) {
				Array.Sort( screens, new CVector2Sort() );
				Vector2 normSize = screens[screens.Length-1];
				for (int i=0; i<screens.Length; i++) {
					if (screens[i].x <= Render.getWidth()) {
						normSize = screens[i];
						if (Render.getWidth() == screens[i].x && Render.getHeight() == screens[i].y) {
							return normSize;	 
						}
					}
				}
				return normSize;
			} 
			return Vector2.zero;
		}
		
		/// <summary>
		/// Picks the largest width not above the render's shorter side, or the largest overall if
		/// none fits. Two fixed render sizes then override that choice.
		/// </summary>
		private static float calcOptimal (float[] widths) {
			if (widths != null && widths.Length > 0) {
				float maxSide = 0;
				Array.Sort( widths ); 
				if (widths.Length > 0) {
					maxSide = widths[widths.Length-1]; 
				}
				for (int i=0; i<widths.Length; i++) {
					if (widths[i] <= Math.Min( Render.getWidth(), Render.getHeight() )) {
						maxSide = widths[i];
					}
				}
				if (Render.getWidth() == 1920 && Render.getHeight() == 1080) {
					return 1080;
				}
				if (Render.getWidth() == 1024 && Render.getHeight() >= 552 && maxSide == 480)
				{
					bool IPhone5 = false;
					for (int i=0; i<widths.Length; i++) {
						if (widths[i] == 640) {
							IPhone5 = true;
							break;
						}
					}	
					if (IPhone5) {
						maxSide = 640;
					}
				}
				return maxSide;
			} 
			return 0;
		}
		
		private class CVector2Sort : IComparer {
			
			/// <summary>
			/// Differences are cast to int, so sizes less than one unit apart compare equal. The x
			/// difference is scaled by 100 after the cast.
			/// </summary>
			int IComparer.Compare(object v1, object v2) {
				if (((Vector2) v1).x == ((Vector2) v2).x) {
					return (int)((((Vector2) v1).y - ((Vector2) v2).y)); 
				} else {
					return (int)((((Vector2) v1).x - ((Vector2) v2).x)) * 100;
				}
			} 
		} 
	#endregion
		
	#region VARIABLES
		private static string resReplace;  
		private static string screenReplace; 
		private static Vector2 screenSize; 
		private static float gameplaySize;
		private static Dictionary<string, string> replaces;
	#endregion	
	}
