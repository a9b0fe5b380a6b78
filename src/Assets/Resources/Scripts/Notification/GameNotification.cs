/*
 * Replaces any pending Android local notifications with three reminders scheduled 14, 30 and 60
 * days from the call. They share one title and differ only in their text. CheckNotification must
 * be called to set them, since Start does nothing.
 */
using UnityEngine;
using System;
using Prime31;

public class GameNotification : MonoBehaviour {
	private const int phraseDay1 = 14, phraseDay2 = 30, phraseDay3 = 60;
	private string title = "Roll Spike Game";

	public void Start(){
	}

	public void CheckNotification(){
		ClearNotification ();
		ScheduleNotification (phraseDay1, "Wanna play Roll Spike?");
		ScheduleNotification (phraseDay2, "Its been a while since you played Roll Spike. Wanna play?");
		ScheduleNotification (phraseDay3, "Hey, let’s play Roll Spike. There might be new updates waiting for you");
	}

	private void ClearNotification(){
		EtceteraAndroid.cancelAllNotifications ();
	}

	private void ScheduleNotification(int day, string description){
		// Example: 14 days gives 1,209,600 seconds, the value passed as the first argument.
		TimeSpan timespan = new TimeSpan(day,0,0,0);
		double seconds = timespan.TotalSeconds;
		EtceteraAndroid.scheduleNotification(Convert.ToInt64(seconds), title, description, "", "", -1);
	}
}
