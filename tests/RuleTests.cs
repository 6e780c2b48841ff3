using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on, each through the loaded Scene1: formulas
/// read back from the labels and the save, and the game's own public methods on the scene's
/// objects where the rule lives.
/// </summary>
public class RuleTests : GameTest
{
    static int I(string key) => PlayerPrefs.GetInt(key);
    static float F(string key) => PlayerPrefs.GetFloat(key);

    /// <summary>A saved game resumes: the values are stored (int, float or string), then the program starts again.</summary>
    void Resume(params (string key, object value)[] saved)
    {
        foreach ((string key, object value) in saved)
        {
            if (value is float f) PlayerPrefs.SetFloat(key, f);
            else if (value is string text) PlayerPrefs.SetString(key, text);
            else PlayerPrefs.SetInt(key, (int)value);
        }
        Restart();
    }

    static float Seconds(string timerText)
    {
        return float.Parse(timerText.Replace(" sec", ""), CultureInfo.InvariantCulture);
    }

    // ---------------------------------------------------------------------------------------
    // Damage with relics

    [Fact]
    public void DamageAddsGlobalRelicToAllPlayerRelicToTapsAllyRelicToOtherHitsAndDoubleDamageDoublesTheSum()
    {
        // Relic value = level * 2^level %: global 1 -> 2 %, player 2 -> 8 %, ally 3 -> 24 %.
        Resume(("Sword.of.Power_current_level", 1), ("Gauntlet.of.Might_current_level", 2),
               ("Shield.of.Heroes_current_level", 3), ("is_relics_button", 1), ("current_level", 3), ("current_wave", 1));
        GameManager game = GameManager.Instance;

        game.DoDamage(100, true);
        Assert.Equal(1f, game.TotalDamage); // ignored while the title is shown

        PastTitle();
        Play("click RelicsTab", "click RelicsClose"); // the relic values are set up when the panel first opens
        Assert.Equal("+24%", TextOf("ShieldOfHeroesValue"));

        Play("tap", "wait 0.5"); // a tap of damage 1: global and player relics
        Assert.Equal(1.10f, game.TotalDamage, 3);
        game.DoDamage(100, false); // an ally's hit: global and ally relics
        Assert.Equal(126f, game.TotalDamage, 3);
        game.DoDamage(100, true);
        Assert.Equal(110f, game.TotalDamage, 3);

        GameManager.isDoubleDamage = true;
        game.DoDamage(100, true);
        Assert.Equal(220f, game.TotalDamage, 3);
        game.DoDamage(100, false);
        Assert.Equal(252f, game.TotalDamage, 3);
    }

    // ---------------------------------------------------------------------------------------
    // Enemy health and gold

    [Fact]
    public void EnemyHealthAndGoldFollowLevelAndWaveAndTheBossHasTripleHealthAndDoubleGold()
    {
        // Level 1 wave 1: round((ln 50 + 50)^0.1 * ln 3) = 2 HP, gold round(4 + 2 * 0.05 * ln 3) = 4.
        Assert.Equal("2 HP", TextOf("Health"));
        PastTitle();
        Play("tap", "wait 1", "tap", "wait 1");
        Assert.Equal("Level : 1\nWave : 2/10", TextOf("StageStats"));
        Play("wait 8"); // coins auto-collected
        Assert.Equal(4f, F("current_earnings"), 3);

        // Wave 10: round((ln 500 + 50)^1 * ln 12) = 140 HP, gold round(4 + 140 * 0.05 * ln 12) = 21;
        // its boss: 420 HP and 42 gold.
        Resume(("current_level", 1), ("current_wave", 10), ("player_damage", 150f));
        Assert.Equal("140 HP", TextOf("Health"));
        PastTitle();
        Play("tap", "wait 8"); // the minion falls, its coins are collected, the boss comes
        Assert.Equal(4f + 21f, F("current_earnings"), 3);
        Assert.Equal("420 HP", TextOf("Health"));
        Assert.True(Active("BossFightTimer"));
        Play("tap", "wait 1", "tap", "wait 1");
        Assert.Equal("120 HP", TextOf("Health"));
        Play("tap", "wait 8");
        Assert.Equal("Level : 2\nWave : 1/10", TextOf("StageStats"));
        Assert.Equal(4f + 21f + 42f, F("current_earnings"), 3);
    }

    // ---------------------------------------------------------------------------------------
    // Upgrade costs and the cost relic

