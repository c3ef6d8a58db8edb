// Stand-in of the Chartboost ad plugin: it shows no ads; each call prints a line.
using System;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init () { Console.WriteLine ("Chartboost init"); }
		public static void cacheInterstitial (string location) { Console.WriteLine ("Chartboost cacheInterstitial " + location); }
		public static void showInterstitial (string location) { Console.WriteLine ("Chartboost showInterstitial " + location); }
	}
}
