// Stand-in for the Umeng analytics SDK: prints what it is told.
using System;

namespace Umeng
{
	public class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Console.WriteLine("Umeng: start " + channelId); }
		public static void SetLogEnabled(bool value) {}
		/// <summary>
		/// Only prints; the real SDK sends the event to Umeng.
		/// </summary>
		public static void Event(string eventId, string label) { Console.WriteLine("Umeng: " + eventId + " " + label); }
	}

	public class GA : Analytics
	{
		public static void ProfileSignIn(string userId) { Console.WriteLine("Umeng: sign-in " + userId); }
		public static void ProfileSignIn(string userId, string provider) { Console.WriteLine("Umeng: sign-in " + userId + " " + provider); }
	}
}