    [Fact]
    public void TapDamageUpgradeCostFollowsTheLevelFormulaFromTheSavedLevelAndTheCostRelicDiscountsIt()
    {
        Resume(("current_earnings", 1000f), ("is_heroes_button", 1), ("is_relics_button", 1), ("Coin.of.Thrift_current_level", 2));
        PastTitle();

        // Level 2: damage round((ln 100 + 10)^(2/6) * ln 4) = 3, cost round(3 * ln 4 * 5) = 21,
        // stored with the cost relic's -8 % (level 2) as 21 * 0.92.
        Play("click HeroesTab", "click UpgradeTapDamageButton");
        Assert.Equal(2, I("player_level"));
        Assert.Equal(3f, F("damage_upgrade"));
        Assert.Equal(19.32f, F("cost_upgarde_damage"), 2);
        Assert.Equal(990f, F("current_earnings"));
        Assert.Equal(3f, F("player_damage"));
        Assert.Equal("+3", TextOf("PlayerUpgradeValue"));
        Assert.Equal("19", TextOf("PlayerUpgradeCost"));
        Play("click HeroesClose");

        // After a restart the HUD button goes on from the saved level 2 to level 3: damage
        // round((ln 150 + 10)^0.5 * ln 5) = 6, cost round(6 * ln 5 * 5) = 48 less 8 %; paid 19.32.
        Restart();
        PastTitle();
        Play("click DamageUpgradeButton");
        Assert.Equal(3, I("player_level"));
        Assert.Equal(970.68f, F("current_earnings"), 2);
        Assert.Equal(6f, F("damage_upgrade"));
        Assert.Equal(44.16f, F("cost_upgarde_damage"), 2);
        Assert.Equal("Damage +6\nCost 44", TextOf("DamageUpgradeButtonLabel"));

        // Level 4: damage 11, cost round(11 * ln 6 * 5) = 99, stored as 99 * 0.92.
        Play("click DamageUpgradeButton");
        Assert.Equal(4, I("player_level"));
        Assert.Equal(11f, F("damage_upgrade"));
        Assert.Equal(91.08f, F("cost_upgarde_damage"), 2);
    }

    // ---------------------------------------------------------------------------------------
    // Allies: level-up every ten levels and the rewards

    [Fact]
    public void AllyLevelUpPopupOpensOnTheUpgradeAfterEveryTenthDpsOrHpLevel()
    {
        Resume(("current_earnings", 1e9f), ("is_heroes_button", 1),
               ("Ally.One_is_unlocked", 1), ("Ally.One_level", 11), ("Ally.One_current_hp_level", 9),
               ("Ally.Two_is_unlocked", 1), ("Ally.Two_level", 19));
        PastTitle();
        Play("click HeroesTab", "click Ally1UpgradeDPS"); // level 11 -> 12: no popup
        Assert.False(Active("HeroLevelUpPopup"));
        Assert.Equal(12, I("Ally.One_level"));
        Assert.StartsWith("+", TextOf("Ally1DPSGain"));

        Play("click Ally1UpgradeHP"); // HP level 10
        Assert.Equal("Lvl +1", TextOf("Ally1HPGain"));
        Assert.False(Active("HeroLevelUpPopup"));
        Play("click Ally1UpgradeHP");
        Assert.True(Active("HeroLevelUpPopup"));
        Assert.Equal("3", TextOf("LevelUpLevel"));
        Assert.Equal(11, I("Ally.One_current_hp_level"));
        Play("key escape");

        Play("click Ally2UpgradeDPS"); // level 20
        Assert.Equal("Lvl +1", TextOf("Ally2DPSGain"));
        Play("click Ally2UpgradeDPS");
        Assert.True(Active("HeroLevelUpPopup"));
        Assert.Equal("3", TextOf("LevelUpLevel"));
        Assert.Equal(21, I("Ally.Two_level"));
    }

