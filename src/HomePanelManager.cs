using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home panel manager.
/// </summary>
public class HomePanelManager : MonoBehaviour
{
    public GameObject prestigePanel;
    public GameObject achievementsPanel;
    public Button prestigeButton;
    public Text gemsLabel;
    public GameObject optionsPanel;
    public GameObject prestigeAnimationPanel;
    public Text prestigeRelicsLabel;

    void Start()
    {
        UniversalAnalytics.LogScreenView("Home");
    }

    void Update()
    {
        // gives the player a choice to prestige if stage is greater than 10
        prestigeButton.interactable = Singleton<StageManager>.Instance.CurrentLevel > Constants.prestigeLevel;

        gemsLabel.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.Gems);
    }

// METHODS ---------------------------------------------------------------------------------------

    /// <summary>
    /// Shows the achiements panel.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowAchiementsPanel(bool show)
    {
        Singleton<MenuManager>.Instance.ShowPanel(achievementsPanel, show);

        // go to none state if achievements is tapped
        Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.NONE);
    }

    /// <summary>
    /// Shows the prestige panel.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowPrestigePanel(bool show)
    {
        Singleton<MenuManager>.Instance.ShowPanel(prestigePanel, show);

        // The label is refreshed on hide as well as show, so it always reflects the current
        // reward.
        prestigeRelicsLabel.text = "+" + Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.PrestigeReward);

        // The tutorial is cleared only once the home prestige tutorial has been shown; otherwise
        // it keeps its state.
        if (Singleton<TutorialManager>.Instance.IsPrestigeHomeTutorialShown)
        {
            // go to none state if prestige achievement is shown and home is tapped
            Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.NONE);
        }
    }

    /// <summary>
    /// Prestige the player.
    /// </summary>
    public void Prestige()
    {
        prestigeAnimationPanel.SetActive(true);
        // The reward is shown before GameManager.Prestige runs, since prestige may reset the stats
        // the reward is based on.
        prestigeAnimationPanel.GetComponentInChildren<Text>().text = "+" + Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.PrestigeReward);

        Singleton<GameManager>.Instance.Prestige();

        // show achievement button
        Singleton<TutorialManager>.Instance.ResetAchiementButton();

        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_HOME, "Btn Prestige Clicks " + Singleton<AchievementsManager>.Instance.GetStatusOfAchievement("prestige"), 0);
        // Hiding pops the prestige panel off the menu stack only if it is on top.
        ShowPrestigePanel(false);
    }

    /// <summary>
    /// Shows the options panel.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowOptionsPanel(bool show)
    {
        Singleton<MenuManager>.Instance.ShowPanel(optionsPanel, show);
    }

    public void Close()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
        // The tab index 0 must match this panel's position in PanelManager.panels.
        FindObjectOfType<PanelManager>().ClosePanel(0);
    }

    public void MoreGames()
    {
        Application.OpenURL("market://search?q=pub:Example+Games+Publisher");
    }
}
