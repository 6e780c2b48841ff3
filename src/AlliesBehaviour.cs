/*
 * Drives one ally unit. It saves the ally's level, unlock, death and revive state in PlayerPrefs,
 * mirrored to CloudDataManager, under keys prefixed with allyName, and derives damage, health and
 * upgrade costs from those levels. Start runs SetAllyStatus once and wires the buttons. Every
 * purchase, death, revive or prestige changes the saved state and then calls SetAllyStatus again,
 * which recomputes the cached stats and refreshes the panel through UpdateUIComponents. Update
 * reads those cached costs and backing fields each frame to gate buttons, fire timed attacks, fall
 * back to idle and count down a revive.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using System;

public class AlliesBehaviour : MonoBehaviour {
    public string allyName = "Ally1";
    public float damage = 1.0f;
    public float attackSpeed = 1.0f;
    public float baseDamage = 1.0f;
    public float totalHealth = 100;
    public float reviveTimeInSecs = 100;
    /// <summary>
    /// Cached damage per attack interval, set by SetAllyStatus for the DPS label; the public Dps
    /// property computes its own value afresh.
    /// </summary>
    private float dps;
    /// <summary>
    /// The backing fields below mirror PlayerPrefs only after their property getter has run, so
    /// code that reads a field directly depends on an earlier getter call.
    /// </summary>
    private int currentDPSLevel;
    /// <summary>
    /// Cached prices, recomputed in SetAllyStatus and compared with current earnings every frame in
    /// Update.
    /// </summary>
    private float costToUpgradeDPS;
    private int currentHPLevel;
    private float costToUpgardeHp;
    private bool isUnlocked;
    /// <summary>
    /// Held only in memory: it starts at 0, so the first SetAllyStatus call from Start fills it to
    /// totalHealth.
    /// </summary>
    private float currentHealth;
    public SkeletonAnimation animator;
    private TrackEntry animationTrackEntry;
    public float costToUnlock = 10;
    private bool isDead;
    private DateTime reviveAtTime;
    public GameObject deadAlly;
    public GameObject particleEffect;
    public Transform[] hitPoints;
    public Transform effectPoint;
    public GameObject levelUpRewardsPopup;
    private bool isPassiveAbilityUnlocked;

    public AudioClip[] attackSound;
    /// <summary>
    /// Counts attacks since the last extra attack clip played.
    /// </summary>
    private int attackCounter = 0;

    /// <summary>
    /// Each persisted property follows the same scheme. The getter writes a default when the key is
    /// missing, reloads the backing field and returns it; the setter updates the field, PlayerPrefs
    /// and the cloud copy. Allies with the same allyName therefore share saved state.
    /// </summary>
    public int CurrentDPSLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_level"))
            {
                PlayerPrefs.SetInt(allyName + "_level", 0);
            }

            currentDPSLevel = PlayerPrefs.GetInt(allyName + "_level");
            return currentDPSLevel;
        }

        set
        {
            currentDPSLevel = value;
            PlayerPrefs.SetInt(allyName + "_level", currentDPSLevel);
            CloudDataManager.Instance.SaveData(allyName + "_level", currentDPSLevel);
        }
    }

    public float Dps
    {
        get
        {
            // Built from the saved DPS level, so it holds before Start has set damage.
            return CalculateDamage() / attackSpeed;
        }
    }

    public bool IsUnlocked
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_is_unlocked"))
            {
                PlayerPrefs.SetInt(allyName + "_is_unlocked", 0);
            }

            isUnlocked = PlayerPrefs.GetInt(allyName + "_is_unlocked") == 1;
            return isUnlocked;
        }

        set
        {
            isUnlocked = value;
            PlayerPrefs.SetInt(allyName + "_is_unlocked", isUnlocked ? 1 : 0);
            CloudDataManager.Instance.SaveData(allyName + "_is_unlocked", isUnlocked);
        }
    }

    public int CurrentHPLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_current_hp_level"))
            {
                PlayerPrefs.SetInt(allyName + "_current_hp_level", 0);
            }

            currentHPLevel = PlayerPrefs.GetInt(allyName + "_current_hp_level");
            return currentHPLevel;
        }

        set
        {
            currentHPLevel = value;
            PlayerPrefs.SetInt(allyName + "_current_hp_level", currentHPLevel);
            CloudDataManager.Instance.SaveData(allyName + "_current_hp_level", currentHPLevel);
        }
    }

    public bool IsDead
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_is_dead"))
            {
                PlayerPrefs.SetInt(allyName + "_is_dead", 0);
            }

            isDead = PlayerPrefs.GetInt(allyName + "_is_dead") == 1;
            return isDead;
        }

        set
        {
            isDead = value;
            PlayerPrefs.SetInt(allyName + "_is_dead", isDead ? 1 : 0);
            CloudDataManager.Instance.SaveData(allyName + "_is_dead", isDead);
        }
    }

    public DateTime ReviveAtTime
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_revive_at_time"))
            {
                // PlayerPrefs has no 64-bit type, so the DateTime is kept as the string form of
                // ToBinary. A missing key is seeded from the field, which is default(DateTime)
                // unless it was set earlier.
                PlayerPrefs.SetString(allyName + "_revive_at_time", reviveAtTime.ToBinary().ToString());
            }

            reviveAtTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(allyName + "_revive_at_time")));
            return reviveAtTime;
        }

        set
        {
            reviveAtTime = value;
            PlayerPrefs.SetString(allyName + "_revive_at_time", reviveAtTime.ToBinary().ToString());
            CloudDataManager.Instance.SaveData(allyName + "_revive_at_time", reviveAtTime.ToBinary().ToString());
        }
    }

    public bool IsPassiveAbilityUnlocked
    {
        get
        {
            if (!PlayerPrefs.HasKey(allyName + "_passive_ability"))
            {
                PlayerPrefs.SetInt(allyName + "_passive_ability", 0);
            }

            isPassiveAbilityUnlocked = PlayerPrefs.GetInt(allyName + "_passive_ability") == 1;
            return isPassiveAbilityUnlocked;
        }

        set
        {
            isPassiveAbilityUnlocked = value;
            PlayerPrefs.SetInt(allyName + "_passive_ability", isPassiveAbilityUnlocked ? 1 : 0);
            CloudDataManager.Instance.SaveData(allyName + "_passive_ability", isPassiveAbilityUnlocked);
        }
    }

    public Button upgradeDPSButton;
    public Button upgradeHPButton;
    public Text name;
    public Text level;
    public Text levelProgress;
    public Text dpsLabel;
    public Text costToUpgardeDPS;
    public Text dpsToUpgarde;
    public Text hpProgress;
    public Text hpLabel;
    public Text costToUpgardeHpLabel;
    public Text hpToUpgardeLabel;
    public Image dpsBar;
    public Image hpBar;
    public Sprite activeDPS, activeHP, inActive;
    public Sprite descriptionImage;
    public string description;
    public GameObject heroPopup;
    public Button heroButton;
    public GameObject lockedPanel, freezePanel;
    public Button unlockButton;
    public Text priceToUnlock;
    public Sprite levelUpBar, normalDpsBar, normalHpBar;
    public Text freezeTimerLabel;

    public Text costToRiviveLabel;
    public Button reviveButton;
    public int reviveCost = 100;

    public Sprite weapon;
    public Sprite ultimate, passive;

    void Start ()
    {
        SetAllyStatus();
        // The attack timer starts now, so the first attack fires attackSpeed seconds after Start.
        startTime = Time.time;
        heroButton.onClick.AddListener(OnTapHero);
        // The unlock button shares the DPS upgrade handler, which performs the unlock on the first
        // press.
        unlockButton.onClick.AddListener(UpgradeDPSButtonCallBack);
        reviveButton.onClick.AddListener(Revive);
    }
	

    float startTime;
	void Update ()
    {
        // Purchases themselves don't check funds, so these interactable flags are what stop a buy
        // with too little money.
        upgradeDPSButton.interactable = costToUpgradeDPS <= StatsManager.Instance.CurrentEarnings;
        unlockButton.interactable = costToUnlock <= StatsManager.Instance.CurrentEarnings;
        upgradeHPButton.interactable = costToUpgardeHp <= StatsManager.Instance.CurrentEarnings;

        upgradeDPSButton.image.sprite = upgradeDPSButton.interactable ? activeDPS : inActive;
        upgradeHPButton.image.sprite = upgradeHPButton.interactable ? activeHP : inActive;


        // Reads the isUnlocked and isDead fields, last refreshed when SetAllyStatus ran the
        // property getters. An attack starts once attackSpeed seconds have passed since the
        // previous one.
        if (isUnlocked && Time.time > startTime + attackSpeed && !isDead)
        {
            startTime = Time.time;
            HitEffect();
            // Damage lands after one second, the same time HitEffect gives the particle to reach
            // its target.
            Invoke("DoDamage", 1.0f);
            // Integer Random.Range excludes its maximum, so this picks attack1 or attack2.
            animationTrackEntry = animator.state.SetAnimation(0, "attack" + UnityEngine.Random.Range(1,3), false);
            SoundManager.Instance.OnAllyThrow();
            attackCounter++;

            // A new divisor from 4 to 6 is drawn on each attack, so the extra clip plays at
            // irregular intervals; the counter resets whenever it does.
            if(attackCounter % UnityEngine.Random.Range(4,7) == 0)
            {
                attackCounter = 0;
                SoundManager.Instance.PlayClip(attackSound[UnityEngine.Random.Range(0, attackSound.Length)]);
            }
        }

        // Once the one-shot attack animation has ended, track 0 is empty and a looping idle is
        // started.
        animationTrackEntry = animator.state.GetCurrent(0);
        if (animationTrackEntry == null)
        {
            animationTrackEntry = animator.state.SetAnimation(0, "idle", true);
        }

        if (isDead)
        {
            // Only Hours, Minutes and Seconds are shown, so whole days are dropped; 100 seconds
            // left displays 00:01:40.
            TimeSpan diff = ReviveAtTime - DateTime.Now;
            string timeToRevive = String.Format("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
            freezeTimerLabel.text = timeToRevive;
            deadAlly.GetComponentInChildren<TextMesh>().text = timeToRevive;

            reviveButton.interactable = reviveCost <= StatsManager.Instance.Gems;

            // Once the deadline has passed, the ally revives without spending gems.
            if (diff.TotalSeconds <= 0)
            {
                ReviveOnTime();
            }
        }

        // Moves the tutorial to the unlock step once the player can afford an unlock and has seen
        // the tap-damage tutorial but not the unlock one.
        if(StatsManager.Instance.CurrentEarnings >= costToUnlock && !TutorialManager.Instance.IsAllyUnlockTutorialShown && TutorialManager.Instance.IsUpgradeTapDamageTutorialShown)
        {
            TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.TAP_ON_HEREOS_UNLOCK_ALLY);
        }
	}

    private void DoDamage()
    {
        // Reads damage when the delayed hit lands, so an upgrade made during the one-second delay
        // already applies.
        GameManager.Instance.DoDamage(damage);
    }

    private void HitEffect()
    {
        // The particle targets the hitPoints entry nearest to effectPoint. hitPoints needs at
        // least one entry, and the first is used if none lies within 10000 units.
        float minDistance = 10000;
        Vector3 hitPointToMove = hitPoints[0].position;
        Vector3 currentPosition = effectPoint.position;
        foreach (Transform hitPoint in hitPoints)
        {
            float distance = Vector3.Distance(currentPosition, hitPoint.position);
            if(distance < minDistance)
            {
                minDistance = distance;
                hitPointToMove = hitPoint.position;
            }
        }

        // The spawn depth is fixed at z = 2 whatever effectPoint's z is.
        currentPosition = new Vector3(currentPosition.x, currentPosition.y, 2f);
        GameObject currentParticleEffect = Instantiate(particleEffect, currentPosition, Quaternion.identity) as GameObject;
        iTween.MoveTo(currentParticleEffect, iTween.Hash("position", hitPointToMove, "time", 1, "easetype", iTween.EaseType.linear,
                      "oncomplete", "OnCompleteHitEffect", "oncompletetarget", gameObject,
                      "oncompleteparams", currentParticleEffect));
    }

    void OnCompleteHitEffect(GameObject effect)
    {
        // iTween calls this at the end of the move and passes the spawned effect as its parameter.
        Destroy(effect);
        SoundManager.Instance.OnAllyImpact();
    }

    /// <summary>
    /// updateHp is false for DPS upgrades, death and revive, so those do not raise health. Health
    /// grows from the DPS-level curve. At HP level 0 and at the game's start the ally heals to full;
    /// otherwise the gain is added and clamped to totalHealth. A revive heals to full.
    /// </summary>
    private void SetAllyStatus(bool updateHp = true)
    {
        // CalculateDamage goes through the CurrentDPSLevel property, which reloads
        // currentDPSLevel. The next lines read that field directly, so this call must stay first.
        damage = CalculateDamage();
        dps = damage / attackSpeed;
        // Mathf.Round rounds halves to even, so a quotient of 12.5 becomes a price of 12.
        costToUpgradeDPS = Mathf.Round(CalculateCostToUpgrade(currentDPSLevel) / Constants.allyUpgradeConstant);
        // Reading CurrentHPLevel here also refreshes currentHPLevel for the health check below.
        costToUpgardeHp = Mathf.Round(CalculateCostToUpgrade(CurrentHPLevel) / Constants.allyUpgradeConstant);

        if (updateHp)
        {
            float healthToIncrease = Mathf.Round(CalculateDamageToUpgrade(currentDPSLevel) / Constants.allyHealthConstant);
            totalHealth = totalHealth + healthToIncrease;

            if (currentHPLevel == 0 || currentHealth <= 0)
            {
                currentHealth = totalHealth;
            }
            else
            {
                currentHealth += healthToIncrease;
                currentHealth = currentHealth > totalHealth ? totalHealth : currentHealth;
            }
        }

        UpdateUIComponents();

        // This runs after UpdateUIComponents and overrides its animator toggle, so the animator is
        // also hidden while the ally is locked.
        animator.gameObject.SetActive(IsUnlocked && !isDead);
    }

    public void UpgradeDPSButtonCallBack()
    {
        // A locked ally pays costToUnlock and goes from level 0 to 1; an unlocked one pays the
        // cached DPS cost. Either way the level is saved before IsUnlocked, and
        // SetAllyStatus(false) then prices the next upgrade.
        if (!IsUnlocked)
        {
            SoundManager.Instance.OnUnlockHero();
            StatsManager.Instance.SubtractEarnings(costToUnlock);
            UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_UPGRADE, allyName + " Unlock Clicks", 0);
        }
        else
        {
            StatsManager.Instance.SubtractEarnings(costToUpgradeDPS);
            UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_UPGRADE, allyName + " DPS Clicks", 0);
        }

        CurrentDPSLevel = currentDPSLevel + 1;
        IsUnlocked = true;
        SetAllyStatus(false);

        AchievementsManager.Instance.OnLevelUpAlly();
        TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.NONE);
    }

    public void UpgradeHPButtonCallBack()
    {
        StatsManager.Instance.SubtractEarnings(costToUpgardeHp);
        CurrentHPLevel = currentHPLevel + 1;
        IsUnlocked = true;
        // Unlike the DPS path, this passes updateHp as true, so totalHealth rises and current
        // health grows with it.
        SetAllyStatus();

        AchievementsManager.Instance.OnLevelUpAlly();
        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_UPGRADE, allyName + " HP Clicks", 0);
    }

    float Factorial(float value)
    {
        float factorial = 1;
        for (var i = 2; i <= (int)value; i++)
            factorial += i;

        return factorial;
    }

    public void DecreaseHealth(float valueToDecrease)
    {
        // Hits are ignored for dead or locked allies, so the death is handled once, on the hit
        // that takes health to 0 or below.
        if (IsDead || !IsUnlocked)
        {
            return;
        }

        currentHealth -= valueToDecrease;

        if (currentHealth <= 0)
        {
            OnDied();
        }
    }

    private void OnDied()
    {
        IsDead = true;
        // The deadline is absolute wall-clock time and is saved, so the countdown continues across
        // sessions.
        ReviveAtTime = DateTime.Now.AddSeconds(reviveTimeInSecs);
        SetAllyStatus(false);
    }

    private void UpdateUIComponents()
    {
        // Rewrites every panel label from the current levels and cached stats. The IsUnlocked and
        // IsDead calls here also refresh the fields that Update reads.
        lockedPanel.SetActive(!IsUnlocked);
        freezePanel.SetActive(IsDead);
        priceToUnlock.text = NumberValueConverter.Instance.Convert(costToUnlock);
        name.text = allyName.Replace('.', ' ');
        // The ally level adds one for each full ten levels of DPS and of HP: DPS 23 and HP 5 give
        // 22/10 + 4/10 + 1 = Lvl3.
        level.text = string.Format("Lvl{0}", (CurrentDPSLevel - 1) / 10 + (currentHPLevel - 1) / 10 + 1);
        // A multiple of ten shows 10/10 rather than 0/10; level 23 shows 3/10.
        levelProgress.text = string.Format("{0}/10", CurrentDPSLevel % 10 == 0 ? 10 : currentDPSLevel % 10);
        dpsLabel.text = string.Format("DPS: " + NumberValueConverter.Instance.Convert(dps));
        costToUpgardeDPS.text = NumberValueConverter.Instance.Convert(costToUpgradeDPS);
        // Shows what the next DPS level adds. Because CalculateDamage already looks one level
        // ahead, the next level's damage uses the curve at level + 2.
        dpsToUpgarde.text = string.Format("+{0}", NumberValueConverter.Instance.Convert(Mathf.Round(CalculateDamageToUpgrade(currentDPSLevel + 2) / Constants.allyDPSConstant) - Mathf.Round(CalculateDamageToUpgrade(currentDPSLevel + 1) / Constants.allyDPSConstant)));
        hpProgress.text = string.Format("{0}/10", currentHPLevel % 10 == 0 ? 10 : currentHPLevel % 10);
        hpLabel.text = string.Format("HP: " + NumberValueConverter.Instance.Convert(currentHealth));
        costToUpgardeHpLabel.text = NumberValueConverter.Instance.Convert(costToUpgardeHp);
        // The HP gain shown is (CurrentHPLevel + 1) * 10, so level 4 shows +50.
        hpToUpgardeLabel.text = string.Format("+{0}", NumberValueConverter.Instance.Convert((CurrentHPLevel + 1) * 10));

        dpsBar.fillAmount = CurrentDPSLevel % 10 / 10f;
        hpBar.fillAmount = currentHPLevel % 10 / 10f;

        
        costToRiviveLabel.text = NumberValueConverter.Instance.Convert(reviveCost);

        deadAlly.SetActive(isDead);
        animator.gameObject.SetActive(!isDead);

        // At levels 10, 20 and so on the fill would be 0, so the bar shows full with the level-up
        // sprite and the next press opens the reward popup before upgrading. Listeners are cleared
        // first so they don't pile up across refreshes. The popup is added first so it reads the
        // levels before the upgrade raises them.
        if (dpsBar.fillAmount == 0 && currentDPSLevel > 1)
        {
            dpsBar.fillAmount = 1;
            dpsBar.sprite = levelUpBar;
            dpsToUpgarde.text = string.Format("Lvl +1");
            upgradeDPSButton.onClick.RemoveAllListeners();
            upgradeDPSButton.onClick.AddListener(ShowLevelUpRewardPopUp);
            upgradeDPSButton.onClick.AddListener(UpgradeDPSButtonCallBack);
        }
        else
        {
            dpsBar.sprite = normalDpsBar;
            upgradeDPSButton.onClick.RemoveAllListeners();
            upgradeDPSButton.onClick.AddListener(UpgradeDPSButtonCallBack);
        }

        // The HP bar gets the same level-up handling with its own handler.
        if (hpBar.fillAmount == 0 && currentHPLevel > 1)
        {
            hpBar.fillAmount = 1;
            hpBar.sprite = levelUpBar;
            hpToUpgardeLabel.text = string.Format("Lvl +1");
            upgradeHPButton.onClick.RemoveAllListeners();
            upgradeHPButton.onClick.AddListener(ShowLevelUpRewardPopUp);
            upgradeHPButton.onClick.AddListener(UpgradeHPButtonCallBack);
        }
        else
        {
            hpBar.sprite = normalHpBar;
            upgradeHPButton.onClick.RemoveAllListeners();
            upgradeHPButton.onClick.AddListener(UpgradeHPButtonCallBack);
        }
    }

    private float GetDPSOnLevel(int levelNo)
    {
        float dps = levelNo * Mathf.Pow(levelNo, baseDamage);
        dps = dps / attackSpeed;
        return dps;
    }

    public void OnTapHero()
    {
        MenuManager.Instance.ShowPanel(heroPopup);
        // Passes the same ally level that the panel's level label shows.
        heroPopup.GetComponent<HeroPopup>().SetupPopup(descriptionImage, allyName, ((CurrentDPSLevel - 1) / 10 + (currentHPLevel - 1) / 10 + 1), description, weapon, ultimate, passive, IsPassiveAbilityUnlocked);
    }

    public void UnlockPassiveAbility()
    {
        if (IsUnlocked)
        {
            IsPassiveAbilityUnlocked = true;
        }
    }

    #region revive
    public void Prestige()
    {
        // Locks the ally, sets both levels to 1 and clears the dead flag, then recomputes stats
        // with the health update on.
        IsUnlocked = false;
        CurrentHPLevel = 1;
        CurrentDPSLevel = 1;
        IsDead = false;
        SetAllyStatus();
    }

    private void Revive()
    {
        // Paid in gems by passing a negative amount to AddGems; Update enables the button only
        // when reviveCost is affordable.
        StatsManager.Instance.AddGems(-1 * reviveCost);
        IsDead = false;
        // Health is refilled here because SetAllyStatus(false) leaves health alone.
        currentHealth = totalHealth;
        SetAllyStatus(false);
        AchievementsManager.Instance.OnReviveHero();
    }

    private void ReviveOnTime()
    {
        IsDead = false;
        currentHealth = totalHealth;
        SetAllyStatus(false);
    }
    #endregion

    #region levelUp
    private void ShowLevelUpRewardPopUp()
    {
        MenuManager.Instance.ShowPanel(levelUpRewardsPopup);
        // Passes one above the current ally level, which is the level reached after this press:
        // DPS 10 and HP 1 give 9/10 + 0/10 + 2 = 2, matching DPS 11 afterwards.
        levelUpRewardsPopup.GetComponent<HeroLevelUpPopup>().Setup(((CurrentDPSLevel - 1) / 10 + (currentHPLevel - 1) / 10 + 2), AllyLevelUpRewardsManager.Instance.GetRandomRewards(), this);
        SoundManager.Instance.OnLevelUp();
    }

    private int GetAllyLevel()
    {
        return ((CurrentDPSLevel - 1) / 10 + (currentHPLevel - 1) / 10 + 2);
    }
    #endregion

    private float CalculateFactorForWithinStage10(int level)
    {
        // Natural log of a value that cycles with period factorForWithInStageModer as the level
        // rises, so the same factors repeat within each stage.
        return Mathf.Log((level - 1) % Constants.factorForWithInStageModer + Constants.factorForWithInStageAdder);
    }

    private float CalculateDamage()
    {
        // Looks one level ahead on the damage curve, scales the result by allyDPSConstant and adds
        // 1.
        return Mathf.Round(CalculateDamageToUpgrade(CurrentDPSLevel + 1) / Constants.allyDPSConstant) + 1;
    }

    private float CalculateDamageToUpgrade(int level)
    {
        // (ln(level × playerDamageMultiplier) + playerDamageAdder) raised to level /
        // playerDamageDivider, multiplied by the within-stage factor and rounded.
        return Mathf.Round(Mathf.Pow(Mathf.Log(level * Constants.playerDamageMultiplier) + Constants.playerDamageAdder, level / Constants.playerDamageDivider) * CalculateFactorForWithinStage10(level));
    }

    private float CalculateCostToUpgrade(int level)
    {
        // Applies the within-stage factor a second time and multiplies by
        // playerCostToUpgradeConstant; SetAllyStatus then divides the result by
        // allyUpgradeConstant.
        return Mathf.Round(CalculateDamageToUpgrade(level) * CalculateFactorForWithinStage10(level) * Constants.playerCostToUpgradeConstant);
    }
}
