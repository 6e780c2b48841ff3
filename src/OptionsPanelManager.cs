/*
 * Runs the options panel: Start loads the saved sound and notification flags from GameManager into
 * the toggles and applies the sound state. The toggle handlers write each toggle's state back to
 * GameManager, and the language buttons pass a language code to StatsManager.
 */
using UnityEngine;

/// <summary>
/// Options panel manager.
/// </summary>
public class OptionsPanelManager : MonoBehaviour
{
    public ToggleButton soundButton;
    public ToggleButton notificationButton;

    void Start()
    {
        soundButton.State = Singleton<GameManager>.Instance.IsSoundEnabled;
        notificationButton.State = Singleton<GameManager>.Instance.IsPushNotificationsEnabled;
        SetSound();
    }

    void Update()
    {
    }

    public void SetSound()
    {
        // Pausing the AudioListener silences all game audio while sound is off.
        AudioListener.pause = !soundButton.State;
        Singleton<GameManager>.Instance.IsSoundEnabled = soundButton.State;
    }

    public void SetNotification()
    {
        Singleton<GameManager>.Instance.IsPushNotificationsEnabled = notificationButton.State;
    }

    public void OnClickFrenchButton()
    {
        Singleton<StatsManager>.Instance.SetupLanguage("fr");
    }

    public void OnClickEnglishButton()
    {
        Singleton<StatsManager>.Instance.SetupLanguage("en");
    }

    public void OnClickBackButton()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

    public void OnClickPrivacyPolicy()
    {
        Application.OpenURL("https://docs.example/privacy-policy");
    }
}
