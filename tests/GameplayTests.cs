/*
 * Drives the game through the start's input lines ("tap", "wait", "hold", "click", "pause",
 * "resume") and checks what shows on screen and what is saved in PlayerPrefs, one test per game
 * feature. Each test seeds PlayerPrefs, calls Restart so the game loads with those values, then
 * plays and asserts on object activity, texts, sprites and saved keys. Deadlines on the device
 * clock are moved rather than waited for: ClockPassed writes a manager's private DateTime field,
 * SaveTime writes a saved binary time, and TimeUntil reads such a deadline back. Random.InitState
 * fixes the random draws where a test needs a monster, fairy or reward outcome to repeat.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The play itself, one test for each thing the game does, through the start's input lines.
/// </summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Gold as saved in PlayerPrefs, so assertions on it check the stored value rather than the
    /// rounded EarningsLabel text.
    /// </summary>
    static float Earnings => PlayerPrefs.GetFloat("current_earnings");

    /// <summary>The texts of the floating labels now on screen (damage in red, gold in yellow).</summary>
    static List<string> FloatingTexts(Color color)
    {
        // Takes the Text of each child of FloatingLabels and keeps those whose color equals the
        // given one exactly, so red picks damage labels and yellow picks gold labels.
        return Get("FloatingLabels").transform.Cast<Transform>()
            .Select(t => t.GetComponent<Text>()).Where(t => t.color.Equals(color)).Select(t => t.text).ToList();
    }

    static string SpriteOf(string name)
    {
        // Throws if the Image has no sprite, since .name is read on null.
        return Get<Image>(name).sprite.name;
    }

    static TimeSpan TimeUntil(object manager, string field)
    {
        // Reads the private DateTime by reflection and subtracts now, so a positive span means the
        // deadline is still ahead; the free reward test expects 55 to 60 seconds right after a
        // click.
        return (DateTime)manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager) - DateTime.Now;
    }

    /// <summary>
    /// What the seven level-up rewards change, in the order of their kinds: tap damage, hero HP
    /// level, revive time, tap upgrade cost, power-up cooldown, hero DPS level, power-up damage.
    /// </summary>
    static float[] RewardTargets(AlliesBehaviour ally, PowerUpsBehaviour power)
    {
        // Array positions must follow the order of Reward.Type, because AssertRewardApplied
        // indexes this array by the reward's enum value.
        return new[]
        {
            PlayerPrefs.GetFloat("player_damage"), PlayerPrefs.GetInt(ally.allyName + "_current_hp_level"), ally.reviveTimeInSecs,
            PlayerPrefs.GetFloat("cost_upgarde_damage"), power.timeToResetInSeconds, PlayerPrefs.GetInt(ally.allyName + "_level"), power.damageValue
        };
    }

    /// <summary>The reward's own target moved by its percent (levels by one); the others did not move.</summary>
    static void AssertRewardApplied(AllyLevelUpRewardsManager.Reward reward, float[] before, float[] after)
    {
        int kind = (int)reward.type;
        for (int i = 0; i < before.Length; i++)
        {
            // The HP level and DPS level slots hold levels, which rise by one instead of by a
            // percent.
            bool level = i == (int)AllyLevelUpRewardsManager.Reward.Type.HEALTH_INCREASE || i == (int)AllyLevelUpRewardsManager.Reward.Type.ALLY_DPS;
            // Example: a reward of value 10 on a 20 second cooldown expects 20 * 1.1 = 22; a DPS
            // reward on level 2 expects 3; every other slot must equal its value from before the
            // choice.
            float expected = i != kind ? before[i] : level ? before[i] + 1 : before[i] * (1 + reward.value / 100);
            // Compared within 0.001 so float rounding of the percent product does not fail the
            // check.
            Assert.True(Math.Abs(expected - after[i]) < 1e-3f, reward.type + ": target " + i + " is " + after[i] + ", expected " + expected);
        }
    }

    [Fact]
    public void FirstTapHidesTitleAndTapTutorialTextsFollow()
    {
        // A full second passes with the title still shown, so the title waits for a tap rather
        // than a timer.
        Play("wait 1");
        Assert.True(Active("Title"));
        Play("tap", "wait 1");
        Assert.False(Active("Title"));
        Assert.Equal("2 HP", TextOf("Health")); // that tap only left the title
        Assert.False(Active("TutorialPanel"));
        // The tutorial panel appears about a second after the title goes; its texts then change
        // about every 1.8 seconds, and the hand shows only with the tap hint.
        Play("wait 1");
        Assert.Equal("We are bieng attached by food monsters", TextOf("TutorialText"));
        Play("wait 1.8");
        Assert.Equal("No time to explain now... ATTAAACK", TextOf("TutorialText"));
        Assert.False(Active("TutorialHand"));
        Play("wait 1.8");
        Assert.Equal("Tap to kill monsters", TextOf("TutorialText"));
        Assert.True(Active("TutorialHand"));
        Play("wait 3.5");
        Assert.False(Active("TutorialPanel"));
        Assert.False(Active("TutorialHand"));

        // Once shown, the tap tutorial does not come back.
        Restart();
        // The tap after the restart leaves the title, and three seconds is past the delay of the
        // first tutorial text, yet no panel shows, so the tutorial's shown state survives in the
        // kept files.
        Play("tap", "wait 3");
        Assert.False(Active("Title"));
        Assert.False(Active("TutorialPanel"));
    }

    [Fact]
    public void TapSendsHitThatDamagesOnArrivalWithHealthBarLabelAndDps()
    {
        Play("tap", "tap"); // the first tap leaves the title
        // The hit travels as a projectile; health stays at 2 HP until it lands.
        Assert.True(Host.Find("TapProjectile(Clone)") != null);
        Assert.Equal("2 HP", TextOf("Health"));
        // Within 0.3 s the projectile is gone, a hit effect is shown and the damage is applied: 2
        // - 1 = 1 HP, so the bar fill is 1 / 2 = 0.5.
        Play("wait 0.3");
        Assert.True(Host.Find("TapProjectile(Clone)") == null);
        Assert.True(Host.Find("TapHitEffect(Clone)") != null);
        Assert.Equal("1 HP", TextOf("Health"));
        Assert.Equal(0.5f, Get<Image>("EnemyHealthBar").fillAmount);
        Assert.Equal(new[] { "1" }, FloatingTexts(Color.red));
        // The DPS label changes some frames after the hit, so it is polled for at most 40 frames,
        // stopping as soon as it leaves 0.
        for (int i = 0; i < 40 && TextOf("DPSLabel") == "0"; i++)
        {
            Host.Frame();
        }
        Assert.Equal("1", TextOf("DPSLabel"));
        // After 1.5 s with no taps the effect and label are gone and DPS is back to 0, so it only
        // counts recent damage.
        Play("wait 1.5");
        Assert.True(Host.Find("TapHitEffect(Clone)") == null);
        Assert.Empty(FloatingTexts(Color.red));
        Assert.Equal("0", TextOf("DPSLabel"));
    }

    [Fact]
    public void MinionKillsAdvanceWavesWaveTenBringsTimedBossBossKillNextLevel()
    {
        // Huge tap damage kills any minion or boss with one tap, so each tap advances one step.
        PlayerPrefs.SetInt("current_level", 5);
        PlayerPrefs.SetInt("current_wave", 9);
        PlayerPrefs.SetFloat("player_damage", 1e12f);
        Restart();
        Assert.Equal("Level : 5\nWave : 9/10", TextOf("StageStats"));
        Assert.Equal("background1", SpriteOf("Background"));
        Assert.Equal("music1", Get<AudioSource>("MusicSource").clip.name);

        // Killing the wave 9 minion moves to wave 10 without a boss timer yet.
        Play("tap", "tap", "wait 0.5"); // the first tap leaves the title
        Assert.Equal("Level : 5\nWave : 10/10", TextOf("StageStats"));
        Assert.False(Active("BossFightTimer"));

        // The wave 10 kill brings one of two bosses with a 30 second timer, a leave button and
        // boss music.
        Play("tap", "wait 0.5");
        Assert.Contains(TextOf("Name"), new[] { "Burger King", "Pizza Lord" });
        Assert.True(Active("BossFightTimer"));
        Assert.True(Active("LeaveBattleButton"));
        Assert.Equal("BOSS\nBATTLE", TextOf("BossFightText"));
        Assert.Equal("bossMusic", Get<AudioSource>("MusicSource").clip.name);
        // The timer text reads like "29.5 sec"; parsing with the invariant culture reads the
        // decimal point the same on any machine.
        float left = float.Parse(TextOf("BossFightTimerText").Replace(" sec", ""), CultureInfo.InvariantCulture);
        Assert.InRange(left, 29f, 30f);
        // The fill is the time left over 30, e.g. 29.5 / 30 ≈ 0.98, compared to two decimals.
        Assert.Equal(left / 30f, Get<Image>("Fill").fillAmount, 2);

        // Killing the boss moves to the next level at wave 1 and switches background and music to
        // the second set.
        Play("tap", "wait 1");
        Assert.Equal("Level : 6\nWave : 1/10", TextOf("StageStats"));
        Assert.False(Active("BossFightTimer"));
        Assert.False(Active("LeaveBattleButton"));
        Assert.Equal("background2", SpriteOf("Background"));
        Assert.Equal("music2", Get<AudioSource>("MusicSource").clip.name);
        // The level circles rotate: level 5 done, level 6 current with its first wave, level 7 next.
        Assert.Equal("completedLevelDash", SpriteOf("Level2Wave1"));
        // The circles fit circle (level - 1) % 3 + 1: level 5 gives circle 2, level 6 gives 3 and
        // level 7 gives 1.
        Assert.Equal("currentLevelCircle", SpriteOf("Level3Circle"));
        Assert.Equal("currentLevelDash", SpriteOf("Level3Wave1"));
        Assert.Equal("nextLevelDash", SpriteOf("Level3Wave2"));
        Assert.Equal("nextLevelCircle", SpriteOf("Level1Circle"));
    }

    [Fact]
    public void BossTimeoutLeaveBattleAndFightBossResumeAfterRestart()
    {
        // Starts at wave 10, so the first kill after the title brings the boss; with 200 damage
        // the minion dies to one tap, and the boss is left alone so its timer runs out.
        PlayerPrefs.SetInt("current_wave", 10);
        PlayerPrefs.SetInt("current_level", 1);
        PlayerPrefs.SetFloat("player_damage", 200);
        Restart();
        Play("tap", "tap", "wait 0.5"); // the first tap leaves the title, the second kills the minion
        Assert.True(Active("BossFightTimer"));

        // 29 s into the fight it is still on; the next second passes the 30 s limit.
        Play("wait 29");
        Assert.True(Active("BossFightTimer"));
        Play("wait 1");
        Assert.False(Active("BossFightTimer"));
        Assert.True(Active("FightBossButton"));
        Assert.False(Active("LeaveBattleButton"));
        // A timeout keeps the stage at wave 10 and brings back a normal monster, with a Fight Boss
        // button to retry.
        Assert.Equal("Failed to kill boss in time", TextOf("StageMessageText"));
        Assert.Equal("YOU\nLOST!", TextOf("BossFightText"));
        Assert.Equal("Level : 1\nWave : 10/10", TextOf("StageStats"));
        Assert.DoesNotContain(TextOf("Name"), new[] { "Burger King", "Pizza Lord" });

        // Retrying brings a boss straight back with a new timer.
        Play("click FightBossButton");
        Assert.Contains(TextOf("Name"), new[] { "Burger King", "Pizza Lord" });
        Assert.True(Active("BossFightTimer"));
        Assert.False(Active("FightBossButton"));

        // Leaving ends the fight without losing the stage and offers the retry again.
        Play("click LeaveBattleButton");
        Assert.DoesNotContain(TextOf("Name"), new[] { "Burger King", "Pizza Lord" });
        Assert.False(Active("BossFightTimer"));
        Assert.True(Active("FightBossButton"));

        // After a pause and resume the fight goes on, and its timer still ends it.
        Play("click FightBossButton", "pause", "resume", "wait 30.5");
        // 30.5 s covers the 30 s limit, with the pause and resume in between.
        Assert.False(Active("BossFightTimer"));
        Assert.True(Active("FightBossButton"));

        // Quitting during the fight saves it as left.
        Play("click FightBossButton");
        Restart();
        // After the restart there is a normal monster at wave 10 with the retry button, not a
        // running fight.
        Assert.True(Active("FightBossButton"));
        Assert.False(Active("BossFightTimer"));
        Assert.DoesNotContain(TextOf("Name"), new[] { "Burger King", "Pizza Lord" });
        Assert.Equal("Level : 1\nWave : 10/10", TextOf("StageStats"));

        // The first tap leaves the title, then the taps against the boss kill it and advance to
        // level 2.
        Play("click FightBossButton", "tap", "tap", "tap", "wait 0.5");
        Assert.Equal("Level : 2\nWave : 1/10", TextOf("StageStats"));
        Assert.False(Active("FightBossButton"));
    }

    [Fact]
    public void KilledMonsterDropsItsGoldAsCoinsCollectedByClickOrAfterSevenSeconds()
    {
        PlayerPrefs.SetInt("current_level", 3);
        PlayerPrefs.SetFloat("player_damage", 10000);
        Restart();
        // The level 3 monster's 5339 HP shows as 5.34 K; 10000 damage kills it in one tap.
        Assert.Equal("5.34 K HP", TextOf("Health"));
        Play("tap", "tap", "wait 0.5"); // the first tap leaves the title
        Assert.Equal("Level : 3\nWave : 2/10", TextOf("StageStats"));
        // The kill drops five coins, and the earnings label stays at 0 until they are collected.
        Assert.True(Enumerable.Range(1, 5).All(i => Active("Coin" + i)));
        Assert.Equal("0", TextOf("EarningsLabel"));

        // A clicked coin is collected within 0.7 s while the others stay.
        Play("click Coin1", "wait 0.7");
        Assert.False(Active("Coin1"));
        Assert.True(Active("Coin2"));
        float coin = Earnings;
        // Each coin is a fifth of the monster's gold, shown rounded in yellow: 297 / 5 = 59.4
        // shows "+59".
        Assert.Equal(new[] { "+" + Math.Round(coin) }, FloatingTexts(Color.yellow));

        // About 5.7 s after the drop the uncollected coins are still there; by 7.7 s they have
        // collected themselves.
        Play("wait 4.5");
        Assert.True(Active("Coin2"));
        Play("wait 2");
        Assert.DoesNotContain(Enumerable.Range(1, 5), i => Active("Coin" + i));
        Assert.Equal(5 * coin, Earnings, 3);
        // The label rounds the total: 297 shows "297".
        Assert.Equal(Math.Round(5 * coin).ToString(), TextOf("EarningsLabel"));
        // The monster of 5339 HP at wave 1 is worth round(4 + 5339 * 0.05 * ln 3) = 297 gold.
        Assert.Equal(297f, Earnings, 3);
    }

    [Fact]
    public void UpgradeTapDamageFromHeroesTabAndHudButton()
    {
        PlayerPrefs.SetFloat("current_earnings", 100);
        Restart();
        Play("tap");
        Assert.True(Active("HeroesTab"));
        Play("click HeroesTab");
        Assert.True(Active("HeroesPanel"));
        Assert.Equal("DMG: 1", TextOf("PlayerTapDamage"));
        // At damage 1 the next upgrade costs 10 and adds 2.
        Assert.Equal("10", TextOf("PlayerUpgradeCost"));
        Assert.Equal("+2", TextOf("PlayerUpgradeValue"));

        // Pays 10 (gold 100 → 90), damage 1 + 2 = 3, the next upgrade costs 21 for +3, and the
        // level progress reads 2/10.
        Play("click UpgradeTapDamageButton");
        Assert.Equal(120f, PlayerPrefs.GetFloat("player_current_health")); // 100 and 10 per damage point
        Assert.Equal("DMG: 3", TextOf("PlayerTapDamage"));
        Assert.Equal("21", TextOf("PlayerUpgradeCost"));
        Assert.Equal("+3", TextOf("PlayerUpgradeValue"));
        Assert.Equal("2/10", TextOf("PlayerLevelProgress"));
        Assert.Equal("3", TextOf("TapDamageLabel"));
        Assert.Equal("90", TextOf("EarningsLabel"));
        Assert.Equal("90", TextOf("HeroesGoldLabel"));
        // The HUD button label follows a purchase made in the heroes panel.
        Assert.Equal("Damage +3\nCost 21", TextOf("DamageUpgradeButtonLabel"));

        // The HUD button buys the same upgrade: 90 - 21 = 69 gold, damage 3 + 3 = 6, player level
        // 3.
        Play("click HeroesClose", "click DamageUpgradeButton");
        Assert.Equal("6", TextOf("TapDamageLabel"));
        Assert.Equal("69", TextOf("EarningsLabel"));
        Assert.Equal(6f, PlayerPrefs.GetFloat("player_damage"));
        Assert.Equal(3, PlayerPrefs.GetInt("player_level"));

        // A tap now deals the new 6 damage.
        Play("tap", "wait 0.3");
        Assert.Equal(new[] { "6" }, FloatingTexts(Color.red));

        // 69 pays the next 48, not the 99 after it.
        Play("click DamageUpgradeButton", "click DamageUpgradeButton");
        // 69 - 48 = 21 gold is left, and the unaffordable second click leaves the level at 4.
        Assert.Equal(21f, Earnings);
        Assert.Equal(4, PlayerPrefs.GetInt("player_level"));
    }

    [Fact]
    public void AlliesUnlockUpgradeAttackShowPopupAndLevelUpRewards()
    {
        PlayerPrefs.SetFloat("current_earnings", 1e6f);
        Restart();
        Play("click HeroesTab");
        Assert.True(Active("Ally1Locked"));
        Assert.False(Active("Ally1PowerUp"));
        // Unlocking costs 10 gold, shows the hero and its power-up button, and starts at DPS 3.
        Play("click Ally1Unlock");
        Assert.False(Active("Ally1Locked"));
        Assert.True(Active("Ally1Skeleton"));
        Assert.True(Active("Ally1PowerUp"));
        Assert.Equal("DPS: 3", TextOf("Ally1DPS"));
        Assert.Equal(1e6f - 10, Earnings);
        // Within a second the hero throws a projectile; after another second it has killed the 2
        // HP minion and the stage moves to wave 2.
        Play("wait 1");
        Assert.True(Host.Find("Ally1Projectile(Clone)") != null);
        Assert.Equal("2 HP", TextOf("Health"));
        Play("wait 1");
        Assert.Equal("Level : 1\nWave : 2/10", TextOf("StageStats"));

        // The DPS upgrade costs 3 (13 spent in all), raises DPS from 3 to 4 and the level progress
        // to 2/10.
        Play("click Ally1UpgradeDPS");
        Assert.Equal("DPS: 4", TextOf("Ally1DPS"));
        Assert.Equal("2/10", TextOf("Ally1LevelProgress"));
        Assert.Equal(1e6f - 13, Earnings);
        // The HP upgrade keeps its own level track, now at 1/10.
        Play("click Ally1UpgradeHP");
        Assert.Equal("HP: 104", TextOf("Ally1HP"));
        Assert.Equal("1/10", TextOf("Ally1HPProgress"));

        Play("click Ally1HeroButton");
        Assert.True(Active("HeroPopup"));
        // The popup title is the hero's saved name, with its dot.
        Assert.Equal("Ally.One", TextOf("HeroPopupName"));
        Assert.Equal("Lvl1", TextOf("HeroPopupLevel"));
        Assert.Equal("Ally One throws food back at the monsters.", TextOf("HeroPopupDescription"));
        Play("click HeroPopupBack");
        Assert.False(Active("HeroPopup"));

        // Every tenth DPS level the next press opens the level-up reward popup.
        for (int i = 0; i < 8; i++)
        {
            // Eight presses take the DPS level from 2 to 10.
            Play("click Ally1UpgradeDPS");
        }
        // At level 10 the gain label announces a hero level for the next press, and no popup is
        // open yet.
        Assert.Equal("Lvl +1", TextOf("Ally1DPSGain"));
        Assert.False(Active("HeroLevelUpPopup"));
        AlliesBehaviour ally = Get<AlliesBehaviour>("Ally1");
        PowerUpsBehaviour power = Get<PowerUpsBehaviour>("Ally1");
        // The pool is read before the popup opens, so the offered texts can be matched back to
        // Reward entries by Description.
        AllyLevelUpRewardsManager.Reward[] pool = Get<AllyLevelUpRewardsManager>("AllyLevelUpRewardsManager").rewards;
        // This press raises the hero to level 2 and offers two different rewards.
        Play("click Ally1UpgradeDPS");
        Assert.True(Active("HeroLevelUpPopup"));
        Assert.Equal("2", TextOf("LevelUpLevel"));
        Assert.Equal("Lvl2", TextOf("Ally1Level"));
        Assert.NotEqual(TextOf("LevelUpReward1Text"), TextOf("LevelUpReward2Text"));
        // Single throws unless exactly one reward in the pool has the first choice's description.
        AllyLevelUpRewardsManager.Reward chosen = pool.Single(r => r.Description == TextOf("LevelUpReward1Text"));
        // The targets are captured before choosing, so AssertRewardApplied can check that only the
        // chosen one moved.
        float[] before = RewardTargets(ally, power);
        Play("click LevelUpChoose1");
        Assert.False(Active("HeroLevelUpPopup"));
        AssertRewardApplied(chosen, before, RewardTargets(ally, power));

        // A saved hero resumes: one press is one upgrade.
        PlayerPrefs.SetInt("Ally.One_level", 9);
        Restart();
        float gold = Earnings;
        Play("click HeroesTab");
        // The DPS cost is parsed from its label with the invariant culture, and the next press
        // must take exactly that amount.
        float cost = float.Parse(TextOf("Ally1DPSCost"), CultureInfo.InvariantCulture);
        // From saved level 9 one press reaches 10 and no more; the next press opens the level-up
        // popup, as in a running session.
        Play("click Ally1UpgradeDPS");
        Assert.Equal(10, PlayerPrefs.GetInt("Ally.One_level"));
        Assert.Equal(gold - cost, Earnings);
        Assert.Equal("Lvl +1", TextOf("Ally1DPSGain"));
        Play("click Ally1UpgradeDPS");
        Assert.True(Active("HeroLevelUpPopup"));
    }

    [Fact]
    public void AllyDiesFreezesWithTimerAndRevivesForGemsOrOnTime()
    {
        // Level 21 monsters hit hard enough to kill a level 1 hero within a minute.
        PlayerPrefs.SetInt("current_level", 21);
        PlayerPrefs.SetInt("Ally.One_is_unlocked", 1);
        PlayerPrefs.SetInt("Ally.One_level", 1);
        PlayerPrefs.SetInt("Ally.One_current_hp_level", 1);
        PlayerPrefs.SetInt("is_heroes_button", 1);
        Restart();
        float full = Get<AlliesBehaviour>("Ally1").totalHealth;
        AssertFullHealth(full);
        // Seeding Random after the restart makes the monster's attacks repeat from run to run.
        UnityEngine.Random.InitState(9);
        for (int seconds = 0; seconds < 60 && !Active("Ally1Dead"); seconds++)
        {
            // Waits in one-second steps, at most 60, until the hero shows as dead.
            Play("wait 1");
        }
        Assert.True(Active("Ally1Dead"), "the monster never killed the hero");
        Assert.Equal(full, Get<AlliesBehaviour>("Ally1").totalHealth);
        Assert.False(Active("Ally1Skeleton"));
        Assert.Equal(1, PlayerPrefs.GetInt("Ally.One_is_dead"));
        // The dead timer shows between 1:30 and 1:49 left.
        Assert.Matches("^00:01:[34][0-9]$", Get<TextMesh>("Ally1DeadTimer").text);
        // A dead hero throws nothing.
        Play("wait 1.1");
        Assert.True(Host.Find("Ally1Projectile(Clone)") == null);
        Play("click HeroesTab");
        Assert.True(Active("Ally1Frozen"));
        // Revive is disabled because no gems are owned yet.
        Assert.False(Get<Button>("Ally1Revive").interactable);

        // Still frozen after a restart; with 100 gems the hero revives at once.
        PlayerPrefs.SetInt("gems", 100);
        Restart();
        Play("click HeroesTab");
        Assert.True(Active("Ally1Frozen"));
        // The death survives the restart, now with 1:00 to 1:39 left.
        Assert.Matches("^00:01:[0-3][0-9]$", TextOf("Ally1FreezeTimer"));
        // 100 gems pay the revive at once (100 → 0) and count toward the revive.hero achievement.
        Play("click Ally1Revive");
        Assert.False(Active("Ally1Frozen"));
        Assert.False(Active("Ally1Dead"));
        Assert.True(Active("Ally1Skeleton"));
        Assert.Equal(0, PlayerPrefs.GetInt("gems"));
        Assert.Equal(1, PlayerPrefs.GetInt("revive.hero_current_status"));
        AssertFullHealth(full);

        // Dead when the game closed, and the revive time passed meanwhile.
        PlayerPrefs.SetInt("Ally.One_is_dead", 1);
        // The revive deadline is saved one second in the past; after a restart and a short wait
        // the hero is alive again and its dead flag is cleared.
        SaveTime("Ally.One_revive_at_time", DateTime.Now.AddSeconds(-1));
        Restart();
        Play("wait 0.1");
        Assert.False(Active("Ally1Dead"));
        Assert.True(Active("Ally1Skeleton"));
        Assert.Equal(0, PlayerPrefs.GetInt("Ally.One_is_dead"));
    }

    void AssertFullHealth(float full)
    {
        // Full health must hold both in totalHealth and in the HP label, formatted by
        // NumberValueConverter.
        Assert.Equal(full, Get<AlliesBehaviour>("Ally1").totalHealth);
        Assert.Equal("HP: " + NumberValueConverter.Instance.Convert(full), TextOf("Ally1HP"));
    }

    [Fact]
    public void PowerUpSlowsTimeHitsBigThenCoolsDown()
    {
        // An unlocked level 1 hero at level 3, so its power-up is ready from the start.
        PlayerPrefs.SetInt("current_level", 3);
        PlayerPrefs.SetInt("Ally.One_is_unlocked", 1);
        PlayerPrefs.SetInt("Ally.One_level", 1);
        Restart();
        Assert.True(Active("Ally1PowerUp"));
        Assert.True(Get<Button>("Ally1PowerUp").interactable);
        Assert.False(Active("Ally1PowerUpTimer"));
        Assert.Equal(new Vector3(-280, -250, 0), Get("Ally1PowerUp").transform.localPosition);

        // Activating it halves the game speed and shows the overlay and the effect.
        Play("click Ally1PowerUp", "click Ally1PowerUp");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Active("PowerUpOverlay"));
        Assert.True(Active("Ally1PowerUpEffect"));
        // Within 2 s the blast deals one hit of 150 and the cooldown starts; 16:40 is 1000
        // seconds.
        Play("wait 2");
        Assert.Single(FloatingTexts(Color.red), "150");
        Assert.True(Host.Find("Ally1PowerUpBlast(Clone)") != null);
        Assert.False(Get<Button>("Ally1PowerUp").interactable);
        Assert.True(Active("Ally1PowerUpCooldown"));
        Assert.Matches("^16:(39|40)$", TextOf("Ally1PowerUpTimer"));
        // 2.2 s later the slow motion and effects are over, with timeScale back at 1.
        Play("wait 2.2");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("PowerUpOverlay"));
        Assert.False(Active("Ally1PowerUpEffect"));
        Assert.True(Host.Find("Ally1PowerUpBlast(Clone)") == null);

        // The cooldown runs on the device clock, across restarts.
        Restart();
        // The cooldown survives a restart.
        Assert.False(Get<Button>("Ally1PowerUp").interactable);
        Assert.True(Active("Ally1PowerUpTimer"));
        // A saved reset time one second in the past makes the power-up ready after the next
        // restart.
        SaveTime("Ally.One_reset_at_time", DateTime.Now.AddSeconds(-1));
        Restart();
        Assert.True(Get<Button>("Ally1PowerUp").interactable);
        Assert.False(Active("Ally1PowerUpTimer"));
        Assert.False(Active("Ally1PowerUpCooldown"));
    }

    [Fact]
    public void RelicsUnlockAndUpgradeFiveArtifactsWithTheirEffectsAndLocalisedStatus()
    {
        PlayerPrefs.SetInt("relicks", 100);
        PlayerPrefs.SetInt("is_relics_button", 1);
        PlayerPrefs.SetString("language", "fr");
        PlayerPrefs.SetInt("current_level", 3);
        PlayerPrefs.SetFloat("player_damage", 10000);
        PlayerPrefs.SetInt("Ally.One_is_unlocked", 1);
        PlayerPrefs.SetInt("Ally.One_level", 1);
        Restart();
        // Coin1 is collected before any artifact, so coin holds the coin value without bonus.
        Play("tap", "tap", "wait 0.3", "click Coin1"); // the first tap leaves the title
        float coin = Earnings;

        Play("click RelicsTab");
        // The status texts come in French, from the saved language.
        Assert.Equal("Débloquer", TextOf("SwordOfPowerStatus"));
        Assert.Equal("Lvl 0", TextOf("SwordOfPowerLevel"));
        Assert.Equal("+0%", TextOf("SwordOfPowerValue"));
        Assert.Equal("2", TextOf("SwordOfPowerCost"));
        // Buys Sword 2 levels, Gauntlet 1, Shield 3, Coin of Thrift 1 and Crown 1; the count label
        // then shows 74, so 26 relics were spent.
        Play("click SwordOfPowerUpgrade", "click SwordOfPowerUpgrade", "click GauntletOfMightUpgrade",
            "click ShieldOfHeroesUpgrade", "click ShieldOfHeroesUpgrade", "click ShieldOfHeroesUpgrade",
            "click CoinOfThriftUpgrade", "click CrownOfGoldUpgrade");
        Assert.Equal("Améliorer", TextOf("SwordOfPowerStatus"));
        Assert.Equal("Lvl 2", TextOf("SwordOfPowerLevel"));
        // The Sword at level 2 shows +8%, with its cost risen from 2 to 8.
        Assert.Equal("+8%", TextOf("SwordOfPowerValue"));
        Assert.Equal("8", TextOf("SwordOfPowerCost"));
        Assert.Equal("+24%", TextOf("ShieldOfHeroesValue"));
        Assert.Equal("-2%", TextOf("CoinOfThriftValue"));
        Assert.Equal("74", TextOf("RelicsCountLabel"));
        Assert.Equal(2, PlayerPrefs.GetInt("Sword.of.Power_current_level"));
        Play("click RelicsClose");

        // Gold +2%: a coin of the same drop is now worth 2% more.
        Play("click Coin2");
        // Earnings now hold coin plus Coin2, so Earnings - coin is Coin2 alone, expected at 1.02
        // times the first coin.
        Assert.Equal(coin * 1.02f, Earnings - coin, 3);
        // Tap damage 10000 with +8% global and +2% player.
        Play("tap", "wait 0.3");
        // 10000 × (1 + 0.08 + 0.02) = 11000, shown as "11.0 K".
        Assert.Contains("11.0 K", FloatingTexts(Color.red));
        // Hero damage 3 with +8% global and +24% hero.
        for (int i = 0; i < 70 && !FloatingTexts(Color.red).Contains("4"); i++)
        {
            // At most 70 frames for the hero's hit: 3 × (1 + 0.08 + 0.24) = 3.96, shown as "4".
            Host.Frame();
        }
        Assert.Contains("4", FloatingTexts(Color.red));
        // The next tap upgrade, 21 gold, costs 2% less.
        Play("click DamageUpgradeButton");
        // 21 × 0.98 = 20.58, compared to three decimals.
        Assert.Equal(21 * 0.98f, PlayerPrefs.GetFloat("cost_upgarde_damage"), 3);

        // After a restart the saved levels give their bonus before the Relics panel opens.
        Restart();
        Play("tap", "tap", "wait 0.3");
        // The same 11.0 K hit, with the panel never opened.
        Assert.Contains("11.0 K", FloatingTexts(Color.red));
    }

    [Fact]
    public void DemolishArtifactTradesGemsForRelicsAndResetsIt()
    {
        PlayerPrefs.SetInt("is_relics_button", 1);
        PlayerPrefs.SetInt("Sword.of.Power_current_level", 3);
        PlayerPrefs.SetInt("Crown.of.Gold_current_level", 1);
        PlayerPrefs.SetInt("gems", 60);
        Restart();
        // Gauntlet has no level, so demolishing it opens no popup.
        Play("click RelicsTab", "click GauntletOfMightDemolish");
        Assert.False(Active("DemolishPopup"));

        Play("click SwordOfPowerDemolish");
        Assert.True(Active("DemolishPopup"));
        // The level 3 Sword returns 6 relics for 50 gems.
        Assert.Equal("6", TextOf("DemolishReward"));
        Assert.Equal("50", TextOf("DemolishCost"));
        // Demolishing sets the level to 0, adds the 6 relics and takes 60 - 50 = 10 gems.
        Play("click DemolishButton");
        Assert.False(Active("DemolishPopup"));
        Assert.Equal("Lvl 0", TextOf("SwordOfPowerLevel"));
        Assert.Equal("+0%", TextOf("SwordOfPowerValue"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sword.of.Power_current_level"));
        Assert.Equal("6", TextOf("RelicsCountLabel"));
        Assert.Equal("10", TextOf("RelicsGemsLabel"));

        Play("click CrownOfGoldDemolish");
        // 10 gems are under the 50 gem cost, so the button is disabled.
        Assert.False(Get<Button>("DemolishButton").interactable);
        Play("click DemolishCancel");
        Assert.False(Active("DemolishPopup"));
        // Cancel leaves the Crown's level as it was.
        Assert.Equal(1, PlayerPrefs.GetInt("Crown.of.Gold_current_level"));
    }

    [Fact]
    public void FortuneCookieCrackedByHoldingUpgradesRandomArtifactShownInPopup()
    {
        PlayerPrefs.SetInt("is_relics_button", 1);
        PlayerPrefs.SetInt("relicks", 10);
        Restart();
        Play("click RelicsTab");
        Assert.Equal("10", TextOf("CrackCookieCost"));
        // Cracking spends all 10 relics, raises the next price to 50 and disables the button.
        Play("click CrackCookieButton");
        Assert.True(Active("CrackingCookiePanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("relicks"));
        Assert.Equal("50", TextOf("CrackCookieCost"));
        Assert.False(Get<Button>("CrackCookieButton").interactable);

        // A 0.5 s hold fills the bar part way (10% to 50%); a second without holding drains it to
        // 0 without cracking.
        Play("hold 0.5");
        Image bar = Get<Image>("CookieProgressBar");
        Assert.InRange(bar.fillAmount, 0.1f, 0.5f);
        Play("wait 1");
        Assert.Equal(0f, bar.fillAmount);
        Assert.True(Active("CrackingCookiePanel"));

        // A 3 s hold cracks the cookie and shows the reward popup.
        Play("hold 3");
        Assert.False(Active("CrackingCookiePanel"));
        Assert.True(Active("CookieCrackedPopup"));
        string[] keys = { "Sword.of.Power", "Shield.of.Heroes", "Gauntlet.of.Might", "Coin.of.Thrift", "Crown.of.Gold" };
        // Exactly one of the five artifacts rises to level 1, the rest stay at 0.
        string won = keys.Single(k => PlayerPrefs.GetInt(k + "_current_level") == 1);
        Assert.True(keys.All(k => k == won || PlayerPrefs.GetInt(k + "_current_level") == 0));
        // The artifact key becomes the prefix of its card's objects: "Sword.of.Power" gives
        // "SwordOfPower".
        string card = won.Replace(".of.", "Of");
        Assert.Equal(won, TextOf("CrackedArtifactName"));
        Assert.Equal(TextOf(card + "Ability"), TextOf("CrackedArtifactAbility"));
        Assert.Equal("+2%", TextOf("CrackedArtifactValue"));
        Assert.Equal("Lvl 1", TextOf(card + "Level"));

        // Claiming closes the popup and leaves the Relics panel open.
        Play("click CookieClaim");
        Assert.False(Active("CookieCrackedPopup"));
        Assert.True(Active("RelicsPanel"));
    }

    [Fact]
    public void PrestigeTradesProgressForRelics()
    {
        // A level 11 boss fight saved as left, 12 relics ready as the prestige reward, and gold,
        // damage and a hero to lose.
        PlayerPrefs.SetInt("current_level", 11);
        PlayerPrefs.SetInt("current_wave", 10);
        PlayerPrefs.SetInt("is_battle_left", 1);
        PlayerPrefs.SetInt("prestige_reward", 12);
        PlayerPrefs.SetInt("relicks", 3);
        PlayerPrefs.SetFloat("current_earnings", 500);
        PlayerPrefs.SetFloat("player_damage", 50);
        PlayerPrefs.SetInt("player_level", 20);
        PlayerPrefs.SetInt("Ally.One_is_unlocked", 1);
        PlayerPrefs.SetInt("Ally.One_level", 5);
        PlayerPrefs.SetInt("is_home_button", 1);
        Restart();
        // The Relics tab stays hidden before any prestige.
        Assert.False(Active("RelicsTab"));
        // A boss fight is running when the prestige starts.
        Play("click FightBossButton", "click HomeTab");
        Assert.True(Get<Button>("PrestigeButton").interactable);
        Play("click PrestigeButton");
        Assert.True(Active("PrestigePanel"));
        Assert.Equal("+12", TextOf("PrestigeRelicsLabel"));

        // Confirming resets the stage to level 1 wave 1, gold to 0 and tap damage to 1 with its
        // first upgrade, locks the hero again, adds 3 + 12 = 15 relics, sets the next reward to 10
        // and shows the Relics tab.
        Play("click PrestigeConfirm");
        Assert.False(Active("PrestigePanel"));
        Assert.Equal("+12", TextOf("PrestigeAnimationText"));
        Assert.Equal("Level : 1\nWave : 1/10", TextOf("StageStats"));
        Assert.Equal(15, PlayerPrefs.GetInt("relicks"));
        Assert.Equal(10, PlayerPrefs.GetInt("prestige_reward"));
        Assert.Equal(1, PlayerPrefs.GetInt("player_level"));
        Assert.Equal("0", TextOf("EarningsLabel"));
        Assert.Equal("1", TextOf("TapDamageLabel"));
        Assert.Equal("Damage +2\nCost 10", TextOf("DamageUpgradeButtonLabel"));
        Assert.True(Get("Ally1Locked").activeSelf);
        Assert.False(Active("Ally1Skeleton"));
        Assert.True(Active("RelicsTab"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_prestige_done"));
        Assert.Equal(1, PlayerPrefs.GetInt("prestige_current_status"));
        Assert.False(Get<Button>("PrestigeButton").interactable);

        // The boss fight that ran ends with the prestige.
        Assert.False(Active("BossFightTimer"));
        Assert.False(Active("LeaveBattleButton"));
        // 31 s is past the fight's 30 s limit, yet no retry button comes and the left flag is 0,
        // so the fight is gone.
        Play("wait 31");
        Assert.Equal(0, PlayerPrefs.GetInt("is_battle_left"));
        Assert.False(Active("FightBossButton"));
    }

    [Fact]
    public void AchievementCountsReachesGoalAndIsClaimedForGemsStarAndScore()
    {
        PlayerPrefs.SetInt("is_home_button", 1);
        PlayerPrefs.SetInt("is_logged_in", 1);
        Restart();
        // The later taps count toward the tap achievement.
        Play("tap"); // leaves the title, not counted
        for (int i = 0; i < 10; i++)
        {
            // Ten counted taps stay under the goal of 11.
            Play("tap");
        }
        Assert.Equal(10, PlayerPrefs.GetInt("tap.count_current_status"));
        Assert.False(Active("HomeTabNotification"));
        // The eleventh tap reaches 11/11, showing the badges and the banner.
        Play("tap");
        Assert.True(Active("HomeTabNotification"));
        Assert.True(Get("AchievementsNotification").activeSelf);
        Assert.Equal("Achievement unlocked: tap count 11/11", TextOf("AchievementBannerText"));

        Play("click HomeTab", "click AchievementsButton");
        Assert.True(Active("AchievementsPanel"));
        Assert.Equal("11/11", TextOf("TapCountStatus"));
        Assert.True(Active("TapCountCollectLabel"));
        Assert.Equal("TapCountStar1", SpriteOf("TapCountStar1"));
        // Claiming gives 10 gems, fills star 1, raises the goal to 12 and adds 5 to the
        // leaderboard score, also reported through Social.
        Play("click TapCountCollect");
        Assert.Equal(10, PlayerPrefs.GetInt("gems"));
        Assert.Equal("10", TextOf("HomeGemsLabel"));
        Assert.Equal("10", TextOf("GemsLabel"));
        Assert.True(Active("GemsBox"));
        Assert.Equal("starFilled", SpriteOf("TapCountStar1"));
        Assert.Equal("TapCountStar2", SpriteOf("TapCountStar2"));
        Assert.Equal("11/12", TextOf("TapCountStatus"));
        Assert.Equal(5, PlayerPrefs.GetInt("leaderboard_score"));
        Assert.Equal(5, ((GooglePlayGames.PlayGamesPlatform)Social.Active).GetScore("YOUR_LEADERBOARD_ID"));
        Assert.False(Active("HomeTabNotification"));
        Assert.False(Active("AchievementsNotification"));

        // Claimed: nothing more to collect until the next goal (12 taps).
        Assert.False(Active("TapCountCollectLabel"));
        // At 11/12 the second collect gives nothing: gems stay 10 and the level stays 1.
        Play("click TapCountCollect2");
        Assert.Equal(10, PlayerPrefs.GetInt("gems"));
        Assert.Equal(1, PlayerPrefs.GetInt("tap.count_current_level"));
    }

    [Fact]
    public void FairyEveryThreeMinutesGivesGoldDoubleCoinsDoubleDamageOrTapAndHoldWithOrWithoutVideo()
    {
        // With 1e6 damage any tap during a reward kills the monster.
        PlayerPrefs.SetFloat("player_damage", 1e6f);
        Restart();
        // Seed 7 makes the sequence of fairy rewards and video choices repeat.
        UnityEngine.Random.InitState(7);
        FairyRewardsManager fairy = Get<FairyRewardsManager>("FairyRewardsManager");
        // A second in, the fairy's 3 minute timer has not run out.
        Play("tap", "wait 1");
        Assert.False(Active("FairyButton"));
        var wanted = new HashSet<FairyRewardsManager.Reward.Type>
        {
            FairyRewardsManager.Reward.Type.GOLD, FairyRewardsManager.Reward.Type.DOUBLE_COINS,
            FairyRewardsManager.Reward.Type.DOUBLE_DAMAGE, FairyRewardsManager.Reward.Type.TAP_HOLD
        };
        // Only the rewards the game carries out are offered.
        Assert.True(wanted.SetEquals(fairy.rewards.Select(r => r.type)));
        bool withVideo = false, withoutVideo = false;
        int fairies = 0;
        // Stops once every wanted type and both the video and no-video paths have been seen, with
        // at most 30 fairies.
        for (; fairies < 30 && (wanted.Count > 0 || !withVideo || !withoutVideo); fairies++)
        {
            // Moving startTime into the past brings the fairy on the next frame.
            ClockPassed(fairy, "startTime");
            Play("wait 0.1");
            Assert.True(Active("FairyButton"));
            Play("click FairyButton");
            Assert.False(Active("FairyButton"));
            // With a video, Watch comes first and then only Collect; without one, the click gives
            // the reward at once; the panel is closed either way.
            if (fairy.WatchVideo)
            {
                withVideo = true;
                Assert.True(Active("FairyWatch"));
                Assert.False(Active("FairyCollect"));
                Play("click FairyWatch");
                Assert.True(Active("FairyCollect"));
                Assert.False(Active("FairyWatch"));
                Assert.False(Active("FairyCancel"));
                Play("click FairyCollect");
            }
            else
            {
                withoutVideo = true;
            }
            Assert.False(Active("FairyRewardPanel"));
            // Each reward type is checked in detail only the first time it comes.
            if (wanted.Remove(fairy.CurrentReward.type))
            {
                AssertFairyReward(fairy);
            }
            // Its time runs out before the next fairy: 30 s on the device clock, or 5 s for gold.
            ClockPassed(fairy, "resetAtTime");
            Play(fairy.CurrentReward.type == FairyRewardsManager.Reward.Type.GOLD ? "wait 5.1" : "wait 0.1");
            // Nothing of the bonus stays on before the next fairy.
            Assert.False(Active("FairyRewardStatus"));
            Assert.False(StatsManager.isDoubleCoins || GameManager.isDoubleDamage || PlayerBehaviour.isTapAndHold);
        }
        Assert.Empty(wanted);
        // The fairy achievement counts each fairy collected.
        Assert.Equal(fairies, PlayerPrefs.GetInt("fairy.rewards_current_status"));

        // The gold a fairy's video dialog offers is the gold it drops.
        FairyRewardsManager.Reward[] all = fairy.rewards;
        // The pool is narrowed to gold, and with seed 1 the loop waits for a fairy that asks for a
        // video.
        fairy.rewards = all.Where(r => r.type == FairyRewardsManager.Reward.Type.GOLD).ToArray();
        UnityEngine.Random.InitState(1);
        do
        {
            ClockPassed(fairy, "startTime");
            Play("wait 0.1");
        } while (!fairy.WatchVideo);
        Play("click FairyButton", "click FairyWatch");
        // The gold offered in the dialog must match the status text after collecting.
        string offered = TextOf("FairyRewardLabel");
        Play("click FairyCollect", "wait 0.1");
        Assert.Equal(offered, TextOf("FairyRewardStatusText"));

        // A fairy that comes while a collected bonus still counts down ends that bonus.
        fairy.rewards = all.Where(r => r.isTimeConstraint()).ToArray();
        ClockPassed(fairy, "startTime");
        // One timed bonus is collected and still counting down.
        Play("wait 0.1", "click FairyButton", "click FairyWatch", "click FairyCollect", "wait 0.1");
        Assert.True(Active("FairyRewardStatus"));
        ClockPassed(fairy, "startTime");
        // A new fairy comes while it runs, clearing its status and every bonus flag.
        Play("wait 0.1");
        Assert.True(Active("FairyButton"));
        Assert.False(Active("FairyRewardStatus"));
        Assert.False(StatsManager.isDoubleCoins || GameManager.isDoubleDamage || PlayerBehaviour.isTapAndHold);
        // The fairy's arrival puts the next one about 3 minutes ahead.
        Assert.InRange(TimeUntil(fairy, "startTime").TotalMinutes, 2.9, 3);
    }

    void AssertFairyReward(FairyRewardsManager fairy)
    {
        // A short wait lets the status text update.
        Play("wait 0.1");
        string status = TextOf("FairyRewardStatusText");
        switch (fairy.CurrentReward.type)
        {
            case FairyRewardsManager.Reward.Type.GOLD:
                // Gold is 20, 30, 40 or 50, equals RewardedGold, and drops as coins.
                Assert.Matches("^Gold [2-5]0$", status);
                Assert.Equal("Gold " + fairy.RewardedGold, status);
                Assert.True(Active("Coin1"));
                break;
            case FairyRewardsManager.Reward.Type.DOUBLE_COINS:
                Assert.Matches("^Double coins 0:(29|30)$", status);
                // Coins of earlier drops are collected by then; a kill drops new ones.
                Play("wait 7", "tap", "wait 0.3");
                // Coin1 is collected during the bonus and Coin2 of the same drop after it, so the
                // first must be worth double.
                float before = Earnings;
                Play("click Coin1");
                float doubled = Earnings - before;
                // Ends the bonus on its deadline before Coin2 is collected.
                ClockPassed(fairy, "resetAtTime");
                Play("wait 0.1");
                Assert.False(Active("FairyRewardStatus"));
                before = Earnings;
                Play("click Coin2");
                Assert.Equal(doubled, 2 * (Earnings - before), 3);
                break;
            case FairyRewardsManager.Reward.Type.DOUBLE_DAMAGE:
                Assert.Matches("^Double damage 0:(29|30)$", status);
                Play("tap", "wait 0.3");
                // 1e6 doubled is 2e6, shown as "2.00 M".
                Assert.Contains("2.00 M", FloatingTexts(Color.red));
                break;
            case FairyRewardsManager.Reward.Type.TAP_HOLD:
                Assert.Matches("^Tap and hold 0:(29|30)$", status);
                int taps = PlayerPrefs.GetInt("tap.count_current_status");
                // A 0.2 s hold counts 5 to 7 taps toward the tap achievement.
                Play("hold 0.2");
                Assert.InRange(PlayerPrefs.GetInt("tap.count_current_status") - taps, 5, 7);
                break;
        }
    }

    [Fact]
    public void FreeRewardVideoEveryMinuteDropsItsGold()
    {
        FreeRewardManager free = Get<FreeRewardManager>("FreeRewardManager");
        // A second in, the one-minute timer has not run out.
        Play("tap", "wait 1");
        Assert.False(Active("FreeRewardButton"));
        ClockPassed(free, "startTime");
        Play("wait 0.1");
        Assert.True(Active("FreeRewardButton"));

        // The click sets the next free reward about a minute ahead.
        Play("click FreeRewardButton");
        Assert.InRange(TimeUntil(free, "startTime").TotalSeconds, 55, 60);
        Assert.False(Active("FreeRewardButton"));
        Assert.True(Active("RewardedVideoPanel"));
        // The video offers 10, 20 or 30 gold.
        Assert.Contains(TextOf("VideoRewardLabel"), new[] { "10", "20", "30" });
        Assert.True(Active("VideoWatch"));
        Assert.True(Active("VideoCancel"));
        Assert.False(Active("VideoCollect"));
        // Watch swaps Watch and Cancel for Collect.
        Play("click VideoWatch");
        Assert.True(Active("VideoCollect"));
        Assert.False(Active("VideoWatch"));
        Assert.False(Active("VideoCancel"));
        // Collect drops the gold as coins.
        Play("click VideoCollect");
        Assert.False(Active("RewardedVideoPanel"));
        Assert.True(Active("Coin1"));
        // 7.7 s lets the coins collect themselves; gold started at 0, so earnings equal the offer.
        Play("wait 7.7");
        Assert.Equal(float.Parse(TextOf("VideoRewardLabel"), CultureInfo.InvariantCulture), Earnings, 3);

        Assert.False(Active("FreeRewardButton"));
        ClockPassed(free, "startTime");
        // Cancel closes the panel without gold, and the button waits for the next minute.
        Play("wait 0.1", "click FreeRewardButton", "click VideoCancel");
        Assert.False(Active("RewardedVideoPanel"));
        Assert.False(Active("FreeRewardButton"));
    }
}