    [Fact]
    public void EachOfTheSevenLevelUpRewardKindsChangesItsTarget()
    {
        Resume(("player_damage", 10f), ("Ally.One_is_unlocked", 1), ("Ally.One_level", 3), ("Ally.One_current_hp_level", 2));
        PastTitle();
        AlliesBehaviour ally = GameManager.Instance.allies[0];
        PowerUpsBehaviour power = ally.GetComponent<PowerUpsBehaviour>();

        AllyLevelUpRewardsManager.Reward[] rewards = AllyLevelUpRewardsManager.Instance.rewards;
        Assert.Equal(7, rewards.Length);
        foreach (AllyLevelUpRewardsManager.Reward reward in rewards)
        {
            reward.ally = ally;
            reward.SetupReward();
        }

        Assert.Equal(11f, F("player_damage"), 3);           // TAP_DAMAGE +10 %
        Assert.Equal(3, I("Ally.One_current_hp_level"));    // HEALTH_INCREASE
        Assert.Equal(4, I("Ally.One_level"));               // ALLY_DPS
        Assert.Equal(9f, F("cost_upgarde_damage"), 3);      // UPGRADE_COST -10 %

        // The power-up: cooldown 900 s instead of 1000 (POWERUP_COOLDOWN_TIME), hit +10 %
        // (POWERUP_DAMAGE).
        Assert.Equal(55f, power.damageValue, 3);
        Play("click Ally1PowerUp");
        float hit = 0;
        for (int i = 0; i < 90; i++)
        {
            Host.Frame();
            hit = Math.Max(hit, GameManager.Instance.TotalDamage);
        }
        Assert.InRange((power.ResetAtTime - DateTime.Now).TotalSeconds, 895, 900.5);
        Assert.Equal(ally.damage * 55f, hit, 2);

        ally.DecreaseHealth(1e9f); // REVIVE_TIME -10 %: frozen 90 s instead of 100
        Assert.InRange((ally.ReviveAtTime - DateTime.Now).TotalSeconds, 85, 90.5);
    }

    // ---------------------------------------------------------------------------------------
    // Boss timer, leave and fight

    [Fact]
    public void BossTimerCountsDownAndFightBossAfterLeavingRestartsTheFullThirtySeconds()
    {
        Resume(("current_level", 1), ("current_wave", 10), ("player_damage", 150f));
        PastTitle();
        Play("tap", "wait 10"); // the wave-10 minion falls, the boss comes
        Assert.InRange(Seconds(TextOf("BossFightTimerText")), 19.5f, 20.5f);
        Assert.Equal(0, I("is_battle_left"));

        Play("click LeaveBattleButton");
        Assert.Equal(1, I("is_battle_left"));
        Assert.Equal("140 HP", TextOf("Health"));
        Play("click FightBossButton");
        Assert.InRange(Seconds(TextOf("BossFightTimerText")), 29.8f, 30f);
        Assert.Equal("420 HP", TextOf("Health"));
        Assert.Equal(0, I("is_battle_left"));
    }

    // ---------------------------------------------------------------------------------------
    // Achievements

    [Fact]
    public void AchievementGoalIsRatioPowerLevelPlusConstantAPendingRewardSurvivesARestartAndLevelFiveCompletes()
    {
        Resume(("tap.count_current_level", 4), ("tap.count_current_status", 100), ("is_home_button", 1));
        Assert.Equal("100/26", TextOf("TapCountStatus")); // 2^4 + 10, reward pending
        Assert.True(Get("TapCountCollectLabel").activeSelf);
        PastTitle();
        Play("click HomeTab", "click AchievementsButton", "click TapCountCollect");
        Assert.Equal(10, I("gems"));
        Assert.Equal(5, I("tap.count_current_level"));
        Assert.Equal("Completed", TextOf("TapCountStatus"));
        Assert.Equal("", TextOf("TapCountReward"));
        Assert.False(Get<UnityEngine.UI.Button>("TapCountCollect").interactable);
        Play("key escape", "key escape", "tap");
        Assert.Equal(100, I("tap.count_current_status"));
    }

    // ---------------------------------------------------------------------------------------
    // Gifts and cookies

    [Fact]
    public void EpicGiftHoldsFourItemsGoldFirstThenAllyPassives()
    {
        Resume(("gems", 400), ("is_gift_button", 1),
               ("Ally.One_is_unlocked", 1), ("Ally.Two_is_unlocked", 1), ("Ally.Three_is_unlocked", 1));
        UnityEngine.Random.InitState(7);
        PastTitle();
        float gold = F("current_earnings");
        Play("click StoreTab", "click Deal3Button");
        Assert.Equal(100, I("gems"));
        Assert.True(Active("GiftBoxEpic"));
        Assert.False(Active("GiftBox"));

        // An item shows when the item pops in again from 20 % of its size.
        List<string> items = new List<string>();
        GameObject item = Get("GiftItem");
        float last = 1;
        void Look()
        {
            float scale = item.transform.localScale.x;
            if (item.activeInHierarchy && scale < last - 0.1f)
            {
                items.Add(TextOf("GiftName") + ": " + TextOf("GiftDescription"));
            }
            last = scale;
        }
        for (int click = 0; click < 6 && Active("GiftOpeningPanel"); click++)
        {
            Play("click GiftBoxEpic");
            Look();
            for (int f = 0; f < 45; f++)
            {
                Host.Frame();
                Look();
            }
            if (click == 0)
            {
                Assert.Equal(gold + 20f, F("current_earnings"), 3); // before coins of the allies' kills come in
            }
        }

        Assert.False(Active("GiftOpeningPanel"));
        Assert.Equal(4, items.Count);
        Assert.Equal("Gold: 20", items[0]); // twice the upgrade cost of 10
        string[] names = { "Ally One", "Ally Two", "Ally Three" };
        for (int i = 1; i < 4; i++)
        {
            string name = items[i].Replace(": Passive", "");
            Assert.Contains(name, names);
            Assert.Equal(1, I(name.Replace(' ', '.') + "_passive_ability"));
        }
    }

