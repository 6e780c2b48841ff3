/*
 * Tracks one leveled achievement whose progress and level are kept in PlayerPrefs under keys built
 * from name, and each write is also passed to CloudDataManager. Init must run first: it locks the
 * collect button, computes the goal through SetStatus and wires both buttons. Add raises the
 * status, and the setter calls OnReachingGoal once the cached goal is met, which arms collection
 * and slides in a popup. OnCollectReward grants gems and leaderboard score, raises the level up to
 * a cap of 5, and recomputes the goal and UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Achievement
{
    public string name;
    public float goalIncreaseRatio;
    public int reward;

    /// <summary>
    /// Offsets every goal, so level 0 needs 2^0 + 10 = 11 with ratio 2.
    /// </summary>
    public int goalConstant = 10;
    /// <summary>
    /// currentStatus and currentLevel are refreshed only when their properties are read, so code
    /// that reads these fields directly depends on an earlier property access.
    /// </summary>
    int currentStatus;
    int currentGoal;
    int currentLevel;
    int currentReward;
    int calculatedLevel;

    bool isUnlockedPopupShown;
    bool isRewardCollectAble;

    public Image icon;
    public Text nameLabel;
    public Image[] stars;
    public Text statusLabel, rewardLabel;
    public Button collectRewardButton, collectRewardButton2;

    public Sprite iconSprite, filledStar;
    public GameObject gameplayPanel;
    public Sprite collectSprite, lockedSprite;
    public Text collectLabel;

    public int CurrentStatus
    {
        get
        {
            // A missing key is written as 0 first, so a new achievement starts at zero.
            if(!PlayerPrefs.HasKey(name + "_current_status"))
                PlayerPrefs.SetInt(name + "_current_status", 0);
            currentStatus = PlayerPrefs.GetInt(name + "_current_status");
            return currentStatus;
        }
        set
        {
            currentStatus = value;
            PlayerPrefs.SetInt(name + "_current_status", currentStatus);
            CloudDataManager.Instance.SaveData(name + "_current_status", currentStatus);

            // Meeting the goal does not raise the level; it only arms collection until the player
            // collects.
            if (currentStatus >= currentGoal)
                OnReachingGoal();
        }
    }

    public int CurrentLevel
    {
        get
        {
            if(!PlayerPrefs.HasKey(name + "_current_level"))
                PlayerPrefs.SetInt(name + "_current_level", 0);
            currentLevel = PlayerPrefs.GetInt(name + "_current_level");
            return currentLevel;
        }
        set
        {
            currentLevel = value;
            PlayerPrefs.SetInt(name + "_current_level", currentLevel);
            CloudDataManager.Instance.SaveData(name + "_current_level", currentLevel);
        }
    }

    public void Init()
    {
        collectRewardButton.image.sprite = lockedSprite;
        isRewardCollectAble = false;
        collectLabel.gameObject.SetActive(false);

        SetStatus();

        collectRewardButton.onClick.AddListener(OnCollectReward);
        collectRewardButton2.onClick.AddListener(OnCollectReward);
    }

    void SetStatus()
    {
        // The level the status has earned under the goal formula below: level L needs
        // ratio^(L-1) + constant. With ratio 2, constant 10 and status 12, log2(2) is 1, giving 2.
        calculatedLevel = (CurrentStatus <= goalConstant) ? 0 : (int)Mathf.Log(CurrentStatus - goalConstant, goalIncreaseRatio) + 1;

        // Goal for the stored level, e.g. ratio 2, level 3 gives 8 + 10 = 18.
        currentGoal = (int)Mathf.Pow(goalIncreaseRatio, CurrentLevel) + goalConstant;
        // Reads the field just refreshed by CurrentLevel above; ratio 2, level 3 gives (int)(5/20
        // + 2) - 1 = 1.
        currentReward = (int) ((goalIncreaseRatio + currentLevel) / 20f + goalIncreaseRatio) - 1;

        // At the level cap the cached values are pinned to 1, and SetUI shows "Completed" instead
        // of progress.
        if(CurrentLevel >= 5)
        {
            currentGoal = 1;
            currentReward = 1;
            currentStatus = 1;
        }

        // Arms collection again when the stored status already earns a higher level than the
        // stored one, such as progress whose reward was left uncollected.
        CheckIfRewardCollected();
        SetUI();
    }

    void OnReachingGoal()
    {
        //show claim button;
        if (CurrentLevel >= 5)
            return;
        GameUiProgressManager.Instance.OnShowHomeButton();
        UIManager.Instance.ShowNotifications(true);
        ShowGameplayPanel();
        collectRewardButton.image.sprite = collectSprite;
        isRewardCollectAble = true;
        collectLabel.gameObject.SetActive(true);
    }

    void OnCollectReward()
    {
        if(isRewardCollectAble)
        {
        // Clearing the popup flag lets the unlock popup show again for the next goal.
        isRewardCollectAble = false;
        isUnlockedPopupShown = false;
        StatsManager.Instance.AddGems(reward);
        
        // Increments and then clamps to 5; each assignment writes storage again.
        CurrentLevel = currentLevel + 1;
        CurrentLevel = currentLevel >= 5 ? 5 : currentLevel;

        collectRewardButton.image.sprite = lockedSprite;
        collectLabel.gameObject.SetActive(false);
        SetStatus();

        // Integer division, so a reward of 5 adds 2 points.
        LeaderboardManager.Instance.AddScore(reward / 2);
        UIManager.Instance.ShowNotifications(false);

        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_HOME, "Ach "+name+" "+CurrentLevel+" Clicks", 0);
        }
    }

    void SetUI()
    {
        icon.sprite = iconSprite;
        nameLabel.text = name.Replace('.',' ');
        statusLabel.text = string.Format("{0}/{1}", NumberValueConverter.Instance.Convert(currentStatus), NumberValueConverter.Instance.Convert(currentGoal));
        rewardLabel.text = NumberValueConverter.Instance.Convert(reward);

        // One star per level, so stars needs at least 5 entries once the cap is reached.
        for(int i = 0; i < currentLevel; i++)
        {
            stars[i].sprite = filledStar;
        }

        if(CurrentLevel >= 5)
        {
            collectRewardButton.interactable = false;
            statusLabel.text = "Completed";
            rewardLabel.text = string.Empty;
        }
    }

    void CheckIfRewardCollected()
    {
        if(currentLevel < calculatedLevel)
            OnReachingGoal();
    }

    public void Add(int valueToAdd)
    {
        // Input is ignored at the cap. Otherwise the new status builds on the cached field, so
        // Init must have read it first.
        if (CurrentLevel >= 5)
            return;
        CurrentStatus = currentStatus + valueToAdd;
        SetUI();
    }

    void ShowGameplayPanel()
    {
        if(isUnlockedPopupShown)
            return;
        isUnlockedPopupShown = true;

        gameplayPanel.SetActive(true);
        // The panel is placed at y 530, and MoveFrom animates it from y 650 back there over 1 time
        // unit in local space.
        gameplayPanel.transform.localPosition = new Vector3(0,530,0);
        iTween.MoveFrom(gameplayPanel, iTween.Hash("y", 650, "time", 1, "islocal", true));
        gameplayPanel.GetComponentInChildren<Text>().text = string.Format("Achievement unlocked: {0} {1}/{2}", name.Replace('.',' '), NumberValueConverter.Instance.Convert(currentStatus), NumberValueConverter.Instance.Convert(currentGoal));

        // MenuManager disables the popup after a delay of 4.
        MenuManager.Instance.DisablePanelWithDelay(gameplayPanel, 4);
    }

    public int GetCurrentStatus ()
    {
        // Returns the cached field without reading PlayerPrefs.
        return currentStatus;
    }
}
