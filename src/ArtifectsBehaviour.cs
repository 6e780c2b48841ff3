/*
 * Drives one artifact card in the Relics panel: it reads and writes the artifact's level in
 * PlayerPrefs, mirrors it to the cloud store, derives the next value and relic cost from that
 * level, and fills the card's labels. Each frame Update compares the cost with the player's relics
 * to set isUpgradeable, and the upgrade button callback checks that flag before spending. An
 * upgrade or reset changes CurrentLevel first and then calls SetUpArtifect, so the cost and labels
 * are recomputed from the new level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifectsBehaviour : MonoBehaviour
{
    public enum Artifects
    {
        GLOBAL_DAMAGE,
        HERO_DAMAGE,
        PLAYER_DAMAGE,
        COST_TO_UPGRADE,
        GLOBAL_EARNINGS
    };

    /// <summary>
    /// Also serves as the PlayerPrefs key prefix "&lt;name&gt;_current_level" and, with dots shown
    /// as spaces, as the card title; as a field it hides the inherited Object.name.
    /// </summary>
    public string name;
    public Artifects artifect;
    public float baseValue;
    public float baseCost;

    private float valueToUpgrade;
    private int costToUpgrade;
    private int demolishCost = 50;
    private int currentLevel;
    private bool isUpgradeable;

    public Image icon;
    public Text nameLabel;
    public Text artifectLabel;
    public Text currentValueLabel;
    public Text valueToUpgradeLabel;
    public Text levelLabel;

    public Button upgradeButton;
    public Text costToUpgradeLabel;
    public Text statusLabel;

    public Sprite inactiveButton;
    public Sprite normalButton;

    public Sprite artifectIcon;

    public Button demolishButton;
    public GameObject demolishPanel;

    // Runs each time the Relics panel opens, so the labels follow the chosen language.
    private void OnEnable()
    {
        SetUpArtifect();
    }

    private void Start()
    {
        upgradeButton.onClick.AddListener(UpgradeArtifect);
        demolishButton.onClick.AddListener(ShowDemolishPanel);
    }

    private void Update()
    {
        // Recomputed every frame so the button sprite and status label follow relic changes at
        // once; UpgradeArtifect relies on this flag rather than rechecking the balance.
        isUpgradeable = costToUpgrade <= Singleton<StatsManager>.Instance.Relicks;
        upgradeButton.image.sprite = isUpgradeable ? normalButton : inactiveButton;
        statusLabel.gameObject.SetActive(isUpgradeable);
    }

    public int CurrentLevel
    {
        get
        {
            // A missing key is seeded with 0, so a new artifact starts locked at level 0.
            if (!PlayerPrefs.HasKey(name + "_current_level"))
            {
                PlayerPrefs.SetInt(name + "_current_level", 0);
            }
            currentLevel = PlayerPrefs.GetInt(name + "_current_level");
            return currentLevel;
        }
        set
        {
            currentLevel = value;
            PlayerPrefs.SetInt(name + "_current_level", currentLevel);
            Singleton<CloudDataManager>.Instance.SaveData(name + "_current_level", currentLevel);
        }
    }

    public float CurrentValue
    {
        get
        {
            // Built from the saved level, so the bonus holds before the Relics panel first opens.
            // Level 0 yields value 0, so a locked artifact shows +0%. Example: baseValue 2, level 3
            // gives 3 * 8 = 24.
            return CurrentLevel * Mathf.Pow(baseValue, currentLevel);
        }
    }

    public void SetUpArtifect()
    {
        // Reading CurrentLevel here refreshes the currentLevel field, which the cost line below
        // then uses directly. Example: baseValue 2, baseCost 3 and level 2 give a next value of 8
        // and a cost of 27, truncated to int.
        valueToUpgrade = Mathf.Pow(baseValue, CurrentLevel + 1);        
        costToUpgrade = (int) Mathf.Pow(baseCost, currentLevel + 1);
        SetUI();
    }

    public void UpgradeArtifect()
    {
        if (!isUpgradeable)
        {
            return;
        }

        // The level is raised before relics are deducted, but costToUpgrade still holds the old
        // level's price until SetUpArtifect recomputes it, so the price shown is the amount
        // charged.
        CurrentLevel = currentLevel + 1;
        Singleton<StatsManager>.Instance.AddRelicks(-1 * costToUpgrade);
        SetUpArtifect();
        Singleton<AchievementsManager>.Instance.OnUnlockingArtifect();

        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_GEAR, name + " " + CurrentLevel + " Clicks", 0);
    }

    /// <summary>
    /// Grants a level for free, without the isUpgradeable check or a relic deduction.
    /// </summary>
    public void UpgradeArtifectOnCookieCracked()
    {
        CurrentLevel = currentLevel + 1;
        SetUpArtifect();
        Singleton<AchievementsManager>.Instance.OnUnlockingArtifect();

        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_GEAR, name + " " + CurrentLevel + " Clicks", 0);
    }

    private void SetUI()
    {
        icon.sprite = artifectIcon;
        nameLabel.text = name.Replace('.', ' ');
        artifectLabel.text = artifect.ToString().Replace('_',' ');
        // COST_TO_UPGRADE lowers a price, so its values carry a minus sign; every other kind shows
        // a plus.
        currentValueLabel.text = string.Format("{0}{1}%",artifect == Artifects.COST_TO_UPGRADE ? "-" : "+" ,Singleton<NumberValueConverter>.Instance.Convert(CurrentValue));
        valueToUpgradeLabel.text = string.Format("{0}{1}%", artifect == Artifects.COST_TO_UPGRADE ? "-" : "+", Singleton<NumberValueConverter>.Instance.Convert(valueToUpgrade));       
        costToUpgradeLabel.text = Singleton<NumberValueConverter>.Instance.Convert(costToUpgrade);        
        levelLabel.text = string.Format("Lvl {0}", currentLevel);
        SmartLocalization.LanguageManager localized = SmartLocalization.LanguageManager.Instance;          
        statusLabel.text = currentLevel > 0 ?  localized.GetTextValue("Upgrade") : localized.GetTextValue("Unlock");
    }

    private void ShowDemolishPanel()
    {
        if (currentLevel > 0)
        {
            Singleton<MenuManager>.Instance.ShowPanel(demolishPanel, true);            
            // The refund is 80% of baseCost raised to the current level, truncated; with baseCost
            // 3 and level 2 that is 7 relics, for demolishCost gems.
            demolishPanel.GetComponent<DemolishPopup>().SetPopup(artifectIcon, (int) (0.8f * Mathf.Pow(baseCost, currentLevel)), demolishCost);
        }
    }
}