    [Fact]
    public void CookieCostGrowsFivefoldFromTenAndSpendsRelicsUntilTheyRunShort()
    {
        Resume(("relicks", 300), ("is_relics_button", 1));
        PastTitle();
        Play("click RelicsTab");
        Assert.Equal("10", TextOf("CrackCookieCost"));

        Play("click CrackCookieButton", "hold 3", "click CookieClaim");
        Assert.Equal(290, I("relicks"));
        Assert.Equal("50", TextOf("CrackCookieCost"));
        Play("click CrackCookieButton", "hold 3", "click CookieClaim");
        Assert.Equal(240, I("relicks"));
        Assert.Equal("250", TextOf("CrackCookieCost"));
        int levels = 0;
        foreach (string n in new[] { "Sword.of.Power", "Gauntlet.of.Might", "Shield.of.Heroes", "Coin.of.Thrift", "Crown.of.Gold" })
        {
            levels += I(n + "_current_level");
        }
        Assert.Equal(2, levels);

        Play("click CrackCookieButton"); // 240 < 250
        Assert.False(Active("CrackingCookiePanel"));
        Assert.Equal(240, I("relicks"));
        Assert.Equal(250, I("crack_cookie_cost"));
    }

    // ---------------------------------------------------------------------------------------
    // Number display

    [Fact]
    public void NumbersBelowAThousandAreRoundedAndLargerOnesTakeTheirUnitWithoutATrailingDot()
    {
        NumberValueConverter n = NumberValueConverter.Instance;
        Assert.Equal("0", n.Convert(0.4f));
        Assert.Equal("13", n.Convert(12.6f));
        Assert.Equal("999", n.Convert(999.4f));
        Assert.Equal("1.00 K", n.Convert(1000));
        Assert.Equal("12.3 K", n.Convert(12345));
        Assert.Equal("123 K", n.Convert(123456));
        Assert.Equal("1.50 M", n.Convert(1.5e6f));
        Assert.Equal("2.00 B", n.Convert(2e9f));
        Assert.Equal("4.56 T", n.Convert(4.56e12f));
        Assert.Equal("1.00 AA", n.Convert(1e15f));
        Assert.Equal("340 HH", n.Convert(3.4e38f)); // the largest float
    }

    // ---------------------------------------------------------------------------------------
    // Tutorial order

    [Fact]
    public void TutorialStepsApplyOnlyInOrderAndNoneAlwaysApplies()
    {
        Resume(("current_earnings", 100f)); // enough gold for an upgrade: its hint shows at once
        TutorialManager tutorial = TutorialManager.Instance;
        Assert.Equal("Upgrade tap damage", TextOf("TutorialText"));
        Assert.True(Active("HeroesTabArrow"));

        Play("tap", "wait 3"); // the tap hint asked for meanwhile is dropped
        Assert.Equal("Upgrade tap damage", TextOf("TutorialText"));
        Assert.Equal(0, I("is_tap_tutorial"));

        tutorial.SwitchState(TutorialManager.TutorialState.UNLOCK_ALLY); // out of order
        tutorial.SwitchState(TutorialManager.TutorialState.TAP_ON_HEREOS_UNLOCK_ALLY); // not from NONE
        Assert.Equal("Upgrade tap damage", TextOf("TutorialText"));
        Assert.Equal(0, I("is_unlock_ally"));

        Play("click HeroesTab");
        Assert.True(Active("UpgradeTapDamageArrow"));
        Assert.False(Active("HeroesTabArrow"));
        Assert.Equal(1, I("is_upgrade_tap_tutorial"));

        tutorial.SwitchState(TutorialManager.TutorialState.NONE);
        Assert.False(Active("UpgradeTapDamageArrow"));
        Assert.False(Active("TutorialPanel"));
        Play("wait 0.1"); // from NONE the ally hint applies
        Assert.Equal("Unlock your hero", TextOf("TutorialText"));
        tutorial.SwitchState(TutorialManager.TutorialState.HOME); // needs the ally hint done
        Assert.False(Active("HomeTabArrow"));
    }

