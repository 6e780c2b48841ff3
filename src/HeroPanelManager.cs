/*
 * Drives the hero tap-damage upgrade panel. SetupPlayerStats rebuilds the stat labels and the
 * level bar each time the panel is enabled and after each upgrade, while Update polls StatsManager
 * every frame for the button state and currency labels.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero panel manager.
/// </summary>
public class HeroPanelManager : MonoBehaviour
{
    public Text currentEarningsLabel, currentGemsLabel;
    public Text playerTapDamage;
    public Text playerCostToUpgrade;
    public Text playerValueToUpgrade;
    public Text playerCurrentLevel;
    public Image playerLevelBar;
    public Text playerLevelProgress;

    public Button upgradeButton;
    public Sprite buttonActive;
    public Sprite buttonInActive;
    public Sprite buttonLevelUp;
    public Sprite levelUpBar;
    public Sprite normalBar;

    /// <summary>
    /// Set only in SetupPlayerStats; true when the player level is a multiple of ten, and Update
    /// uses it to pick the level-up sprite for an unaffordable button.
    /// </summary>
    private bool canLevelUp;

    void OnEnable()
    {
        SetupPlayerStats();
    }

    void Start()
    {
        UniversalAnalytics.LogScreenView("Upgrades");
    }

    void Update()
    {
        // can player be upgraded?
        bool isActive = Singleton<StatsManager>.Instance.CanUpgardePlayerDamage();

        // change in the button state
        upgradeButton.interactable = isActive;
        // The active sprite shows whenever upgrading is possible; otherwise the level-up sprite
        // shows only if canLevelUp is set.
        upgradeButton.image.sprite = isActive ? buttonActive : (canLevelUp ? buttonLevelUp : buttonInActive);

        currentEarningsLabel.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.CurrentEarnings);

        // set the label values
        currentGemsLabel.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.Gems);
    }

    private void SetupPlayerStats()
    {
        // set the tap damage
        playerTapDamage.text = "DMG: " + Singleton<NumberValueConverter>.Instance.Convert(Singleton<PlayerBehaviour>.Instance.Damage);

        // set the cost to upgrade and value to upgrade
        playerCostToUpgrade.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.CostToUpgardePlayerDamage);
        playerValueToUpgrade.text = "+" + Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.DamageToUpgarde);

        // Levels are grouped in tens: PlayerLevel 1 to 10 shows Lvl 1, 20 shows Lvl 2, 23 shows
        // Lvl 3.
        playerCurrentLevel.text = "Lvl " + ((Singleton<StatsManager>.Instance.PlayerLevel-1) / 10 + 1 );
        playerLevelBar.fillAmount = (Singleton<StatsManager>.Instance.PlayerLevel % 10) / 10.0f;

        // A multiple of ten yields 0 here (20 % 10 = 0), so the bar is drawn full with the
        // level-up sprite and "Lvl +1" replaces the damage increase.
        if (playerLevelBar.fillAmount == 0)
        {
            playerLevelBar.fillAmount = 1;
            playerLevelBar.sprite = levelUpBar;
            playerValueToUpgrade.text = "Lvl +1";
            canLevelUp = true;
        }
        else
        {
            playerLevelBar.sprite = normalBar;
            canLevelUp = false;
        }

        // Follows the bar's rule: 23 shows 3/10, and 20 shows 10/10 rather than 0/10.
        playerLevelProgress.text = (Singleton<StatsManager>.Instance.PlayerLevel % 10 == 0 ? 10 : Singleton<StatsManager>.Instance.PlayerLevel % 10) + "/10";
    }

    /// <summary>
    /// Raises the upgrade player event.
    /// </summary>
    public void OnUpgradePlayer()
    {
        // The current DamageToUpgarde is applied before StatsManager recalculates the amount and
        // cost for the next upgrade.
        Singleton<PlayerBehaviour>.Instance.UpgradePlayer(Singleton<StatsManager>.Instance.DamageToUpgarde);
        Singleton<StatsManager>.Instance.UpdateDamageToUpgradeValueAndCost();
        SetupPlayerStats();

        // go to none state if upgrade is tapped
        Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.NONE);

        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_UPGRADE, "Tap Power Clicks", 0);
    }

    public void Close()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
        // Resets tab 1 in PanelManager so its tab visuals match the hidden panel.
        FindObjectOfType<PanelManager>().ClosePanel(1);
    }
}
