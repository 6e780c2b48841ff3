/*
 * Keeps the gameplay HUD in step with game state. It reads earnings, gems, relics, damage and DPS
 * from the stats, player and game managers, formats them with NumberValueConverter, writes them to
 * labels, and spawns floating number labels for earnings and damage. A strip of three LevelImage
 * slots shows the previous, current and next level; a counter decides which slot plays each role
 * and advances on level completion, which rotates the slots. The class also opens and times
 * popups: the boss banner, the fairy reward panels, the gem and relic counters, and the rate-us
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : Singleton<UIManager>
{
    #region Public Field

    [Header("Main UI")]
    public Text earningsLabel;
    public Text gemsLabel;
    public Text relicksLabel;
    public GameObject currentEarningLabel; // Prefab
    public Text tapDamageLabel;
    public Text currentDPSLabel;
    public Button damageUpgardeButton;
    public GameObject passiveEarningsButton;
    public PassiveGoldEarnings passiveGoldEarnings;


    [Header("Enemy Stats")]
    public Image enemyHealthBar;
    public Text stageStatsText;
    public GameObject leaveBattleButton;
    public GameObject fightBossButton;
    public GameObject bossFightTimer;
    public GameObject fairyReward;
    /// <summary>
    /// Every index into this array is taken modulo 3, so exactly three slots are expected.
    /// </summary>
    public LevelImage[] levelImages;
    public Sprite currentLevelCircle;
    public Sprite nextLevelCircle;
    public Sprite currentLevelDash;
    public Sprite nextLevelDash;
    public Sprite completedLevelDash;

    [Space]
    public GameObject passiveEarningsPanel;
    public GameObject quitPanel;
    public GameObject fairyRewardPanel;
    public GameObject crackedCookiePanel;
    public GameObject fairyRewardGameplayPanel;
    public Image fairyRewardIcon;
    public Text fairyRewardText;
    public GameObject statsPanel;
    public GameObject bossFightPanel;
    public GameObject[] notifcationIcons;

    public GameObject rateUsPanel;

    public Image fairyRewardImage;
    #endregion

    #region Private Field

    /// <summary>
    /// Local position of the fairy reward button, saved when its panel opens and used as the start
    /// point of AnimateFairyReward. It stays zero until ShowFairyRewardPanel has run.
    /// </summary>
    private Vector2 fairyRewardStartPos;

    /// <summary>
    /// Rotation counter for levelImages. Slot i % 3 shows the previous level, (i + 1) % 3 the
    /// current level and (i + 2) % 3 the next. It only ever increases.
    /// </summary>
    int i = 0;
    #endregion

    #region LevelImage

    [Serializable]
    public class LevelImage
    {
        public Image mainImage;
        public Image[] waveImages;
        public Text levelNo;

        /// <summary>
        /// Overload for the current slot: larger font, and the first currentWaveNo wave marks get
        /// the currentWave sprite. With 5 wave images and currentWaveNo 3, indices 0 to 2 get
        /// currentWave and 3 to 4 get nextWave.
        /// </summary>
        public void SetImages(int levelNo, int currentWaveNo, Sprite levelImage, Sprite currentWave, Sprite nextWave)
        {
            // The label shows one less than the number passed in, or nothing for 1. SetLevelImages
            // passes currentLevel - 1, currentLevel and currentLevel + 1, so on level 3 the slots
            // read 1, 2 and 3.
            this.levelNo.text = levelNo == 1 ? string.Empty : (levelNo - 1).ToString();

            this.levelNo.fontSize = 22;
            this.mainImage.sprite = levelImage;

            for (int i = 0; i < waveImages.Length; i++)
            {
                if (i < currentWaveNo)
                    waveImages[i].sprite = currentWave;
                else
                    waveImages[i].sprite = nextWave;
            }
        }

        /// <summary>
        /// Used for the previous and next slots: smaller font, and one sprite for every wave mark.
        /// </summary>
        public void SetImages(int levelNo, Sprite levelImage, Sprite waveImage)
        {
            this.levelNo.text = levelNo == 1 ? string.Empty : (levelNo - 1).ToString();
            this.levelNo.fontSize = 14;
            this.mainImage.sprite = levelImage;

            foreach (Image image in this.waveImages)
            {
                image.sprite = waveImage;
            }
        }
    }

    #endregion

    #region Mono Methods

    /// <summary>
    /// Fills the labels once at start. The passive-earnings button is shown only when current
    /// earnings are above zero and the passive amount is above 5.
    /// </summary>
    void Start()
    {
        UniversalAnalytics.LogScreenView("Gameplay");
        this.SetMenuStatus();
        if(StatsManager.Instance.CurrentEarnings > 0 && passiveGoldEarnings.PassiveEarnings > 5)
            passiveEarningsButton.SetActive(true);
    }

    void Update()
    {
        // Rewrites the DPS text every frame, so no caller needs to push changes to it.
        this.currentDPSLabel.text = NumberValueConverter.Instance.Convert(GameManager.Instance.CurrentDPS);
    }

    #endregion

    public void UpdateCurrentEarningLabel(float valueToAdd)
    {
        this.earningsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.CurrentEarnings);
        // The default spawn point is in the local space of this object's second child, which is
        // where InitLabel parents the label.
        InitLabel(new Vector2(-122, 241), valueToAdd, Color.yellow, "+");
    }

    public void UpdateCurrentEarningLabel(float valueToAdd, Vector2 position)
    {
        this.earningsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.CurrentEarnings);
        InitLabel(position, valueToAdd, Color.yellow, "+");
    }

    public void SetTapDamage()
    {
        this.tapDamageLabel.text = NumberValueConverter.Instance.Convert(PlayerBehaviour.Instance.Damage);
    }

    public void DamageUpgradeButtonCallBack()
    {
        // Does nothing when StatsManager says the upgrade can't be bought. The player is upgraded
        // by the current amount before StatsManager recomputes the next amount and cost;
        // SetMenuStatus then redraws the labels with the new figures.
        if (!StatsManager.Instance.CanUpgardePlayerDamage())
        {
            return;
        }
        PlayerBehaviour.Instance.UpgradePlayer(StatsManager.Instance.DamageToUpgarde);
        StatsManager.Instance.UpdateDamageToUpgradeValueAndCost();
        SetMenuStatus();
    }

    private void SetDamageUpgradeButtonStatus()
    {
        // Writes to the first Text found under the button, so the caption must be that first Text.
        Text text = this.damageUpgardeButton.GetComponentInChildren<Text>();
        text.text = string.Format("Damage +{0}\nCost {1}", NumberValueConverter.Instance.Convert(StatsManager.Instance.DamageToUpgarde), NumberValueConverter.Instance.Convert(StatsManager.Instance.CostToUpgardePlayerDamage));
    }

    /// <summary>
    /// Hides the gem and relic counters when their totals are zero or less, but never shows them;
    /// only ShowGems and ShowRelics make them visible.
    /// </summary>
    public void SetMenuStatus()
    {
        SetTapDamage();
        SetDamageUpgradeButtonStatus();
        earningsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.CurrentEarnings);

        int gems = StatsManager.Instance.Gems;

        if (gems <= 0)
            this.gemsLabel.transform.parent.gameObject.SetActive(false);

        int relicks = StatsManager.Instance.Relicks;

        if (relicks <= 0)
            this.relicksLabel.transform.parent.gameObject.SetActive(false);

    }

    public void ShowGems()
    {
        this.gemsLabel.transform.parent.gameObject.SetActive(true);
        gemsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.Gems);
        // Invoke calls DisableGems by name after 15 seconds. A second call to ShowGems adds
        // another timer and does not cancel the first, so the counter hides 15 seconds after the
        // earlier call.
        Invoke("DisableGems", 15);
    }

    void DisableGems()
    {
        this.gemsLabel.transform.parent.gameObject.SetActive(false);
    }

    public void ShowRelics()
    {
        this.relicksLabel.transform.parent.gameObject.SetActive(true);
        this.relicksLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.Relicks);
        Invoke("DisableRelicks", 15);
    }

    void DisableRelicks()
    {
        this.relicksLabel.transform.parent.gameObject.SetActive(false);
    }

    public void PassiveEarningsCallBack()
    {
        MenuManager.Instance.ShowPanel(this.passiveEarningsPanel, true);
        this.passiveEarningsButton.SetActive(false);
    }

    public void UpdateEarningsLabelValue()
    {
        this.earningsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.CurrentEarnings);
    }

    public void UpdateEnemyHealthBar(float totalHealth, float remaingHealth, string name, float damageValue = 0)
    {
        // fillAmount takes the share of health left, from 0 to 1; for example, 250 of 1000 gives
        // 0.25. The Health and Name texts are looked up by name under the bar on every call.
        this.enemyHealthBar.fillAmount = remaingHealth / totalHealth;

        this.enemyHealthBar.transform.FindDeepChild("Health").GetComponent<Text>().text = NumberValueConverter.Instance.Convert(remaingHealth) + " HP";
        this.enemyHealthBar.transform.FindDeepChild("Name").GetComponent<Text>().text = name;

        // A red floating label appears only for positive damage. The integer Random.Range excludes
        // its upper bound, so x falls in -35..34 and y in -100..239.
        if (damageValue > 0)
            InitLabel(new Vector2(UnityEngine.Random.Range(-35, 35), UnityEngine.Random.Range(-100, 240)), damageValue, Color.red, string.Empty);
    }

    public void UpdateStageStats(int level, int wave, int totalWavesInLevel)
    {
        this.stageStatsText.text = string.Format("Level : {0}\nWave : {1}/{2}", level, wave, totalWavesInLevel);

        SetLevelImages(level, wave);
    }

    public void ShowLeaveBattleButton(bool show)
    {
        this.leaveBattleButton.SetActive(show);
    }

    public void ShowFightBossButton(bool show)
    {
        this.fightBossButton.SetActive(show);
    }

    public void ShowBossFightTimer(bool show)
    {
        this.bossFightTimer.SetActive(show);
    }

    public void UpdateBossFightTimer(float totalTime, float remainingTime)
    {
        // FindChild searches only direct children, so Fill must sit directly under the timer
        // object. 7.5 seconds left is shown as 7.50 sec.
        this.bossFightTimer.transform.FindChild("Fill").GetComponent<Image>().fillAmount = remainingTime / totalTime;
        this.bossFightTimer.GetComponentInChildren<Text>().text = remainingTime.ToString("f2") + " sec";
    }

    public void ShowFairyReward(bool show)
    {
        this.fairyReward.SetActive(show);
    }

    public void OnFightBossButtonClicked()
    {
        StageManager.Instance.OnFightBoss();
    }

    public void OnLeaveBattleButtonClicked()
    {
        StageManager.Instance.OnLeaveBossBattle();
    }

    /// <summary>
    /// On level 1 the previous slot's main image is hidden, and SetLevelImagesOnLevelComplete turns
    /// it back on. The three calls then repaint the slots for currentLevel - 1, currentLevel (with
    /// its wave progress) and currentLevel + 1.
    /// </summary>
    public void SetLevelImages(int currentLevel, int currentWave)
    {
        if (currentLevel == 1)
        {
            this.levelImages[i % 3].mainImage.gameObject.SetActive(false);
        }


        levelImages[i % 3].SetImages(currentLevel - 1, currentLevelCircle, completedLevelDash);
        levelImages[(i + 1) % 3].SetImages(currentLevel, currentWave, currentLevelCircle, currentLevelDash, nextLevelDash);
        levelImages[(i + 2) % 3].SetImages(currentLevel + 1, nextLevelCircle, nextLevelDash);


    }

    /// <summary>
    /// Rotates the strip over 0.6 s. The current slot slides to the previous slot's place, the next
    /// slot slides to the current slot's place, and the old previous slot jumps straight to the
    /// next slot's place. With i = 0, slot 1 moves to slot 0's spot, slot 2 to slot 1's and slot 0
    /// to slot 2's; after i++, slot 1 is previous, slot 2 is current and slot 0 is next.
    /// </summary>
    public void SetLevelImagesOnLevelComplete()
    {

        levelImages[i % 3].mainImage.gameObject.SetActive(true);
        iTween.MoveTo(levelImages[(i + 1) % 3].mainImage.gameObject, iTween.Hash("position", levelImages[i % 3].mainImage.transform.position, "time", 0.6f));
        iTween.MoveTo(levelImages[(i + 2) % 3].mainImage.gameObject, iTween.Hash("position", levelImages[(i + 1) % 3].mainImage.transform.position, "time", 0.6f));
        levelImages[i % 3].mainImage.transform.position = levelImages[(i + 2) % 3].mainImage.transform.position;
        i++;
        SetLevelImages(StageManager.Instance.CurrentLevel, StageManager.Instance.CurrentWave);
    }

    public void InitLabel(Vector2 positionToSpawn, float valueToDisplay, Color color, string sign)
    {
        GameObject instance = Instantiate(this.currentEarningLabel) as GameObject;
        // Setting transform.parent keeps the world transform, which can change the local scale, so
        // the scale is reset to one afterwards. TransitionMove.from is set to the spawn point so
        // the label's movement starts where it appears.
        instance.transform.parent = transform.GetChild(1);
        instance.transform.localPosition = positionToSpawn;
        instance.GetComponent<TransitionMove>().from = positionToSpawn;
        instance.transform.localScale = Vector3.one;
        Text text = instance.GetComponent<Text>();
        text.text = sign + NumberValueConverter.Instance.Convert(valueToDisplay);
        text.color = color;
    }

    public void ShowFairyRewardPanel(bool show)
    {
        // Saves the fairy reward button's position before hiding it, so AnimateFairyReward can
        // start from there. When WatchVideo is set the panel is shown; otherwise the reward is
        // collected at once.
        fairyRewardStartPos = fairyReward.transform.localPosition;
        this.fairyReward.SetActive(false);

        SoundManager.Instance.OnFairyReward();

        if (FairyRewardsManager.Instance.WatchVideo)
            MenuManager.Instance.ShowPanel(this.fairyRewardPanel, true);
        else
            FairyRewardsManager.Instance.OnCollectFairyReward();
    }

    public void ShowCrackedCookiePopup(string name, string ability, float value, Sprite image)
    {
        MenuManager.Instance.ShowPanel(this.crackedCookiePanel, true);
        this.crackedCookiePanel.GetComponent<CookieCrackedPopup>().Setup(name, ability, value, image);
    }

    /// <summary>
    /// The icon and text are updated only when showing; hiding leaves the last ones in place.
    /// </summary>
    public void ShowFairyRewardGameplayPanel(bool show, Sprite icon = null, string text = null)
    {
        this.fairyRewardGameplayPanel.SetActive(show);
        if (show)
        {
            this.fairyRewardIcon.sprite = icon;
            this.fairyRewardText.text = text;
        }
    }

    public void ShowStatsPanel()
    {
        this.statsPanel.SetActive(true);
    }

    /// <summary>
    /// Showing sets the banner text to BOSS BATTLE and hides that text after 4 s. Hiding closes the
    /// panel after 2 s; when isLost is true, it first shows YOU LOST! in the same child for those 2
    /// s.
    /// </summary>
    public void ShowBossFightPanel(bool show, bool isLost = false)
    {
        if (show)
        {
            this.bossFightPanel.transform.GetChild(0).gameObject.SetActive(true);
            this.bossFightPanel.GetComponentInChildren<Text>().text = "BOSS\nBATTLE";
            StartCoroutine(DisableBossBattleText());
            this.bossFightPanel.SetActive(show);
        }
        else
        {
            if (isLost)
            {
                this.bossFightPanel.transform.GetChild(0).gameObject.SetActive(true);
                bossFightPanel.GetComponentInChildren<Text>().text = "YOU\nLOST!";
            }

            StartCoroutine(DisableBossBattlePanel());
        }
    }

    IEnumerator DisableBossBattleText()
    {
        yield return new WaitForSeconds(4);
        this.bossFightPanel.transform.GetChild(0).gameObject.SetActive(false);
    }



    IEnumerator DisableBossBattlePanel()
    {
        yield return new WaitForSeconds(2);
        this.bossFightPanel.SetActive(false);
    }

    public void ShowNotifications(bool show)
    {
        foreach (GameObject notification in notifcationIcons)
            notification.SetActive(show);
    }

    public void ShowRateUsPanel()
    {
        // Does nothing once GameManager reports IsRateUs.
        if (GameManager.Instance.IsRateUs)
            return;

        MenuManager.Instance.ShowPanel(this.rateUsPanel, true);
    }

    public void SetFairyRewardIcon(Sprite icon)
    {
        fairyRewardImage.sprite = icon;
    }

    public void AnimateFairyReward()
    {
        fairyRewardImage.gameObject.SetActive(true);
        fairyRewardImage.transform.localPosition = fairyRewardStartPos;
        // Moves the icon in local space over 1 s to the gameplay reward panel's local position.
        // iTween then calls DisableFairyRewardIcon by name on this object, so renaming that method
        // leaves the icon visible.
        iTween.MoveTo(fairyRewardImage.gameObject, iTween.Hash("position", fairyRewardGameplayPanel.transform.localPosition, "time", 1, "islocal", true, "oncomplete", "DisableFairyRewardIcon", "oncompletetarget", gameObject));
    }

    void DisableFairyRewardIcon()
    {
        fairyRewardImage.gameObject.SetActive(false);
    }
}
