/*
 * Drives the game through scripted input lines passed to Play, such as "tap", "click Name", "wait
 * seconds", "key escape", "type field text" and "pause", then checks the result through object
 * activity, label text, stored PlayerPrefs and console output. Most tests first write PlayerPrefs
 * and then call Restart or Relaunch, so the new start reads that state as if it had been saved in
 * an earlier session. Services such as billing, URLs, Android notifications, sign-in, ads and
 * audio are observed only through the tagged lines they print, which Output captures by swapping
 * Console.Out. CloudRecords reads the cloud store's file from the shared folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus and services, one test for each thing the game does, through the start's input lines.
/// </summary>
public class MenuAndServiceTests : GameTest
{
    // ------------------------------------------------------------------------------------------
    // Helpers

    /// <summary>
    /// Restart with meanwhile run while the program is closed (e.g. time passing).
    /// </summary>
    void Relaunch(Action meanwhile)
    {
        // The order is quit, change, save, start, so the writes made by meanwhile are the last
        // ones stored before the next start reads PlayerPrefs.
        Host.Quit();
        meanwhile();
        PlayerPrefs.Save();
        Start();
    }

    /// <summary>
    /// What the program prints to the console while act runs.
    /// </summary>
    static string Output(Action act)
    {
        // The previous writer is kept so that the finally block can put it back even if act
        // throws; otherwise all later console output would go into this test's StringWriter.
        TextWriter console = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return captured.ToString();
    }

    /// <summary>
    /// Wraps Play, so a test can run script lines and get back everything printed while they ran.
    /// </summary>
    string Output(params string[] lines)
    {
        return Output(() => Play(lines));
    }

    /// <summary>
    /// Split leaves one more piece than there are non-overlapping matches: for example, "x[a]y[a]"
    /// split on "[a]" gives "x", "y" and "", so the count is 3 - 1 = 2.
    /// </summary>
    static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    static void ShowTabs(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            // Each name becomes the key is_<name>_button; ShowTabs("home") sets is_home_button to
            // 1. The flags only take effect at the next Restart, which every caller does next.
            PlayerPrefs.SetInt("is_" + button + "_button", 1);
        }
    }

    /// <summary>
    /// Taps the monster once per enemy: strong enough (damage set high) to kill it at once.
    /// </summary>
    void KillWaveTenMinionAndBoss()
    {
        // The caller must have set current_wave to 10 and player_damage very high before
        // restarting, so that each tap in this fixed script kills whatever enemy is showing.
        Play("tap", "tap", "wait 1", "tap", "wait 1");
    }

    JsonElement[] CloudRecords()
    {
        try
        {
            // The file is expected to hold a JSON object whose Data property is an array with one
            // element per stored record.
            string text = File.ReadAllText(Path.Combine(folder, "cloud.json"));
            return JsonDocument.Parse(text).RootElement.GetProperty("Data").EnumerateArray().ToArray();
        }
        catch (Exception e) when (e is IOException || e is JsonException || e is System.Collections.Generic.KeyNotFoundException)
        {
            // A missing file, unreadable JSON or an absent Data property gives an empty array, so
            // Assert.Single fails with a clear count instead of the test throwing here.
            return new JsonElement[0];
        }
    }

    // ------------------------------------------------------------------------------------------
    // Store

    [Fact]
    public void StoreFreeDealEvery30MinutesGemDealsOpenGiftsAndPacksReachBillingUnpaid()
    {
        // The gift flag must be set before Restart, because the start reads it.
        ShowTabs("gift");
        Restart();
        Play("click StoreTab");
        Assert.Equal("FREE", TextOf("Deal1Label"));
        // The player has no gems yet, so the paid deal cannot be bought.
        Assert.False(Get<Button>("Deal2Button").interactable);
        // The free deal's gift holds half the tap damage upgrade cost (10); a second tap while it
        // opens does not close it.
        Play("click Deal1Button", "tap", "tap", "wait 1.1");
        Assert.Equal("5", TextOf("DealGoldLabel"));
        // The gift is already open, so this tap closes the deal panel; the 5 gold stays in the
        // store's total.
        Play("tap");
        Assert.False(Active("StandardDealPanel"));
        Assert.Equal("5", TextOf("StoreGoldLabel"));
        // After being used, the free deal shows a countdown that starts just under 30 minutes.
        Assert.StartsWith("00:29:", TextOf("Deal1Label"));
        Assert.False(Get<Button>("Deal1Button").interactable);

        // 350 gems pays exactly for deal 2 (50) and deal 3 (300): 350 - 50 = 300, then 300 - 300 =
        // 0.
        PlayerPrefs.SetInt("gems", 350);
        // Setting the reset time one second in the past means that on relaunch the countdown has
        // already run out, so deal 1 is free again.
        Relaunch(() => SaveTime("deal_reset_at_time", DateTime.Now.AddSeconds(-1)));
        // All four packs go to billing and come back unpaid, so the gem count must still be 350
        // afterwards.
        string billing = Output("click StoreTab", "click Pack1Button", "click Pack2Button", "click Pack3Button", "click Pack4Button");
        Assert.Equal("FREE", TextOf("Deal1Label"));
        for (int pack = 1; pack <= 4; pack++)
        {
            Assert.Contains("[billing] purchase com.solmezo.foodmonster.pack" + pack + ": not paid", billing);
        }
        Assert.Equal(350, PlayerPrefs.GetInt("gems"));

        // Deal 2 (50 gems): gold worth the upgrade cost, then an ally's passive; deal 3 (300 gems): an
        // epic gift starting with twice the cost.
        Play("click Deal2Button");
        // Deal 2 opens the plain gift box; the epic box is used only by deal 3.
        Assert.True(Active("GiftBox") && !Active("GiftBoxEpic"));
        Assert.Equal(300, PlayerPrefs.GetInt("gems"));
        Play("tap", "wait 1.1");
        Assert.Equal("Gold", TextOf("GiftName"));
        Assert.Equal("10", TextOf("GiftDescription"));
        // Once open, a tap on the gift shows the next item, and a tap elsewhere does nothing.
        Play("tap", "click GiftBox", "wait 1.1");
        Assert.StartsWith("Ally ", TextOf("GiftName"));
        Assert.Equal("Passive", TextOf("GiftDescription"));
        Assert.True(Active("GiftOpeningPanel"));
        // A tap on the gift after its last item closes the opening panel.
        Play("click GiftBox");
        Assert.False(Active("GiftOpeningPanel"));

        Play("click Deal3Button", "tap", "wait 1.1");
        Assert.True(Active("GiftBoxEpic") && !Active("GiftBox"));
        Assert.Equal(0, PlayerPrefs.GetInt("gems"));
        // The epic gift's first item is 20 gold, twice the cost of 10.
        Assert.Equal("20", TextOf("GiftDescription"));
        // The store's gold adds up all gifts: 5 from the free deal, 10 from deal 2 and 20 from
        // deal 3 give 35.
        Assert.Equal("35", TextOf("StoreGoldLabel"));
    }

    // ------------------------------------------------------------------------------------------
    // Passive earnings

    [Fact]
    public void PassiveEarningsPayTheAlliesGoldForTheTimeAway()
    {
        // Starting from 100 gold shows that the passive earnings are added to the balance and do
        // not replace it.
        PlayerPrefs.SetFloat("current_earnings", 100);
        PlayerPrefs.SetInt("Ally.One_is_unlocked", 1);
        PlayerPrefs.SetInt("Ally.One_level", 1);
        // Stores a close time one hour in the past, so the relaunch sees an hour spent away.
        Relaunch(() => SaveTime("close_time", DateTime.Now.AddHours(-1)));
        Assert.True(Active("PassiveEarningsButton"));
        float away = Get<PassiveGoldEarnings>("PassiveGoldEarnings").PassiveEarnings;
        // An hour at Ally One's 3 DPS kills 5400 minions of 2 HP, 4 gold each.
        Assert.InRange(away, 21600, 21601);

        // All five coins are clicked before the totals are checked.
        Play("click PassiveEarningsButton", "click PassiveCollect", "click Coin1", "click Coin2", "click Coin3", "click Coin4", "click Coin5");
        Assert.False(Active("PassiveEarningsPanel"));
        Assert.False(Active("PassiveEarningsButton"));
        // The label uses the same converter as the rest of the game, so this test does not depend
        // on the number format.
        Assert.Equal(NumberValueConverter.Instance.Convert(away), TextOf("PassiveEarningsLabel"));
        // 100 + 21600 gives about 21700, compared with a precision of 0 decimal places.
        Assert.Equal(100 + away, PlayerPrefs.GetFloat("current_earnings"), 0);
    }

    // ------------------------------------------------------------------------------------------
    // Options

    [Fact]
    public void OptionsSwitchSoundNotificationsAndLanguageOpenPrivacyAndGoBack()
    {
        ShowTabs("home", "relics");
        Restart();
        // A single script visits both tabs, changes every option and opens the privacy page, so
        // the url line is captured along with the rest.
        string url = Output("click RelicsTab", "click HomeTab", "click OptionsButton", "click SoundToggle", "click NotificationToggle", "click FrenchButton", "click PrivacyButton");
        Assert.Matches(@"\[url\] open https://\S*privacy", url);
        Assert.Equal("SoundToggleOff", Get<Image>("SoundToggle").sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("is_sound"));
        // Turning sound off is stored as is_sound 0 and also pauses the global AudioListener.
        Assert.True(AudioListener.pause);
        Play("click OptionsBack");
        Assert.False(Active("OptionsPanel"));
        Assert.True(Active("HomePanel"));
        Play("click RelicsTab");
        // After switching to French, the relic status label is shown in French.
        Assert.Equal("Débloquer", TextOf("SwordOfPowerStatus"));
        // Notifications were turned off above, so pausing schedules nothing.
        Assert.DoesNotContain("CreateNotification", Output("pause"));

        Restart();
        // Sound stays off after a restart, because it was read back from PlayerPrefs.
        Assert.True(AudioListener.pause);
        Play("click HomeTab", "click OptionsButton");
        Assert.Equal("NotificationToggleOff", Get<Image>("NotificationToggle").sprite.name);
        // Each setting is switched back, so the last asserts show sound on and English text again.
        Play("click SoundToggle", "click EnglishButton", "click OptionsBack", "click RelicsTab");
        Assert.False(AudioListener.pause);
        Assert.Equal("Unlock", TextOf("SwordOfPowerStatus"));
    }

    // ------------------------------------------------------------------------------------------
    // Local notifications

    [Fact]
    public void LocalNotificationsAreScheduledOnPauseAndQuitAndByTheDemoButton()
    {
        // A pause followed by a resume gives four CreateNotification calls, one for each delay
        // checked below.
        string paused = Output("pause", "resume");
        Assert.Equal(4, Count(paused, "[android] com.nutty.localnotification.GameLocalNotification.CreateNotification("));
        Assert.Contains(", Slash Heroes Food Monster, ", paused);
        // The delays are in seconds: 600 is ten minutes, 3600 one hour, 86400 one day and 172800
        // two days.
        foreach (int seconds in new[] { 600, 3600, 86400, 172800 })
        {
            Assert.Contains(", " + seconds + ")", paused);
        }
        // A restart also prints four scheduling calls.
        Assert.Equal(4, Count(Output(() => Restart()), "CreateNotification("));

        // The demo button schedules one test notification with its own title, text and a delay of
        // 10 seconds.
        string demo = Output("click Create Local Notification");
        Assert.Contains("CreateNotification(Hello Sam, This is a Test, Congrats! You are viewing Test Notification, 10)", demo);

        // With the notification flag at 0 before the restart, neither the start nor the pause
        // schedules anything.
        PlayerPrefs.SetInt("is_notifications", 0);
        Assert.DoesNotContain("CreateNotification", Output(() => { Restart(); Play("pause"); }));
    }

    // ------------------------------------------------------------------------------------------
    // Rate us

    [Fact]
    public void RateUsShowsOnEveryFifthLevelUntilRated()
    {
        // Level 4 wave 10 with damage of 1e30 means that clearing the boss moves the game to level
        // 5 wave 1, which is a multiple of five, so the rate panel shows.
        PlayerPrefs.SetInt("current_level", 4);
        PlayerPrefs.SetInt("current_wave", 10);
        PlayerPrefs.SetFloat("player_damage", 1e30f);
        Restart();
        KillWaveTenMinionAndBoss();
        Assert.Equal("Level : 5\nWave : 1/10", TextOf("StageStats"));
        Assert.True(Active("RateUsPanel"));
        // Picking four stars opens the store page and closes the panel.
        string rated = Output("click Star4", "wait 1");
        Assert.Contains("[url] open market://details?id=com.solmezo.foodmonster", rated);
        Assert.False(Active("RateUsPanel"));

        // Level 9 moves to 10, which is again a multiple of five, but the panel stays closed
        // because the game was already rated.
        PlayerPrefs.SetInt("current_level", 9);
        PlayerPrefs.SetInt("current_wave", 10);
        Restart();
        KillWaveTenMinionAndBoss();
        Assert.Equal("Level : 10\nWave : 1/10", TextOf("StageStats"));
        Assert.False(Active("RateUsPanel"));
    }

    // ------------------------------------------------------------------------------------------
    // Quit panel

    [Fact]
    public void QuitPanelOpensOnEscapeNoClosesItYesQuits()
    {
        Play("key escape");
        Assert.True(Active("QuitPanel"));
        Play("click QuitNo");
        Assert.False(Active("QuitPanel"));
        // The first escape opens the panel and the second closes it, so escape toggles the panel.
        Play("key escape", "key escape");
        Assert.False(Active("QuitPanel"));
        Play("key escape");
        Assert.Contains("[app] quit", Output("click QuitYes"));
        // Clicking yes both prints the quit line and sets the host's quit request.
        Assert.True(Host.QuitRequested);
    }

    // ------------------------------------------------------------------------------------------
    // Menus

    [Fact]
    public void MenusSwitchTabsAndBackEscapeOrATapOutsideCloseTheTopPanel()
    {
        ShowTabs("home", "heroes", "relics", "gift");
        Restart();
        Play("click HeroesTab");
        Assert.True(Active("HeroesPanel"));
        Assert.True(Get<Image>("HeroesTabActive").enabled);
        Play("click StoreTab");
        Assert.False(Active("HeroesPanel"));
        Assert.False(Get<Image>("HeroesTabActive").enabled);
        Assert.True(Active("StorePanel"));
        // Clicking the tab of the panel that is already open closes that panel.
        Play("click StoreTab");
        Assert.False(Active("StorePanel"));

        Play("click RelicsTab", "click RelicsClose");
        Assert.False(Active("RelicsPanel"));
        // Escape closes only the top panel, so Options closes and Home stays open below it.
        Play("click HomeTab", "click OptionsButton", "key escape");
        Assert.False(Active("OptionsPanel"));
        Assert.True(Active("HomePanel"));
        // A second escape closes Home and also clears its tab highlight.
        Play("key escape");
        Assert.False(Active("HomePanel"));
        Assert.False(Get<Image>("HomeTabActive").enabled);

        // This tap at 360,500 falls inside the options panel and leaves it open.
        Play("click HomeTab", "click OptionsButton", "tap 360 500");
        Assert.True(Active("OptionsPanel"));
        // This tap at 360,1200 falls outside the options panel and closes only the top panel, as
        // escape does.
        Play("tap 360 1200");
        Assert.False(Active("OptionsPanel"));
        Assert.True(Active("HomePanel"));
        Play("tap 360 1200");
        Assert.False(Active("HomePanel"));
        // The outside tap that closes the last panel does not open the quit panel, unlike an
        // escape with nothing open.
        Assert.False(Active("QuitPanel"));
    }

    // ------------------------------------------------------------------------------------------
    // Tutorial chain

    [Fact]
    public void TutorialChainLeadsFromTapDamageToAllyToAchievementsToFreeGift()
    {
        PlayerPrefs.SetInt("is_tap_tutorial", 1);
        // 100 gold is enough to pay the tap damage upgrade that the first tutorial step asks for.
        PlayerPrefs.SetFloat("current_earnings", 100);
        PlayerPrefs.SetInt("tap.count_current_status", 11);
        Restart();
        Assert.Equal("Upgrade tap damage", TextOf("TutorialText"));
        Assert.True(Active("HeroesTabArrow"));
        Play("click HeroesTab");
        Assert.True(Active("UpgradeTapDamageArrow") && !Active("HeroesTabArrow"));
        Play("click UpgradeTapDamageButton");
        Assert.Equal("Unlock your hero", TextOf("TutorialText"));
        Assert.True(Active("HeroesTabArrow") && !Active("UpgradeTapDamageArrow"));
        // Reopening the heroes tab moves the arrow to the ally unlock button.
        Play("click HeroesClose", "click HeroesTab");
        Assert.True(Active("UnlockAllyArrow"));
        Play("click Ally1Unlock", "click HeroesClose");
        // Once the ally is unlocked and the heroes panel is closed, the tutorial panel is gone.
        Assert.False(Active("TutorialPanel"));

        // The next tap brings up the achievement step.
        Play("tap");
        Assert.Equal("Collect achievement reward", TextOf("TutorialText"));
        Assert.True(Active("HomeTabArrow"));
        Play("click HomeTab");
        Assert.True(Active("AchievementsArrow") && !Active("HomeTabArrow"));
        Play("click AchievementsButton");
        Assert.False(Active("AchievementsArrow") || Active("TutorialPanel"));

        // A restart at level 2 wave 10 with damage of 1e30 clears the boss on taps, which leads to
        // the free gift step.
        PlayerPrefs.SetInt("current_level", 2);
        PlayerPrefs.SetInt("current_wave", 10);
        PlayerPrefs.SetFloat("player_damage", 1e30f);
        Restart();
        KillWaveTenMinionAndBoss();
        Assert.Equal("Open free gift", TextOf("TutorialText"));
        Assert.True(Active("StoreTabArrow"));
        Play("click StoreTab");
        Assert.True(Active("StoreBlackLayer") && !Active("StoreTabArrow"));
        Play("click Deal1Button");
        // Taking the free deal removes the store's dark layer and ends the tutorial panel.
        Assert.False(Active("StoreBlackLayer") || Active("TutorialPanel"));
    }

    // ------------------------------------------------------------------------------------------
    // Buttons revealed with progress

    [Fact]
    public void TabButtonsAreRevealedWithProgressAndStayRevealed()
    {
        // A new game shows none of the four tabs.
        Assert.False(Active("HeroesTab") || Active("HomeTab") || Active("StoreTab") || Active("RelicsTab"));

        // 10 gold is enough to show the heroes tab; the other values set up a boss fight that
        // reveals the store once it is won.
        PlayerPrefs.SetFloat("current_earnings", 10);
        PlayerPrefs.SetInt("tap.count_current_status", 11);
        PlayerPrefs.SetInt("current_level", 2);
        PlayerPrefs.SetInt("current_wave", 10);
        PlayerPrefs.SetFloat("player_damage", 1e30f);
        Restart();
        Assert.True(Active("HeroesTab"));
        Assert.False(Active("HomeTab"));
        KillWaveTenMinionAndBoss();
        Assert.True(Active("StoreTab"));

        // Level 11 together with an unlocked ally shows the home tab, but the relics tab stays
        // hidden.
        PlayerPrefs.SetInt("is_unlock_ally", 1);
        PlayerPrefs.SetInt("current_level", 11);
        Restart();
        Assert.True(Active("HeroesTab") && Active("StoreTab") && Active("HomeTab"));
        Assert.False(Active("RelicsTab"));
        // Relics are only revealed by a confirmed prestige, and the flag survives the restart that
        // follows.
        Play("click HomeTab", "click PrestigeButton", "click PrestigeConfirm");
        Assert.True(Active("RelicsTab"));
        Restart();
        Assert.True(Active("RelicsTab"));
    }

    // ------------------------------------------------------------------------------------------
    // Sign-in, leaderboard, log out

    [Fact]
    public void SignInShowsTheLeaderboardWithTheScoreAndLogOutSignsOut()
    {
        ShowTabs("home");
        PlayerPrefs.SetInt("tap.count_current_status", 11);
        Restart();
        // The first leaderboard click signs the player in.
        Assert.Contains("[play-games] signed in as Player", Output("click HomeTab", "click LeaderboardButton"));
        // Collecting the tap count achievement gives a score of 5, which is reported and then
        // shown on the leaderboard.
        string board = Output("click AchievementsButton", "click TapCountCollect", "click AchievementsClose", "click LeaderboardButton");
        Assert.Contains("[play-games] score 5 reported to YOUR_LEADERBOARD_ID", board);
        Assert.Contains("[play-games] leaderboard YOUR_LEADERBOARD_ID: Player 5", board);

        // A restart signs the player in again without any click.
        Assert.Contains("[play-games] signed in as Player", Output(() => Restart()));
        Assert.Contains("[play-games] signed out", Output("click HomeTab", "click LogOutButton"));
        Assert.False(Social.localUser.authenticated);
        // After logging out, a restart no longer signs in.
        Assert.DoesNotContain("signed in", Output(() => Restart()));
    }

    // ------------------------------------------------------------------------------------------
    // Cloud save

    [Fact]
    public void CloudSaveKeepsThePlayersDataRecordInParse()
    {
        ShowTabs("home");
        PlayerPrefs.SetInt("is_tap_tutorial", 1);
        Restart();
        Play("click HomeTab", "click LeaderboardButton"); // the sign-in creates the player's record
        Assert.Equal("Player", Assert.Single(CloudRecords()).GetProperty("username").GetString());

        Play("click OptionsButton", "click FrenchButton", "click SoundToggle");
        // The options changes update the same single record instead of adding another.
        JsonElement record = Assert.Single(CloudRecords());
        Assert.Equal("fr", record.GetProperty("language").GetString());
        Assert.False(record.GetProperty("is_sound").GetBoolean());
    }

    // ------------------------------------------------------------------------------------------
    // Save and resume

    [Fact]
    public void GameResumesAfterARestartWhereItWasLeft()
    {
        // The title, then ten taps of 1 damage: the minions of waves 1 to 3 (2, 3 and 5 HP).
        Play("tap");
        // With 1 damage, ten taps kill the minions of 2, 3 and 5 HP (2 + 3 + 5 = 10), so the game
        // reaches wave 4.
        for (int i = 0; i < 10; i++)
        {
            Play("tap");
        }
        // The upgrade uses the gold earned, raising tap damage to 3.
        Play("wait 8", "click HeroesTab", "click UpgradeTapDamageButton", "click HeroesClose");
        string[] left = { TextOf("StageStats"), TextOf("EarningsLabel"), TextOf("TapDamageLabel") };
        Assert.Equal("Level : 1\nWave : 4/10", left[0]);
        Assert.NotEqual("0", left[1]);
        Assert.Equal("3", left[2]);

        Restart();
        // After the restart the three labels match the captured values exactly, so wave, gold and
        // damage are all restored.
        Assert.Equal(left, new[] { TextOf("StageStats"), TextOf("EarningsLabel"), TextOf("TapDamageLabel") });
        Assert.True(Active("HeroesTab") && Active("Enemy"));
    }

    // ------------------------------------------------------------------------------------------
    // Tuning panel

    [Fact]
    public void TuningPanelShowsAndChangesTheBalanceConstants()
    {
        // goldToEarnAdder is a static field that the panel changes; it is restored in finally so
        // that other tests see the value it had before.
        float goldAdder = Constants.goldToEarnAdder;
        try
        {
            Play("click TuningButton");
            Assert.True(Active("StatsPanel"));
            // The fields start with the current constants, 4 and 50.
            Assert.Equal("4", Get<InputField>("goldAdder").text);
            Assert.Equal("50", Get<InputField>("enemyHpMultiplier").text);

            // No number: the handler's exception is printed and the game goes on.
            Assert.Contains("[exception] FormatException", Output("type goldAdder abc", "click SaveStatsButton"));
            Assert.True(Active("StatsPanel"));
            // The recorded exception is cleared so that the expected FormatException is not
            // counted against the test.
            Host.Errors.Clear();
            Play("type goldAdder 1000", "click SaveStatsButton");
            Assert.False(Active("StatsPanel"));

            // The wave 1 minion was set up before (4 gold); the wave 2 one gives the new 1000.
            Play("tap", "tap", "tap", "wait 1", "tap", "tap", "tap", "wait 8");
            Assert.Equal("Level : 1\nWave : 3/10", TextOf("StageStats"));
            // Starting from 0 gold, the wave 1 minion gives 4 and the wave 2 minion gives 1000,
            // for 1004 in total.
            Assert.Equal(1004, PlayerPrefs.GetFloat("current_earnings"));
        }
        finally
        {
            Constants.goldToEarnAdder = goldAdder;
        }
    }

    // ------------------------------------------------------------------------------------------
    // Sounds and music

    [Fact]
    public void SoundsAndMusicPlayAndAreMutedWithSoundOff()
    {
        // Carriage returns are removed so the check that the music line ends with a plain \n works
        // whatever line endings the console uses.
        Assert.Contains("[audio] MusicSource plays music music1\n", Output(() => Restart()).Replace("\r", ""));
        // These taps and the button click each play their sound on a separate source.
        string sounds = Output("tap", "tap", "tap", "wait 1", "click TuningButton");
        Assert.Contains("[audio] TapSource plays tapHit", sounds);
        Assert.Contains("[audio] EnemySource plays enemyDead", sounds);
        Assert.Contains("[audio] EffectsSource plays coins", sounds);
        Assert.Contains("[audio] EffectsSource plays buttonTap", sounds);

        PlayerPrefs.SetInt("is_sound", 0);
        string muted = Output(() => { Restart(); Play("tap", "tap"); });
        Assert.Contains("[audio] MusicSource plays music music1 (muted)", muted);
        // The tap sound name ends in one digit, and it is still played but marked as muted.
        Assert.Matches(@"\[audio\] TapSource plays tapHit\d \(muted\)", muted);
        // No audio line may end with a character other than ")", so every sound played while muted
        // carries the (muted) suffix.
        Assert.DoesNotMatch(@"\[audio\].*[^)]\r?\n", muted);
    }

    // ------------------------------------------------------------------------------------------
    // Number display

    [Fact]
    public void NumbersShowRoundedWithTheirUnit()
    {
        PlayerPrefs.SetFloat("current_earnings", 1234567);
        PlayerPrefs.SetFloat("player_damage", 12.6f);
        PlayerPrefs.SetFloat("damage_upgrade", 123456);
        // The key name is used exactly as the game reads it.
        PlayerPrefs.SetFloat("cost_upgarde_damage", 5e37f);
        Restart();
        // Earnings are shown to three significant digits with a unit: 1234567 becomes 1.23 M.
        Assert.Equal("1.23 M", TextOf("EarningsLabel"));
        // 12.6 rounds to 13.
        Assert.Equal("13", TextOf("TapDamageLabel"));
        // 123456 becomes 123 K, and 5e37 becomes 50.0 followed by its unit.
        Assert.Equal("Damage +123 K\nCost 50.0 HH", TextOf("DamageUpgradeButtonLabel"));
    }

    // ------------------------------------------------------------------------------------------
    // UI tweens and animations

    [Fact]
    public void UiTweensAndAnimationsRunAndEnd()
    {
        // A fixed seed makes the Random-driven parts of the animations repeat in the same way on
        // every run.
        UnityEngine.Random.InitState(33);
        ShowTabs("heroes", "gift");
        PlayerPrefs.SetInt("tap.count_current_status", 11);
        Restart();
        // TransitionColor: the achievement banner's text tints from yellow to white.
        Play("wait 0.5");
        // Yellow has a blue value of 0 and white has 1, so after 0.5 s the value is partway
        // between them, and after 1.1 s it is 1.
        Assert.InRange(Get<Text>("AchievementBannerText").color.b, 0.1f, 0.9f);
        Play("wait 0.6");
        Assert.Equal(1f, Get<Text>("AchievementBannerText").color.b);

        // TransitionMove and AnimationCompleteActions: the damage label moves to its end and goes.
        Transform labels = Get("FloatingLabels").transform;
        Play("tap", "tap", "wait 0.3");
        // Exactly one floating damage label exists while it is moving.
        Transform label = Assert.Single(labels.Cast<Transform>());
        Vector3 end = new Vector3(0, 120, 0);
        float distance = Vector3.Distance(label.localPosition, end);
        Play("wait 0.3");
        Assert.True(Vector3.Distance(label.localPosition, end) < distance);
        Play("wait 0.6");
        // Once its move has ended, the label is removed from the FloatingLabels parent.
        Assert.Empty(labels.Cast<Transform>());

        // TransitionAlpha: the tutorial hand, shown 5.5 s after the title, blinks.
        Play("wait 4.5");
        float alpha = Get<Image>("TutorialHand").color.a;
        Play("wait 0.3");
        Assert.True(Active("TutorialHand"));
        Assert.NotEqual(alpha, Get<Image>("TutorialHand").color.a);

        // ScaleAndRotateAnimation: the hero popup pops in.
        Play("click HeroesTab", "click Ally1HeroButton");
        Transform popup = Get("HeroPopup").transform;
        // The popup starts smaller and rotated, and after 0.7 s it is at full scale with no
        // rotation.
        Assert.True(popup.localScale.x < 1 && popup.eulerAngles.z > 0);
        Play("wait 0.7");
        Assert.Equal(1f, popup.localScale.x);
        Assert.Equal(0f, popup.eulerAngles.z);

        // SpriteAnimator and TransitionRotate: the opened free gift flips frames, its glow spins.
        Play("click HeroPopupBack", "click StoreTab", "click Deal1Button", "tap", "wait 1.05");
        // One frame of the opened gift is showing at 1.05 s, and 0.1 s later the next frame shows
        // while the glow's angle has changed.
        Assert.Equal("DealGiftFrame1", Get<Image>("DealGift").sprite.name);
        float angle = Get("DealEffect").transform.eulerAngles.z;
        Play("wait 0.1");
        Assert.Equal("DealGiftFrame2", Get<Image>("DealGift").sprite.name);
        Assert.NotEqual(angle, Get("DealEffect").transform.eulerAngles.z);

        // TransitionScale: the fairy button pulses.
        ClockPassed(Get<FairyRewardsManager>("FairyRewardsManager"), "startTime");
        Play("wait 0.3");
        // The bounds show that the scale is partway through a pulse and not at rest.
        Assert.InRange(Get("FairyButton").transform.localScale.x, 1.01f, 1.19f);
    }

    // ------------------------------------------------------------------------------------------
    // Ads

    [Fact]
    public void AdNetworksAreInitialisedAndRewardedVideosUnlockCollect()
    {
        // Unity Ads starts uninitialised in a new process: only the ad manager's start makes a
        // video ready, which the free reward button waits for.
        ClockPassed(Get<FreeRewardManager>("FreeRewardManager"), "startTime");
        // The short wait lets the manager react to its passed timer before the button is clicked.
        Play("wait 0.1", "click FreeRewardButton");
        // Before the video, only the watch button is shown.
        Assert.True(Active("VideoWatch") && !Active("VideoCollect"));
        Assert.Contains("[ads] showing video in zone rewardedVideoZone", Output("click VideoWatch"));
        Assert.True(Active("VideoCollect"));
        // After the video, only collect is shown; watch and cancel are hidden.
        Assert.False(Active("VideoWatch") || Active("VideoCancel"));
        Play("click VideoCollect");
        Assert.False(Active("RewardedVideoPanel"));

        // The second fairy offers a video.
        ClockPassed(Get<FairyRewardsManager>("FairyRewardsManager"), "startTime");
        // The first fairy's timer is passed and given time to run before the second one is passed.
        Play("wait 0.1");
        ClockPassed(Get<FairyRewardsManager>("FairyRewardsManager"), "startTime");
        Play("wait 0.1", "click FairyButton");
        Assert.True(Active("FairyWatch") && !Active("FairyCollect"));
        Play("click FairyWatch");
        Assert.True(Active("FairyCollect"));
        // As with the free reward, watching the video swaps the watch and cancel buttons for
        // collect.
        Assert.False(Active("FairyWatch") || Active("FairyCancel"));
    }
}
