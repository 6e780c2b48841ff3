/*
 * Schedules an Android device notification by passing ticker text, title, label and a delay in
 * seconds to a static method of a Java class through Unity's Java bridge. The bridge object is
 * created on first use and then reused.
 */
using UnityEngine;

public class GameLocalNotification 
{
    #region Private Fields

    static GameLocalNotification instance;

    private AndroidJavaObject nativeObj;

    #endregion

    #region Properties

    public static GameLocalNotification Instance
    {
        get 
        {
            if (GameLocalNotification.instance == null)
                instance = new GameLocalNotification();

            return instance; 
        }

        set 
        {
            instance = value;
        }
    }

    #endregion

    #region Methods

    public void CreateLocalNotification(string tickerText, string title, string label, int secondsFromNow)
    {
        // A UnityException from the bridge is caught and logged, so no notification is scheduled
        // but the caller carries on.
        try
        {
            if (this.nativeObj == null)
                this.nativeObj = new AndroidJavaObject("com.nutty.localnotification.GameLocalNotification");

            this.nativeObj.CallStatic("CreateNotification", tickerText, title, label, secondsFromNow);
        }
        catch (UnityException e)
        {
            Debug.Log("Notification Exception Thrown: " + e);
        }
    }

    #endregion
}