    // ---------------------------------------------------------------------------------------
    // Menu stack and back button

    [Fact]
    public void OnlyTheTopPanelHidesAndATabClosedByBackReopensAtOnce()
    {
        Resume(("is_home_button", 1));
        PastTitle();
        Play("click HomeTab", "click OptionsButton", "click HomeClose"); // Home is not on top
        Assert.True(Active("HomePanel"));
        Assert.True(Active("OptionsPanel"));

        Play("key escape", "key escape");
        Assert.False(Active("HomePanel"));
        Assert.Equal(Color.white, Get<UnityEngine.UI.Text>("HomeTabText").color);
        Assert.True(PlayerBehaviour.isGamePlayScreen);

        Play("click HomeTab"); // the tab opens again at once
        Assert.True(Active("HomePanel"));
        Assert.True(Get<UnityEngine.UI.Image>("HomeTabActive").enabled);
    }

    // ---------------------------------------------------------------------------------------
    // Easing and tweens

    [Fact]
    public void EasingAtHalfTimeAndTheOnceLoopAndPingPongTweens()
    {
        Assert.Equal(5f, Easing.changeValue(0, 10, 0.5f, 1, EaseType.Linear), 4);
        Assert.Equal(2.5f, Easing.changeValue(0, 10, 0.5f, 1, EaseType.EaseInQuad), 4);
        Assert.Equal(7.5f, Easing.changeValue(0, 10, 0.5f, 1, EaseType.EaseOutQuad), 4);
        Assert.Equal(10f, Easing.changeValue(0, 10, 1, 1, EaseType.EaseOutQuad), 4);

        // Once and Loop on a HUD label, 1 -> 2 over 1 s.
        int done = 0;
        TransitionScale Tween(string name, TweenType type)
        {
            TransitionScale t = Get(name).AddComponent<TransitionScale>();
            t.from = Vector3.one;
            t.to = 2 * Vector3.one;
            t.type = type;
            t.oneTime = false;
            t.completeAction.AddListener(() => done++);
            return t;
        }
        Transform once = Tween("TapDamageLabel", TweenType.Once).transform;
        Transform loop = Tween("DPSLabel", TweenType.Loop).transform;
        Tween("EarningsLabel", TweenType.Loop).playReverse(); // ends once a second too
        Play("wait 0.5");
        Assert.InRange(once.localScale.x, 1.45f, 1.55f);
        Play("wait 0.6");
        Assert.Equal(2 * Vector3.one, once.localScale); // ends on its end value
        Assert.InRange(loop.localScale.x, 1f, 1.15f);   // started again from the start
        Assert.Equal(3, done);
        Play("wait 0.8");
        Assert.Equal(2 * Vector3.one, once.localScale);
        Assert.InRange(loop.localScale.x, 1.8f, 1.95f);

        // The fairy button's PingPong pulse, 1 -> 1.2 over 0.5 s, turns at each end.
        Transform pulse = Get("FairyButton").transform;
        UIManager.Instance.ShowFairyReward(true);
        Play("wait 0.25");
        Assert.InRange(pulse.localScale.x, 1.08f, 1.12f);
        Play("wait 0.5");
        Assert.InRange(pulse.localScale.x, 1.08f, 1.12f);
        Play("wait 0.1");
        Assert.InRange(pulse.localScale.x, 1.04f, 1.07f); // on the way down
        Play("wait 0.4");
        Assert.InRange(pulse.localScale.x, 1.08f, 1.12f); // turned at 1 and back up
    }

    // ---------------------------------------------------------------------------------------
    // Unpaid purchase

    [Fact]
    public void StorePacksReachBillingButGrantNothingUnpaid()
    {
        Resume(("gems", 7), ("relicks", 3), ("is_gift_button", 1));
        PastTitle();
        var inventory = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory;
        inventory.AddPurchase(Constants.inAppId1); // an owned pack is consumed before buying again
        Play("click StoreTab", "click Pack1Button", "click Pack2Button", "click Pack3Button", "click Pack4Button");
        Assert.False(inventory.IsProductPurchased(Constants.inAppId1));
        Assert.Equal(7, I("gems"));
        Assert.Equal(3, I("relicks"));
        Assert.Equal("7", TextOf("StoreGemsLabel"));
        Assert.False(Active("GiftOpeningPanel"));
        Assert.True(Active("StorePanel"));
    }
}
