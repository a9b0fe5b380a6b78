// Stand-in for Prime31's EtceteraAndroid (Android utilities plugin): local notifications, kept in memory and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static EtceteraAndroid() { Host.Resetting += () => scheduled.Clear(); }

		private static readonly List<string> scheduled = new List<string>();

		// Returns the notification's id.
		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
		{
			// tickerText and extraData are ignored and no Android notification is posted, unlike
			// the plugin.
			string note = string.Format("{0:yyyy-MM-dd HH:mm} {1}: {2}", DateTime.Now.AddSeconds(secondsFromNow), title, subtitle);
			scheduled.Add(note);
			Debug.Log("[EtceteraAndroid] scheduled notification #" + scheduled.Count + " at " + note);
			return requestCode < 0 ? scheduled.Count : requestCode;
		}

		public static void cancelAllNotifications()
		{
			Debug.Log("[EtceteraAndroid] cancelled " + scheduled.Count + " notification(s)");
			scheduled.Clear();
		}
	}
}
