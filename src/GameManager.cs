/*
 * Central gameplay hub. DoDamage applies artifact bonuses and the double-damage flag to every hit
 * before passing it to the enemy, and CalculateDPS turns the hits counted each second plus
 * unlocked allies' DPS into CurrentDPS. Settings flags live in PlayerPrefs and are mirrored to
 * CloudDataManager on every write. Update dismisses the title on the first click, starting the
 * tutorial two seconds later. Prestige then resets the player, stats, stage and allies in turn.
 */
using UnityEngine;
using GooglePlayIAP;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Refreshed about once per second by CalculateDPS.
    /// </summary>
    float currentDPS;

    int tapCounter;
    float startTime;
    /// <summary>
    /// Damage of the most recent hit after bonuses, whether from the player or an ally;
    /// CalculateDPS multiplies it by the tap count.
    /// </summary>
    float totalDamage = 1.0f;
    bool isSoundEnabled = true;
    bool isPushNotificationsEnabled = true;
    bool isRateUs;
    bool isPrestigeDone;
    /// <summary>
    /// Static, so it keeps its value across scene loads; DoDamage ignores all hits while it is
    /// true.
    /// </summary>
    public static bool isTitleScreenShown = true;

    public AlliesBehaviour[] allies;
    public EnemiesBehaviour enemy;
    public ArtifectsBehaviour globalDamageArtifect;
    public ArtifectsBehaviour playerDamageArtifect;
    public ArtifectsBehaviour allyDamageArtifect;
    public ArtifectsBehaviour costToUpgradeArtifect;
    public ArtifectsBehaviour globalEarningsArtifect;
    /// <summary>
    /// Static flag set and cleared by the fairy DOUBLE_DAMAGE reward.
    /// </summary>
    public static bool isDoubleDamage = false;
    public GameObject title;
    public PlayerBehaviour player;

    public float TotalDamage
    {
        get
        {
            return totalDamage;
        }
        set
        {
            totalDamage = value;
        }
    }

    public float CurrentDPS
    {
        get
        {
            return currentDPS;
        }
        set
        {
            currentDPS = value;
        }
    }


    /// <summary>
    /// The getter writes a default of 1 (on) when the key is absent and re-reads PlayerPrefs on
    /// every access, so the field is only a cache. The setter stores 1 or 0 and also saves the
    /// value to the cloud.
    /// </summary>
    public bool IsSoundEnabled
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_sound"))
            {
                PlayerPrefs.SetInt("is_sound", 1); 
            }


            isSoundEnabled = PlayerPrefs.GetInt("is_sound") == 1 ? true : false;
            return isSoundEnabled;
        }
        set
        {
            isSoundEnabled = value;
            PlayerPrefs.SetInt("is_sound", isSoundEnabled ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_sound", isSoundEnabled);
        }
    }

    public bool IsPushNotificationsEnabled
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_notifications"))
            {
                PlayerPrefs.SetInt("is_notifications", 1);
            }

            isPushNotificationsEnabled = PlayerPrefs.GetInt("is_notifications") == 1 ? true : false;
            return isPushNotificationsEnabled;
        }
        set
        {
            isPushNotificationsEnabled = value;
            PlayerPrefs.SetInt("is_notifications", isPushNotificationsEnabled ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_notifications", isPushNotificationsEnabled);
        }
    }

    /// <summary>
    /// Defaults to 0 (false) on first read, unlike sound and notifications.
    /// </summary>
    public bool IsRateUs
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_rate_us"))
            {
                PlayerPrefs.SetInt("is_rate_us", 0);
            }

            isRateUs = PlayerPrefs.GetInt("is_rate_us") == 1 ? true : false;
            return isRateUs;
        }
        set
        {
            isRateUs = value;
            PlayerPrefs.SetInt("is_rate_us", isRateUs ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_rate_us", isRateUs);
        }
    }

    public bool IsPrestigeDone
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_prestige_done"))
            {
                PlayerPrefs.SetInt("is_prestige_done", 0);
            }

            isPrestigeDone = PlayerPrefs.GetInt("is_prestige_done") == 1 ? true : false;
            return isPrestigeDone;
        }
        set
        {
            isPrestigeDone = value;
            PlayerPrefs.SetInt("is_prestige_done", isPrestigeDone ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_prestige_done", isPrestigeDone);
        }
    }

    void Start ()
    {
        startTime = Time.time;
        // Muting works by pausing AudioListener globally.
        AudioListener.pause = !IsSoundEnabled;
        GPaymnetManagerExample.init();
    }
	

	void Update ()
    {
        CalculateDPS();

        // Only the first click while the title is shown leaves it; Invoke finds StartTutorial by
        // its name string and runs it two seconds later.
        if (isTitleScreenShown && Input.GetMouseButtonDown(0))
        {
            isTitleScreenShown = false;
            title.SetActive(false);
            player.enabled = true;
            Invoke("StartTutorial", 2);
        }

        // Checked every frame, and keeps switching to the prestige tutorial until TutorialManager
        // reports it shown.
        if(StageManager.Instance.CurrentLevel > Constants.prestigeLevel && !TutorialManager.Instance.IsPrestigeTutorialShown)
        {
            TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.PRESTIGE);
        }
    }

    void CalculateDPS()
    {
        // Each window lasts just over one second of Time.time. Five taps with a last hit of 10,
        // plus two unlocked allies with Dps 3 each, give 5×10+6 = 56.
        if (Time.time > (1 + startTime))
        {
            startTime = Time.time;

            float dps = tapCounter * TotalDamage;

            foreach (AlliesBehaviour ally in allies)
            {
                if(ally.IsUnlocked)
                {
                    dps += ally.Dps;
                }
            }

            CurrentDPS = dps;

            // Reset so the next window counts only its own taps.
            tapCounter = 0;
        }
    }

    public void DoDamage(float damageValue, bool isPlayerDamage = false)
    {
        if (isTitleScreenShown)
            return;

        if(isPlayerDamage)
        {
            tapCounter++;
        }

        // Each bonus is a percentage of the base damageValue added on top, not compounded; 100
        // with global 20 and player 10 gives 130, or 260 under double damage.
        TotalDamage = damageValue;
        if (globalDamageArtifect.CurrentLevel > 0)
        {
            TotalDamage += (globalDamageArtifect.CurrentValue / 100) * damageValue;
        }

        // Player hits get the player artifact and ally hits the ally artifact; the global artifact
        // applies to both.
        if (isPlayerDamage && playerDamageArtifect.CurrentLevel > 0)
        {
            TotalDamage += (playerDamageArtifect.CurrentValue / 100) * damageValue;
        }
        else if(!isPlayerDamage && allyDamageArtifect.CurrentLevel > 0)
        {
            TotalDamage += (allyDamageArtifect.CurrentValue /100) *damageValue;
        }


        if(isDoubleDamage)
        {
            TotalDamage = totalDamage * 2;
        }

        enemy.DoDamage(TotalDamage);
    }

    /// <summary>
    /// The flag is saved first; then the player, stats, stage and every ally are reset before
    /// achievements and the relics button are updated.
    /// </summary>
    public void Prestige()
    {
        IsPrestigeDone = true;
        PlayerBehaviour.Instance.Prestige();
        StatsManager.Instance.Prestige();
        StageManager.Instance.Prestige();

        foreach (AlliesBehaviour ally in allies)
        {
            ally.Prestige();
        }

        AchievementsManager.Instance.OnPrestige();
        GameUiProgressManager.Instance.OnShowRelicsButton();
    }

    /// <summary>
    /// Artifact values are percentages, so CurrentValue 15 returns 0.15; an artifact at level 0
    /// returns 0.
    /// </summary>
    public float GetArtifectsCostToUpgradePercentage ()
	{
        return costToUpgradeArtifect.CurrentLevel > 0 ? costToUpgradeArtifect.CurrentValue / 100 : 0;        
    }

    public float GetArtifectsGlobalEarningsPercentage ()
	{
        return globalEarningsArtifect.CurrentLevel > 0 ? globalEarningsArtifect.CurrentValue / 100 : 0;        
    }

    /// <summary>
    /// Picks any ally uniformly; there is no unlock check.
    /// </summary>
    public void DamageAnyAlly (float damageValue)
	{
        allies[UnityEngine.Random.Range(0, allies.Length)].DecreaseHealth(damageValue);
    }

    public void UnlockArtifectOnCookieCracked()
    {
        // Integer range 0 to 4 gives one case per artifact, so artifect is always reassigned
        // before the popup reads it.
        int randomArtifect = UnityEngine.Random.Range(0, 5);
        ArtifectsBehaviour artifect = new ArtifectsBehaviour();

        switch(randomArtifect)
        {
            case 0:
                globalDamageArtifect.UpgradeArtifectOnCookieCracked();
                artifect = globalDamageArtifect;
                break;

            case 1:
                playerDamageArtifect.UpgradeArtifectOnCookieCracked();
                artifect = playerDamageArtifect;
                break;

            case 2:
                allyDamageArtifect.UpgradeArtifectOnCookieCracked();
                artifect = allyDamageArtifect;
                break;

            case 3:
                costToUpgradeArtifect.UpgradeArtifectOnCookieCracked();
                artifect = costToUpgradeArtifect;
                break;

            case 4:
                globalEarningsArtifect.UpgradeArtifectOnCookieCracked();
                artifect = globalEarningsArtifect;
                break;
        }

        UIManager.Instance.ShowCrackedCookiePopup(artifect.name, artifect.artifectLabel.text, artifect.CurrentValue, artifect.artifectIcon);
    }

    /// <summary>
    /// Same ally sum as in CalculateDPS but without taps, computed on demand.
    /// </summary>
    public float CalculateAllyDps()
    {
        float dps = 0;

        foreach (AlliesBehaviour ally in allies)
        {
            if (ally.IsUnlocked)
            {
                dps += ally.Dps;
            }
        }

        return dps;
    }

    void StartTutorial()
    {
        TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.TAP);
    }
}
