/*
 * Draws one horizontally centred button that creates a test local notification through
 * GameLocalNotification when pressed.
 */
using UnityEngine;

public class GameLocalNotificationDemo : MonoBehaviour
{
	void OnGUI()
	{
		if(GUI.Button(new Rect((Screen.width * 0.5f) - (Screen.width * 0.12f), 100, Screen.width * 0.24f, Screen.height * 0.2f), "Create Local Notification"))
		{
			GameLocalNotification.Instance.CreateLocalNotification("Hello Sam", "This is a Test", "Congrats! You are viewing Test Notification", 10);
		}
	}	
}
