/*
 * Schedules local reminder notifications when the app pauses or quits, if GameManager reports them
 * enabled. Each of the four gets a random entry from labels, used as both ticker and body, under
 * the fixed title, with delays from 600 up to 48 × 3600.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
	private string[] labels = {
		"Fingers rested yet? ... then help us tap crazy food monsters",
		"Let's open up a free gift right now!",
		"We are getting squashed ... come back and help us!",
		"These monsters are not gonna tap themselves away, help!",
		"Free gold is waiting for you ... tap tap tap!"
	};

	private string tickerText = string.Empty;
	private string title = "Slash Heroes Food Monster";

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void RegisterNotifications ()
	{
		if (!Singleton<GameManager>.Instance.IsPushNotificationsEnabled) {
			return;
		}

		// With integer arguments Random.Range excludes the upper bound, so every index is valid.
		// The same message may be picked more than once.
		string label = labels [Random.Range (0, labels.Length)];
		GameLocalNotification.Instance.CreateLocalNotification (label, title, label, 600);
		label = labels [Random.Range (0, labels.Length)];
		GameLocalNotification.Instance.CreateLocalNotification (label, title, label, 3600);
		label = labels [Random.Range (0, labels.Length)];
		GameLocalNotification.Instance.CreateLocalNotification (label, title, label, 86400);
		label = labels [Random.Range (0, labels.Length)];
		GameLocalNotification.Instance.CreateLocalNotification (label, title, label, 48 * 3600);
	}

	void OnApplicationQuit ()
	{
		RegisterNotifications ();
	}

	void OnApplicationPause (bool isPause)
	{
		// Only going into pause schedules notifications; resuming does nothing.
		if (isPause) {
			RegisterNotifications ();
		} else {
		}
	}
}
