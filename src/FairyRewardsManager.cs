/*
 * Runs a timed bonus offer. Every three minutes Update starts the FairyReward coroutine. That
 * coroutine rolls a gold amount, decides whether a rewarded video is offered, switches off any
 * running bonus and picks a random Reward from the inspector array. If the player does not collect
 * the offer within 60 seconds, DisableFairyReward hides it. OnCollectFairyReward applies the bonus
 * through Reward.Setup; timed bonuses are then counted down in Update against resetAtTime, and
 * gold is switched off after five seconds. Reward turns each bonus type on and off through static
 * flags owned by other managers.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Advertisements;

public class FairyRewardsManager : Singleton<FairyRewardsManager>
{
    
    /// <summary>
    /// Inspector-assigned bonus pool; FairyReward indexes it at random, so it must hold at least
    /// one entry.
    /// </summary>
    public Reward[] rewards;
    float rewardedGold;
    bool isCollected;
    /// <summary>
    /// Counts offers made; every second offer (2nd, 4th, ...) is eligible for the video option.
    /// </summary>
    int rewardCounter;

    Reward currentReward;

    /// <summary>
    /// End of the running timed bonus; it only means something while isTimeCalculationsEnabled is
    /// true.
    /// </summary>
    DateTime resetAtTime;
    bool isTimeCalculationsEnabled;
    bool watchVideo;


    public float RewardedGold
    {
        get
        {
            return rewardedGold;
        }
    }

    public bool WatchVideo
    {
        get
        {
            return watchVideo;
        }
    }

    public Reward CurrentReward
    {
        get
        {
            return currentReward;
        }
    }

    /// <summary>
    /// Wall-clock time of the next automatic offer, kept three minutes ahead.
    /// </summary>
    DateTime startTime;


    void Start () {
        startTime = DateTime.Now.AddMinutes(3);
	}



    void Update()
    {
        // While a timed bonus runs, each frame either ends it once resetAtTime has passed or
        // refreshes the panel with the remaining time; for example, 75 s left shows the reward
        // text followed by 1:15.
        if (isTimeCalculationsEnabled)
        {
            if ((resetAtTime - DateTime.Now).TotalSeconds <= 0)
            {
                // Clearing the flag first stops Update from calling DisableReward again on later
                // frames.
                isTimeCalculationsEnabled = false;
                DisableReward();
            }
            else
            {
                currentReward.UpdateUI(resetAtTime - DateTime.Now);
            }
        }

        // DateTime.Now is wall-clock time, so this interval keeps running regardless of
        // Time.timeScale.
        if ((startTime - DateTime.Now).TotalSeconds <= 0)
        {
            // Rescheduled before activating, so the next offer lands three minutes after this one.
            startTime = DateTime.Now.AddMinutes(3);
            ActivateFairyReward();
            
        }
    }

    public void ActivateFairyReward()
    {
        StartCoroutine(FairyReward(0));
    }

    /// <summary>
    /// Waits the given number of seconds (ActivateFairyReward passes 0), then prepares a fresh
    /// offer.
    /// </summary>
    IEnumerator FairyReward(float time)
    {
        yield return new WaitForSeconds(time);
        rewardCounter++;
        // Reset so that the 60-second timeout started at the end hides the new offer unless it is
        // collected.
        isCollected = false;
        // Integer Random.Range excludes the upper bound, so the multiplier is 2 to 5; an upgrade
        // cost of 40 yields 80 to 200 gold. The amount is rolled for every offer, even when the
        // reward picked is not GOLD.
        rewardedGold = StatsManager.Instance.CostToUpgardePlayerDamage * UnityEngine.Random.Range(2, 6);
        // The video is offered only on even-numbered offers, and only if an ad in the rewarded
        // zone is ready at this moment.
        watchVideo = (rewardCounter % 2 == 0) && Advertisement.IsReady(Constants.UNITY_ADS_REWARDED_AD_ZONE);
        UIManager.Instance.ShowFairyReward(true);

        // A still-running previous bonus is turned off before a new one is picked, so neither its
        // static flag nor its countdown stays set.
        if (currentReward != null)
        {
            isTimeCalculationsEnabled = false;
            currentReward.Disable();
        }

        // Integer range 0 to Length-1 can pick any entry; with an empty array the index would
        // throw.
        currentReward = rewards[UnityEngine.Random.Range(0, rewards.Length)];
        UIManager.Instance.SetFairyRewardIcon(currentReward.icon);

        // Starts the 60-second timeout for this offer.
        StartCoroutine(DisableFairyReward());
    }

    /// <summary>
    /// After 60 seconds, hides the offer panel unless OnCollectFairyReward has set isCollected in
    /// the meantime.
    /// </summary>
    IEnumerator DisableFairyReward()
    {
        yield return new WaitForSeconds(60);

        if (!isCollected)
        {
            UIManager.Instance.ShowFairyReward(false);
        }
    }

    public void OnCollectFairyReward()
    {   
        isCollected = true;
        UIManager.Instance.ShowFairyReward(false);
        UIManager.Instance.AnimateFairyReward();


        // Timed bonuses get their end time here, and Update counts down to it before calling
        // DisableReward; timeInSeconds 30 ends the bonus 30 s after collection.
        if (currentReward.isTimeConstraint())
        {
            isTimeCalculationsEnabled = true;
            resetAtTime = DateTime.Now.AddSeconds(currentReward.timeInSeconds);
        }
        else if(currentReward.type == Reward.Type.GOLD)
        {
            // Gold has no duration, so its gameplay panel is hidden five seconds later. Invoke
            // finds DisableReward by its name string, so renaming that method breaks this call.
            Invoke("DisableReward", 5.0f);
        }
        else if (currentReward.type == Reward.Type.REVIVE_POWERUP)
        {

        }

        currentReward.Setup();
        AchievementsManager.Instance.OnCollectFairyReward();
    }

    /// <summary>
    /// Target of both the Invoke in OnCollectFairyReward and the countdown in Update; it turns off
    /// whatever currentReward is at that moment.
    /// </summary>
    void DisableReward()
    {
        currentReward.Disable();
    }



    /// <summary>
    /// Plays an ad from the same rewarded zone that FairyReward checked for readiness.
    /// </summary>
    public void OnWatchVideo()
    {
        AdManager.Instance.ShowAd(Constants.UNITY_ADS_REWARDED_AD_ZONE, false);
    }

    /// <summary>
    /// Inspector-configured bonus: type selects which static flag Setup and Disable toggle, and
    /// timeInSeconds gives the duration of the timed types.
    /// </summary>
    [System.Serializable]
    public class Reward
    {
        public enum Type
        {
            GOLD, DOUBLE_COINS, DOUBLE_DAMAGE, TAP_HOLD, REVIVE_POWERUP
        }
        public Type type;
        public string textToShow;
        public float timeInSeconds;
        public Sprite icon;
        public Sprite icon2;




        /// <summary>
        /// Turns on the bonus effect through a static flag and shows its panel. GOLD drops
        /// RewardedGold.
        /// </summary>
        public void Setup()
        {
            switch (type)
            {
                case Type.GOLD:
                    float gold = FairyRewardsManager.Instance.RewardedGold;
                    string text = string.Format("{0} {1}", textToShow, NumberValueConverter.Instance.Convert(gold));
                    GoldDropManager.Instance.DropGold(gold);
                    UIManager.Instance.ShowFairyRewardGameplayPanel(true, icon, text);
                    break;

                case Type.DOUBLE_COINS:
                    StatsManager.isDoubleCoins = true;
                    // new TimeSpan(0, 0, s) splits the duration for display; 90 becomes 1 minute
                    // and 30 seconds.
                    TimeSpan time = new TimeSpan(0, 0, (int)timeInSeconds);
                    UIManager.Instance.ShowFairyRewardGameplayPanel(true, icon, string.Format("{0} {1}:{2}", textToShow, time.Minutes, time.Seconds));
                    break;

                case Type.DOUBLE_DAMAGE:
                    GameManager.isDoubleDamage = true;
                    TimeSpan time1 = new TimeSpan(0, 0, (int)timeInSeconds);
                    UIManager.Instance.ShowFairyRewardGameplayPanel(true, icon, string.Format("{0} {1}:{2}", textToShow, time1.Minutes, time1.Seconds));
                    break;

                case Type.REVIVE_POWERUP:



                    break;

                case Type.TAP_HOLD:
                    PlayerBehaviour.isTapAndHold = true;
                    TimeSpan time2 = new TimeSpan(0, 0, (int)timeInSeconds);
                    UIManager.Instance.ShowFairyRewardGameplayPanel(true, icon, string.Format("{0} {1}:{2}", textToShow, time2.Minutes, time2.Seconds));
                    break;
            }
        }

        /// <summary>
        /// Clears the flag that Setup set for this type, then hides the gameplay panel for every
        /// type, GOLD included.
        /// </summary>
        public void Disable()
        {
            switch(type)
            {
                case Type.GOLD:
                    break;
                case Type.DOUBLE_COINS:
                    StatsManager.isDoubleCoins = false;
                    break;
                case Type.DOUBLE_DAMAGE:
                    GameManager.isDoubleDamage = false;
                    break;
                case Type.REVIVE_POWERUP:
                    break;
                case Type.TAP_HOLD:
                    PlayerBehaviour.isTapAndHold = false;
                    break;
            }

            UIManager.Instance.ShowFairyRewardGameplayPanel(false, null, null);
        }

        /// <summary>
        /// True for the three types that set a static flag and need a countdown; false for GOLD and
        /// REVIVE_POWERUP.
        /// </summary>
        public bool isTimeConstraint()
        {
            return (type == Type.DOUBLE_COINS || type == Type.DOUBLE_DAMAGE || type == Type.TAP_HOLD);
        }

        /// <summary>
        /// Called every frame by Update with the remaining time; {2:00} pads seconds to two digits,
        /// so 65 s shows as 1:05.
        /// </summary>
        public void UpdateUI(TimeSpan time)
        {
            string text = string.Format("{0} {1}:{2:00}", textToShow, time.Minutes, time.Seconds);
            UIManager.Instance.ShowFairyRewardGameplayPanel(true, icon, text);
        }

        /// <summary>
        /// Builds this reward's label without applying the reward; REVIVE_POWERUP yields an empty
        /// string.
        /// </summary>
        public string GetTextToShow()
        {
            string text = string.Empty;
            switch (type)
            {
                case Type.GOLD:
                    // The same RewardedGold that Setup later drops.
                    float gold = FairyRewardsManager.Instance.RewardedGold;
                    text = string.Format("{0} {1}", textToShow, NumberValueConverter.Instance.Convert(gold));
                    break;

                case Type.DOUBLE_COINS:
                    TimeSpan time = new TimeSpan(0, 0, (int)timeInSeconds);
                    text = string.Format("{0} {1}:{2:00}", textToShow, time.Minutes, time.Seconds);
                    break;

                case Type.DOUBLE_DAMAGE:
                    TimeSpan time1 = new TimeSpan(0, 0, (int)timeInSeconds);
                    text = string.Format("{0} {1}:{2:00}", textToShow, time1.Minutes, time1.Seconds);
                    break;

                case Type.REVIVE_POWERUP:
                    break;

                case Type.TAP_HOLD:
                    TimeSpan time2 = new TimeSpan(0, 0, (int)timeInSeconds);
                    text = string.Format("{0} {1}:{2:00}", textToShow, time2.Minutes, time2.Seconds);
                    break;
            }

            return text;
        }
    }

}
