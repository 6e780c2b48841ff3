/*
 * Builds Scene1 in code: Scene1Builder creates each game object and component, then sets their
 * fields and button listeners the way an inspector would. Build runs fixed stages: managers,
 * battlefield, canvas, HUD, popups, the four tab panels, three allies, the bottom tabs and the
 * tutorial. Each stage keeps objects in builder fields that later stages read, so the order
 * matters. Btn needs sound from the managers, Artifact needs demolishPopup, and BuildAlly needs
 * heroPopup, levelUpPopup, powerUps and hitPoints. Assets are identified only by name strings, and
 * most Images and sprite objects take a sprite named after the object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene1 as the Unity scene holds it: the managers, the battlefield, the HUD, the four tab panels,
/// the popups and the prefabs, wired as the inspector would wire them.
/// </summary>
public static partial class Scenes
{
    static void BuildScene1()
    {
        // A new builder on each call means no object references carry over from an earlier build.
        new Scene1Builder().Build();
    }

    /// <summary>
    /// Holds the objects one build stage creates so later stages can wire them in. Every field is
    /// filled during Build, and none is set before it.
    /// </summary>
    sealed class Scene1Builder
    {
        /// <summary>
        /// Screen rects used by Panel. Tab panels take a 720 by 620 area at the origin. Popups are
        /// 600 wide at x 60, leaving 60 on each side of 720. Full panels cover 720 by 1280.
        /// </summary>
        static readonly Rect TabRect = new Rect(0, 0, 720, 620);
        static readonly Rect PopupRect = new Rect(60, 300, 600, 700);
        static readonly Rect FullRect = new Rect(0, 0, 720, 1280);

        GameManager game;
        StageManager stage;
        SoundManager sound;
        LeaderboardManager leaderboard;
        AchievementsManager achievements;
        GoldDropManager gold;
        FairyRewardsManager fairy;
        AllyLevelUpRewardsManager levelUpRewards;
        AdManager ads;
        FreeRewardManager freeReward;
        PassiveGoldEarnings passive;
        TutorialManager tutorial;
        GameUiProgressManager progress;
        MenuManager menu;
        PanelManager panelManager;
        UIManager ui;

        GameObject field, canvas, hud, powerUps, powerUpOverlay, achievementBanner;
        GameObject homePanel, heroesPanel, relicsPanel, storePanel, demolishPopup;
        HomePanelManager home;
        HeroPanelManager heroes;
        GearPanelManager gear;
        StorePanelManager store;
        HeroPopup heroPopup;
        HeroLevelUpPopup levelUpPopup;
        GiftOpenningPanel giftPanel;
        Button achievementsButton;
        Transform[] hitPoints;
        /// <summary>
        /// Fixed at three entries: BuildAlly indexes its name and unlock-cost arrays, which also
        /// have three entries, by the same index.
        /// </summary>
        readonly AlliesBehaviour[] allies = new AlliesBehaviour[3];

        public void Build()
        {
            // Managers come first because every later stage assigns into their fields, and Btn
            // wires sound.OnButtonTap into each button it makes.
            BuildManagers();
            BuildBattlefield();
            BuildCanvas();
            BuildHud();
            // Popups must come before the relics panel, because each Artifact stores
            // demolishPopup. The home panel is already created in BuildCanvas, so the popup
            // buttons can call its methods.
            BuildPopups();
            BuildHomePanel();
            BuildHeroesPanel();
            BuildRelicsPanel();
            BuildStorePanel();
            // Allies are built after the panels and popups, because BuildAlly reads field,
            // heroesPanel, powerUps, powerUpOverlay, hitPoints, heroPopup and levelUpPopup.
            for (int i = 0; i < allies.Length; i++)
            {
                allies[i] = BuildAlly(i);
            }
            // BuildTabs and BuildTutorial both read achievementsButton and the panel fields, so
            // they run after the home panel and the allies are in place.
            BuildTabs();
            BuildTutorial();

            game.allies = allies;
            // One gift entry per ally. Entry i pairs allies[i] with the sprite "Ally" + (i + 1) +
            // "Ability", for example Ally2Ability for index 1.
            giftPanel.allyGifts = new GiftOpenningPanel.AllyGift[allies.Length];
            for (int i = 0; i < allies.Length; i++)
            {
                giftPanel.allyGifts[i] = new GiftOpenningPanel.AllyGift { ally = allies[i], ablilityIcon = S("Ally" + (i + 1) + "Ability") };
            }
        }

        // ------------------------------------------------------------------------------------
        // Shapes

        static Sprite S(string name)
        {
            // Sprites and clips are made from a name alone, so an asset is found only by this
            // string.
            return new Sprite(name);
        }

        static AudioClip C(string name)
        {
            return new AudioClip(name);
        }

        /// <summary>
        /// Numbering starts at 1: Sprites("background", 3) gives background1, background2 and
        /// background3. Clips follows the same rule.
        /// </summary>
        static Sprite[] Sprites(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = S(name + (i + 1));
            }
            return sprites;
        }

        static AudioClip[] Clips(string name, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                clips[i] = C(name + (i + 1));
            }
            return clips;
        }

        /// <summary>
        /// Splits on dots and upper-cases the first letter of each part, so "kill.boss" becomes
        /// "KillBoss" and "Sword.of.Power" becomes "SwordOfPower". Each part must be non-empty,
        /// because part[0] is read.
        /// </summary>
        static string Pascal(string key)
        {
            string result = "";
            foreach (string part in key.Split('.'))
            {
                result += char.ToUpperInvariant(part[0]) + part.Substring(1);
            }
            return result;
        }

        /// <summary>
        /// The parent is set before the position, so x and y are relative to the parent, or to the
        /// world when there is no parent. An inactive object is switched off only after it is
        /// created.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            go.transform.localPosition = new Vector3(x, y, 0);
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>
        /// Each component gets its own new child object named after it, so a label's object and its
        /// Text share one name.
        /// </summary>
        static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// Managers are root objects named after their type, for example "GameManager".
        /// </summary>
        static T Manager<T>() where T : Component, new()
        {
            return Obj(typeof(T).Name).AddComponent<T>();
        }

        static Transform Point(string name, GameObject parent, float x, float y)
        {
            return Obj(name, parent, true, x, y).transform;
        }

        static Text Label(string name, GameObject parent, string text = "", bool active = true)
        {
            Text label = Add<Text>(name, parent, active);
            label.text = text;
            return label;
        }

        static Image Img(string name, GameObject parent, bool active = true)
        {
            // The Image takes the sprite whose name matches the object, so Img("GemsBox", …) shows
            // the sprite GemsBox.
            Image image = Add<Image>(name, parent, active);
            image.sprite = S(name);
            return image;
        }

        static GameObject Panel(string name, GameObject parent, Rect rect)
        {
            // Panels start inactive. Their screen rect is then set on the RectTransform, and
            // showing them is left to the managers that hold them.
            GameObject panel = Img(name, parent, false).gameObject;
            ((RectTransform)panel.transform).screenRect = rect;
            return panel;
        }

        static GameObject Prefab(string name)
        {
            // The prefab comes from Host.Asset by name and gets a SpriteRenderer with the sprite
            // of the same name.
            GameObject prefab = Host.Asset(name);
            prefab.AddComponent<SpriteRenderer>().sprite = S(name);
            return prefab;
        }

        static GameObject WorldSprite(string name, GameObject parent, bool active, float x = 0, float y = 0)
        {
            GameObject go = Obj(name, parent, active, x, y);
            go.AddComponent<SpriteRenderer>().sprite = S(name);
            return go;
        }

        /// <summary>
        /// A button with its Image; the button tap sound is wired first, then the handler.
        /// </summary>
        Button Btn(string name, GameObject parent, string label = null, UnityAction call = null, bool active = true)
        {
            // The Image is created first, and the Button goes onto that same object, so a button's
            // sprite shares the button's name.
            Button button = Img(name, parent, active).gameObject.AddComponent<Button>();
            button.onClick.AddPersistentListener(sound.OnButtonTap);
            if (call != null)
            {
                button.onClick.AddPersistentListener(call);
            }
            if (label != null)
            {
                // A label child named name + "Label" is added only when label text is given.
                // Buttons with null labels get their Text children from the caller.
                Label(name + "Label", button.gameObject, label);
            }
            return button;
        }

        /// <summary>
        /// Every pop-in popup gets the same factors: scale 0.5 and rotation 20.
        /// </summary>
        static void PopIn(GameObject popup)
        {
            ScaleAndRotateAnimation pop = popup.AddComponent<ScaleAndRotateAnimation>();
            pop.scaleFactor = 0.5f;
            pop.rotationZFactor = 20;
        }

        static GameObject Spinner(string name, GameObject parent)
        {
            // Starts hidden and turns a full 0 to 360 every 2 seconds. It loops for as long as it
            // is shown.
            GameObject go = Img(name, parent, false).gameObject;
            TransitionRotate spin = go.AddComponent<TransitionRotate>();
            spin.from = 0;
            spin.to = 360;
            spin.duration = 2;
            spin.type = TweenType.Loop;
            spin.oneTime = false;
            return go;
        }

        static void Tint(Text text, Color from, Color to)
        {
            // A one-second colour change that plays once each time rather than only the first
            // time, since oneTime is false.
            TransitionColor tint = text.gameObject.AddComponent<TransitionColor>();
            tint.from = from;
            tint.to = to;
            tint.duration = 1;
            tint.type = TweenType.Once;
            tint.oneTime = false;
        }

        GameObject GiftBox(string name, GameObject parent)
        {
            // The box is raised to y 100. Its animator drives the box's own Image through the
            // frames name + "Frame1" to name + "Frame3", 0.1 apart, and stays disabled until
            // something enables it.
            Button box = Btn(name, parent);
            box.transform.localPosition = new Vector3(0, 100, 0);
            SpriteAnimator animator = box.gameObject.AddComponent<SpriteAnimator>();
            animator.image = box.GetComponent<Image>();
            animator.sprites = Sprites(name + "Frame", 3);
            animator.animationSpeed = 0.1f;
            animator.enabled = false;
            return box.gameObject;
        }

        ToggleButton Toggle(string name, GameObject parent, string label, UnityAction apply)
        {
            // The button has no handler of its own, so its listeners are added in this order: tap
            // sound, toggle.Toggle, then apply.
            Button button = Btn(name, parent, label);
            ToggleButton toggle = button.gameObject.AddComponent<ToggleButton>();
            toggle.background = button.GetComponent<Image>();
            toggle.checkmark = Img(name + "Checkmark", button.gameObject).gameObject;
            // The checkmark moves between x 30 and x -30, and the background switches between the
            // name + "On" and name + "Off" sprites.
            toggle.onPoint = new Vector2(30, 0);
            toggle.offPoint = new Vector2(-30, 0);
            toggle.onSprite = S(name + "On");
            toggle.offSprite = S(name + "Off");
            button.onClick.AddPersistentListener(toggle.Toggle);
            button.onClick.AddPersistentListener(apply);
            return toggle;
        }

        PanelManager.UIPanel Tab(string name, GameObject bar, string label, GameObject panel, UnityAction call)
        {
            // Btn gets a null label, so the tab text is made here under its own name, name +
            // "Text", with a white outline.
            Button button = Btn(name, bar, null, call);
            Text text = Label(name + "Text", button.gameObject, label);
            text.gameObject.AddComponent<Outline>().effectColor = Color.white;
            // The active marker image exists from the start but is disabled. The UIPanel entry
            // gives PanelManager the marker, the sprites and the colours for both states.
            Image active = Img(name + "Active", button.gameObject);
            active.enabled = false;
            return new PanelManager.UIPanel
            {
                panel = panel,
                button = button,
                text = text,
                normal = S(name + "Normal"),
                selected = S(name + "Selected"),
                normalColor = Color.white,
                selectedColor = Color.yellow,
                activeButton = active,
                normalOutline = new Color(0, 0, 0),
                selectedOutline = new Color(0.6f, 0.3f, 0)
            };
        }

        // ------------------------------------------------------------------------------------
        // Managers

        void BuildManagers()
        {
            // Manager objects become root objects in creation order. GameManager, StageManager and
            // SoundManager are kept in fields because later stages assign into them.
            Manager<NumberValueConverter>();
            game = Manager<GameManager>();
            Manager<StatsManager>();
            stage = Manager<StageManager>();

            sound = Manager<SoundManager>();
            // Each sound channel is its own child AudioSource, so effects, taps, enemy sounds and
            // music have separate sources.
            sound.effectsSource = Add<AudioSource>("EffectsSource", sound.gameObject);
            sound.tapSoundSource = Add<AudioSource>("TapSource", sound.gameObject);
            sound.enemySoundSource = Add<AudioSource>("EnemySource", sound.gameObject);
            sound.bgSoundSource = Add<AudioSource>("MusicSource", sound.gameObject);
            // Numbered clip sets: tapHit1 to tapHit3, and two clips each for ally throw, ally
            // impact, enemy death and enemy hit.
            sound.hit = Clips("tapHit", 3);
            sound.levelUp = C("levelUp");
            sound.unlockHero = C("unlockHero");
            sound.buttonTap = C("buttonTap");
            sound.coins = C("coins");
            sound.allyThrow = Clips("allyThrow", 2);
            sound.allyImpact = Clips("allyImpact", 2);
            sound.enemyDead = Clips("enemyDead", 2);
            sound.enemyHit = Clips("enemyHit", 2);
            sound.fairyReward = C("fairyReward");

            Manager<CloudDataManager>();
            leaderboard = Manager<LeaderboardManager>();
            achievements = Manager<AchievementsManager>();
            // Starts empty. BuildPopups adds one Achievement per key while it builds the
            // achievements panel.
            achievements.achievements = new List<Achievement>();
            gold = Manager<GoldDropManager>();

            fairy = Manager<FairyRewardsManager>();
            // Four fairy rewards. The gold reward has a time of 0, and the other three last 30
            // seconds each.
            fairy.rewards = new[]
            {
                FairyReward(FairyRewardsManager.Reward.Type.GOLD, "Gold", 0),
                FairyReward(FairyRewardsManager.Reward.Type.DOUBLE_COINS, "Double coins", 30),
                FairyReward(FairyRewardsManager.Reward.Type.DOUBLE_DAMAGE, "Double damage", 30),
                FairyReward(FairyRewardsManager.Reward.Type.TAP_HOLD, "Tap and hold", 30)
            };

            levelUpRewards = Manager<AllyLevelUpRewardsManager>();
            // Seven level-up rewards, each with a value of 10 or -10. The negative ones are revive
            // time, upgrade cost and power-up cooldown.
            levelUpRewards.rewards = new[]
            {
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.TAP_DAMAGE, 10, "tap damage"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.HEALTH_INCREASE, 10, "hero health"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.REVIVE_TIME, -10, "revive time"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.UPGRADE_COST, -10, "upgrade cost"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.POWERUP_COOLDOWN_TIME, -10, "power-up cooldown"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.ALLY_DPS, 10, "hero DPS"),
                LevelUpReward(AllyLevelUpRewardsManager.Reward.Type.POWERUP_DAMAGE, 10, "power-up damage")
            };

            ads = Manager<AdManager>();
            // The video ad component sits on a child of the AdManager object. It is configured as
            // a VIDEO ad shown during GAMEPLAY.
            UnityVideoAds video = Add<UnityVideoAds>("UnityVideoAds", ads.gameObject);
            video.configuration = new AdNetworkInfo { adType = eAdsType.VIDEO, showThisAdAt = eGameStates.GAMEPLAY };
            video.androidID = "android-game-id";
            video.iOSID = "ios-game-id";

            freeReward = Manager<FreeRewardManager>();
            Manager<PushNotificationManager>();
            passive = Manager<PassiveGoldEarnings>();
            tutorial = Manager<TutorialManager>();
            progress = Manager<GameUiProgressManager>();
            // One position per ally power-up button, 100 apart along x: -280, -180 and -80, all at
            // y -250.
            progress.powerUpButtonsPositions = new[] { new Vector2(-280, -250), new Vector2(-180, -250), new Vector2(-80, -250) };
            menu = Manager<MenuManager>();
            panelManager = Manager<PanelManager>();
            // MenuManager gets the PanelManager here. The PanelManager's panels are filled only
            // later, in BuildTabs.
            menu.panelManager = panelManager;
            Manager<GameLocalNotificationDemo>();

            GameObject camera = Obj("Main Camera");
            // The camera is tagged MainCamera and its Camera component is given to MenuManager as
            // the UI camera.
            camera.tag = "MainCamera";
            menu.uiCamera = camera.AddComponent<Camera>();
        }

        static FairyRewardsManager.Reward FairyReward(FairyRewardsManager.Reward.Type type, string text, float seconds)
        {
            // The enum name is lower-cased, underscores become dots, and the result goes through
            // Pascal. DOUBLE_COINS gives "DoubleCoins", so its icons are fairyDoubleCoins and
            // fairyDoubleCoinsLarge.
            string name = Pascal(type.ToString().ToLowerInvariant().Replace('_', '.'));
            return new FairyRewardsManager.Reward { type = type, textToShow = text, timeInSeconds = seconds, icon = S("fairy" + name), icon2 = S("fairy" + name + "Large") };
        }

        static AllyLevelUpRewardsManager.Reward LevelUpReward(AllyLevelUpRewardsManager.Reward.Type type, float value, string description)
        {
            // Unlike FairyReward, the enum name is used as it stands, so TAP_DAMAGE gets the icon
            // sprite "levelUpTAP_DAMAGE".
            return new AllyLevelUpRewardsManager.Reward { type = type, value = value, description = description, icon = S("levelUp" + type) };
        }

        // ------------------------------------------------------------------------------------
        // Battlefield: background, enemy, player, coins and relics (world units, 100 px each)

        void BuildBattlefield()
        {
            // Positions on the battlefield are in world units.
            field = Obj("Battlefield");
            stage.backgroud = Img("Background", field);
            // Three backgrounds and three music clips, numbered from 1, plus separate boss music
            // and a boss entrance sound.
            stage.backgroundImages = Sprites("background", 3);
            stage.backgroundSounds = Clips("music", 3);
            stage.bossBGM = C("bossMusic");
            stage.bossEnteranceSFX = C("bossEntrance");
            stage.puffCloud = Prefab("PuffCloud");
            stage.bossEnteranceEffect = Prefab("BossEntranceEffect");
            stage.defaultSplashSprite = S("splashDefault");
            // The spawn splash starts hidden at (0, 0.6), the same place as the enemy.
            stage.splashAnimation = WorldSprite("SpawnSplash", field, false, 0, 0.6f).AddComponent<Animator>();
            // Three minion entries and two boss entries, each holding a name and a skeleton data
            // asset of the same name.
            stage.minnions = new[] { Foe("Angry Broccoli"), Foe("Evil Donut"), Foe("Hot Dog") };
            stage.bosses = new[] { Foe("Burger King"), Foe("Pizza Lord") };

            // One enemy object is created inactive at y 0.6. Its single skeleton is the only entry
            // in enemyCharacters, and the Foe entries carry the skeleton data for each enemy.
            GameObject enemyObject = Obj("Enemy", field, false, 0, 0.6f);
            SkeletonAnimation enemySkeleton = enemyObject.AddComponent<SkeletonAnimation>();
            enemyObject.AddComponent<MeshRenderer>();
            EnemiesBehaviour enemy = enemyObject.AddComponent<EnemiesBehaviour>();
            enemy.animator = enemySkeleton;
            stage.enemyCharacters = new[] { enemySkeleton };
            game.enemy = enemy;

            GameObject points = Obj("EnemyHitPoints", field);
            // Left and right points sit 0.6 to either side of the enemy at its height, and the top
            // point is at y 1.4. The player and all three allies share this one array.
            hitPoints = new[] { Point("HitPointLeft", points, -0.6f, 0.6f), Point("HitPointRight", points, 0.6f, 0.6f), Point("HitPointTop", points, 0, 1.4f) };

            GameObject playerObject = Obj("Player", field, true, 0, -1.2f);
            PlayerBehaviour player = playerObject.AddComponent<PlayerBehaviour>();
            // The player object is active, but its behaviour starts disabled.
            player.enabled = false;
            player.animator = Add<SkeletonAnimation>("PlayerSkeleton", playerObject);
            player.animator.skeletonDataAsset = new SkeletonDataAsset("player");
            player.particleEffect = Prefab("TapProjectile");
            player.hitEffect = Prefab("TapHitEffect");
            player.hitPoints = hitPoints;
            game.player = player;

            GameObject drops = Obj("Drops", field);
            // Drops share three points: DropMin (-2.5, -1.5), DropMax (2.5, 0) and DropEnd (-2.8,
            // 5.6).
            Transform min = Point("DropMin", drops, -2.5f, -1.5f);
            Transform max = Point("DropMax", drops, 2.5f, 0);
            Transform end = Point("DropEnd", drops, -2.8f, 5.6f);
            // Five coins, Coin1 to Coin5, and two relics. Only the relics have isRelic set.
            gold.goldItems = new DropGold[5];
            for (int i = 0; i < gold.goldItems.Length; i++)
            {
                gold.goldItems[i] = Drop("Coin" + (i + 1), drops, min, max, end, false);
            }
            gold.relic = new[] { Drop("Relic1", drops, min, max, end, true), Drop("Relic2", drops, min, max, end, true) };

            // One overlay, hidden at first. BuildAlly gives it to every ally's power-up.
            powerUpOverlay = WorldSprite("PowerUpOverlay", field, false);
        }

        static StageManager.Enemy Foe(string name)
        {
            // The enemy's skeleton data is named after the enemy itself.
            return new StageManager.Enemy { name = name, data = new SkeletonDataAsset(name) };
        }

        static DropGold Drop(string name, GameObject parent, Transform min, Transform max, Transform end, bool isRelic)
        {
            // Each drop starts hidden at (0, 0.6), the enemy position, as a sprite object carrying
            // DropGold.
            DropGold drop = WorldSprite(name, parent, false, 0, 0.6f).AddComponent<DropGold>();
            drop.min = min;
            drop.max = max;
            drop.end = end;
            drop.isRelic = isRelic;
            return drop;
        }

        // ------------------------------------------------------------------------------------
        // Canvas: HUD (child 0), floating labels (child 1), title, tab panels, popups

        void BuildCanvas()
        {
            canvas = Obj("Canvas");
            // UIManager sits on the Canvas object. The HUD, popups and panels assign their pieces
            // into it.
            ui = canvas.AddComponent<UIManager>();
            hud = Obj("HUD", canvas);
            // The HUD is MenuManager's starting panel.
            menu.startingPanel = hud;
            Obj("FloatingLabels", canvas);

            GameObject title = Obj("Title", canvas);
            title.AddComponent<Text>().text = "Tap to start";
            // The title text object is given to GameManager.
            game.title = title;

            // The four tab panels share TabRect and start hidden, as Panel makes them. Their
            // managers are created here so BuildPopups can wire buttons to them before their own
            // Build methods run.
            homePanel = Panel("HomePanel", canvas, TabRect);
            home = homePanel.AddComponent<HomePanelManager>();
            heroesPanel = Panel("HeroesPanel", canvas, TabRect);
            heroes = heroesPanel.AddComponent<HeroPanelManager>();
            relicsPanel = Panel("RelicsPanel", canvas, TabRect);
            gear = relicsPanel.AddComponent<GearPanelManager>();
            storePanel = Panel("StorePanel", canvas, TabRect);
            store = storePanel.AddComponent<StorePanelManager>();

            // The floating label is a Host asset, not a canvas child, and UIManager takes it as
            // currentEarningLabel. It moves up 120 over one second with an ease-out quad curve,
            // once, and DestoryOnComplete is attached to its complete action.
            GameObject label = Host.Asset("FloatingLabel");
            label.AddComponent<Text>();
            AnimationCompleteActions done = label.AddComponent<AnimationCompleteActions>();
            TransitionMove move = label.AddComponent<TransitionMove>();
            move.from = new Vector2(0, 0);
            move.to = new Vector2(0, 120);
            move.duration = 1;
            move.oneTime = true;
            move.type = TweenType.Once;
            move.easing = EaseType.EaseOutQuad;
            move.completeAction.AddPersistentListener(done.DestoryOnComplete);
            ui.currentEarningLabel = label;
        }

        void BuildHud()
        {
            ui.earningsLabel = Label("EarningsLabel", hud, "0");
            ui.gemsLabel = Label("GemsLabel", Img("GemsBox", hud).gameObject);
            ui.relicksLabel = Label("RelicsLabel", Img("RelicsBox", hud).gameObject);
            ui.tapDamageLabel = Label("TapDamageLabel", hud, "1");
            ui.currentDPSLabel = Label("DPSLabel", hud, "0");
            // The button caption is fixed text set at build time.
            ui.damageUpgardeButton = Btn("DamageUpgradeButton", hud, "Damage +2\nCost 10", ui.DamageUpgradeButtonCallBack);
            // Starts hidden; UIManager keeps the object rather than the Button.
            ui.passiveEarningsButton = Btn("PassiveEarningsButton", hud, "Gold while away", ui.PassiveEarningsCallBack, false).gameObject;
            ui.passiveGoldEarnings = passive;

            ui.enemyHealthBar = Img("EnemyHealthBar", hud);
            // These two labels are children of the health bar, and no manager holds a reference to
            // them.
            Label("Health", ui.enemyHealthBar.gameObject);
            Label("Name", ui.enemyHealthBar.gameObject);
            ui.stageStatsText = Label("StageStats", hud);
            ui.leaveBattleButton = Btn("LeaveBattleButton", hud, "Leave Battle", ui.OnLeaveBattleButtonClicked, false).gameObject;
            ui.fightBossButton = Btn("FightBossButton", hud, "Fight Boss", ui.OnFightBossButtonClicked, false).gameObject;
            // The boss timer, with its fill image and text, starts hidden.
            ui.bossFightTimer = Obj("BossFightTimer", hud, false);
            Img("Fill", ui.bossFightTimer);
            Label("BossFightTimerText", ui.bossFightTimer);

            // Hidden at first. A tap opens the fairy reward panel, and the button pulses between
            // scale 1 and 1.2 every half second.
            Button fairyButton = Btn("FairyButton", hud, null, () => ui.ShowFairyRewardPanel(true), false);
            TransitionScale pulse = fairyButton.gameObject.AddComponent<TransitionScale>();
            pulse.from = Vector3.one;
            pulse.to = new Vector3(1.2f, 1.2f, 1);
            pulse.duration = 0.5f;
            pulse.type = TweenType.PingPong;
            pulse.oneTime = false;
            ui.fairyReward = fairyButton.gameObject;

            // The level row sits at y 560 in the HUD.
            GameObject levels = Obj("LevelProgress", hud, true, 0, 560);
            ui.levelImages = new UIManager.LevelImage[3];
            for (int l = 0; l < 3; l++)
            {
                string n = "Level" + (l + 1);
                Image main = Img(n + "Circle", levels);
                // The three circles sit at x -220, 0 and 220 for l = 0, 1 and 2. Each has ten wave
                // images, Level1Wave1 to Level1Wave10 and so on, plus a number label.
                main.transform.localPosition = new Vector3(-220 + 220 * l, 0, 0);
                Image[] waves = new Image[10];
                for (int w = 0; w < waves.Length; w++)
                {
                    waves[w] = Img(n + "Wave" + (w + 1), main.gameObject);
                }
                ui.levelImages[l] = new UIManager.LevelImage { mainImage = main, waveImages = waves, levelNo = Label(n + "Number", main.gameObject) };
            }
            ui.currentLevelCircle = S("currentLevelCircle");
            ui.nextLevelCircle = S("nextLevelCircle");
            ui.currentLevelDash = S("currentLevelDash");
            ui.nextLevelDash = S("nextLevelDash");
            ui.completedLevelDash = S("completedLevelDash");

            // Hidden status panel at (250, 400), holding the active fairy reward's icon and text.
            // The flying icon is a separate hidden HUD image.
            ui.fairyRewardGameplayPanel = Obj("FairyRewardStatus", hud, false, 250, 400);
            ui.fairyRewardIcon = Img("FairyRewardStatusIcon", ui.fairyRewardGameplayPanel);
            ui.fairyRewardText = Label("FairyRewardStatusText", ui.fairyRewardGameplayPanel);
            ui.fairyRewardImage = Img("FairyRewardFlyingIcon", hud, false);

            ui.bossFightPanel = Obj("BossFightPanel", hud, false);
            // Fades from red to white over one second each time it plays.
            Tint(Label("BossFightText", ui.bossFightPanel, "BOSS\nBATTLE"), Color.red, Color.white);
            stage.gameplayPanel = Obj("StageMessagePanel", hud, false);
            Label("StageMessageText", stage.gameplayPanel);
            // One banner is shared by every achievement: BuildAchievement gives each one this
            // object as its gameplayPanel.
            achievementBanner = Obj("AchievementBanner", hud, false);
            Tint(Label("AchievementBannerText", achievementBanner), Color.yellow, Color.white);

            freeReward.freeRewardButton = Btn("FreeRewardButton", hud, "Free gold");
            // The tuning button opens the stats panel built in BuildPopups.
            Btn("TuningButton", hud, "Tuning", ui.ShowStatsPanel);
            // Power-up buttons are added to this object later, one per ally, by BuildAlly.
            powerUps = Obj("PowerUps", hud);
        }

        // ------------------------------------------------------------------------------------
        // Popups and dialogs (children of the canvas, above the tab panels)

        void BuildPopups()
        {
            // The achievements panel is both the home panel's achievements popup and
            // PanelManager's extra panel.
            GameObject achievementsPanel = Panel("AchievementsPanel", canvas, PopupRect);
            Btn("AchievementsClose", achievementsPanel, "X", () => home.ShowAchiementsPanel(false));
            // Ten keys. Each is the stored name of its Achievement, and Pascal turns it into the
            // object prefix, so "level.up.hero" gives rows named LevelUpHeroAchievement.
            foreach (string key in new[] { "kill.boss", "kill.minnion", "collect.gold", "tap.count", "complete.stage", "prestige", "unlock.gear", "level.up.hero", "revive.hero", "fairy.rewards" })
            {
                achievements.achievements.Add(BuildAchievement(key, achievementsPanel));
            }
            home.achievementsPanel = achievementsPanel;
            panelManager.extraPanel = achievementsPanel;

            GameObject prestige = Panel("PrestigePanel", canvas, PopupRect);
            home.prestigeRelicsLabel = Label("PrestigeRelicsLabel", prestige);
            // Confirming calls home.Prestige, and cancelling only hides the prestige panel through
            // the home manager.
            Btn("PrestigeConfirm", prestige, "Prestige", home.Prestige);
            Btn("PrestigeCancel", prestige, "Cancel", () => home.ShowPrestigePanel(false));
            home.prestigePanel = prestige;

            GameObject optionsPanel = Panel("OptionsPanel", canvas, PopupRect);
            OptionsPanelManager options = optionsPanel.AddComponent<OptionsPanelManager>();
            // Each toggle runs its options setter after the toggle's own listener.
            options.soundButton = Toggle("SoundToggle", optionsPanel, "Sound", options.SetSound);
            options.notificationButton = Toggle("NotificationToggle", optionsPanel, "Notifications", options.SetNotification);
            Btn("FrenchButton", optionsPanel, "Francais", options.OnClickFrenchButton);
            Btn("EnglishButton", optionsPanel, "English", options.OnClickEnglishButton);
            Btn("PrivacyButton", optionsPanel, "Privacy policy", options.OnClickPrivacyPolicy);
            Btn("OptionsBack", optionsPanel, "Back", options.OnClickBackButton);
            home.optionsPanel = optionsPanel;

            GameObject heroObject = Panel("HeroPopup", canvas, PopupRect);
            PopIn(heroObject);
            heroPopup = heroObject.AddComponent<HeroPopup>();
            // HeroPopup fields filled here are later shown by each ally, which stores this popup's
            // object in BuildAlly.
            heroPopup.character = Img("HeroPopupCharacter", heroObject);
            heroPopup.name = Label("HeroPopupName", heroObject);
            heroPopup.level = Label("HeroPopupLevel", heroObject);
            heroPopup.description = Label("HeroPopupDescription", heroObject);
            heroPopup.weapon = Img("HeroPopupWeapon", heroObject);
            heroPopup.ultimate = Img("HeroPopupUltimate", heroObject);
            heroPopup.passive = Img("HeroPopupPassive", heroObject);
            heroPopup.passiveButton = Btn("HeroPassiveButton", heroObject, "Passive");
            Btn("HeroPopupBack", heroObject, "Back", heroPopup.OnBack);

            GameObject levelUpObject = Panel("HeroLevelUpPopup", canvas, PopupRect);
            PopIn(levelUpObject);
            levelUpPopup = levelUpObject.AddComponent<HeroLevelUpPopup>();
            levelUpPopup.level = Label("LevelUpLevel", levelUpObject);
            // Two reward rows, each with an icon, a text and a Choose button, named
            // LevelUpReward1… and LevelUpChoose1….
            levelUpPopup.rewardUI = new HeroLevelUpPopup.RewardUI[2];
            for (int i = 0; i < levelUpPopup.rewardUI.Length; i++)
            {
                string n = "LevelUpReward" + (i + 1);
                levelUpPopup.rewardUI[i] = new HeroLevelUpPopup.RewardUI { icon = Img(n + "Icon", levelUpObject), description = Label(n + "Text", levelUpObject), chooseButton = Btn("LevelUpChoose" + (i + 1), levelUpObject, "Choose") };
            }

            // Kept in a field because every relic card built later stores this popup as its
            // demolish panel.
            demolishPopup = Panel("DemolishPopup", canvas, PopupRect);
            DemolishPopup demolish = demolishPopup.AddComponent<DemolishPopup>();
            demolish.logo = Img("DemolishLogo", demolishPopup);
            demolish.rewardLabel = Label("DemolishReward", demolishPopup);
            demolish.costLabel = Label("DemolishCost", demolishPopup);
            demolish.demolishButton = Btn("DemolishButton", demolishPopup, "Demolish", demolish.DemolishButtonCallBack);
            Btn("DemolishCancel", demolishPopup, "Cancel", demolish.CancelButtonCallBack);

            // Full-screen cookie panel with eleven cookie sprites, cookie1 to cookie11. The relics
            // manager holds it.
            GameObject crackingObject = Panel("CrackingCookiePanel", canvas, FullRect);
            CrackingCookiePanel cracking = crackingObject.AddComponent<CrackingCookiePanel>();
            cracking.cookieImage = Img("CookieImage", crackingObject);
            cracking.progressBar = Img("CookieProgressBar", crackingObject);
            cracking.tapImage = Img("CookieTapImage", crackingObject);
            cracking.images = Sprites("cookie", 11);
            gear.crackingCookiePanel = crackingObject;

            GameObject crackedObject = Panel("CookieCrackedPopup", canvas, PopupRect);
            PopIn(crackedObject);
            CookieCrackedPopup cracked = crackedObject.AddComponent<CookieCrackedPopup>();
            cracked.artifectImage = Img("CrackedArtifactImage", crackedObject);
            cracked.artifectNameLabel = Label("CrackedArtifactName", crackedObject);
            cracked.abibilityLabel = Label("CrackedArtifactAbility", crackedObject);
            cracked.valueLabel = Label("CrackedArtifactValue", crackedObject);
            Btn("CookieClaim", crackedObject, "Claim", cracked.Claim);
            // The cracked popup is held by both the cracking panel and UIManager.
            cracking.cookieCrackedPopup = crackedObject;
            ui.crackedCookiePanel = crackedObject;

            GameObject giftObject = Panel("GiftOpeningPanel", canvas, FullRect);
            giftPanel = giftObject.AddComponent<GiftOpenningPanel>();
            giftPanel.effect = Spinner("GiftEffect", giftObject);
            // The gift panel gets two gift boxes, normal and epic. Its item object starts hidden,
            // with the ally, ability and gold images and the two labels inside it.
            giftPanel.gift = GiftBox("GiftBox", giftObject);
            giftPanel.giftEpic = GiftBox("GiftBoxEpic", giftObject);
            giftPanel.item = Obj("GiftItem", giftObject, false);
            giftPanel.allyImage = Img("GiftAllyImage", giftPanel.item);
            giftPanel.allyAbilityImage = Img("GiftAbilityImage", giftPanel.item);
            giftPanel.goldImage = Img("GiftGoldImage", giftPanel.item);
            giftPanel.giftName = Label("GiftName", giftPanel.item);
            giftPanel.giftDescription = Label("GiftDescription", giftPanel.item);
            giftPanel.rareCelebrationSFX = C("rareCelebration");
            giftPanel.epicCelebrationSFX = C("epicCelebration");
            // The store opens the gift panel; the per-ally gift entries are filled at the end of
            // Build, once the allies exist.
            store.giftPanel = giftObject;

            GameObject dealObject = Panel("StandardDealPanel", canvas, FullRect);
            StandardDealPanel deal = dealObject.AddComponent<StandardDealPanel>();
            deal.effect = Spinner("DealEffect", dealObject);
            deal.gift = GiftBox("DealGift", dealObject);
            deal.item = Obj("DealItem", dealObject, false);
            // The deal gold image is not held by the deal panel. Only the label is assigned.
            Img("DealGoldImage", deal.item);
            deal.goldLabel = Label("DealGoldLabel", deal.item);
            deal.rareCelebrationSFX = C("freeDealCelebration");
            store.standardDealPanel = dealObject;

            GameObject passiveObject = Panel("PassiveEarningsPanel", canvas, PopupRect);
            PassiveEarningsPanel passivePanel = passiveObject.AddComponent<PassiveEarningsPanel>();
            Label("PassiveEarningsTitle", passiveObject, "Gold earned while away");
            passivePanel.earningsLabel = Label("PassiveEarningsLabel", passiveObject);
            Btn("PassiveCollect", passiveObject, "Collect", passivePanel.CollectButtonCallBack);
            ui.passiveEarningsPanel = passiveObject;

            // The quit panel is held by both UIManager and MenuManager.
            GameObject quitObject = Panel("QuitPanel", canvas, PopupRect);
            QuitPanel quit = quitObject.AddComponent<QuitPanel>();
            Label("QuitQuestion", quitObject, "Leave the game?");
            Btn("QuitYes", quitObject, "Yes", quit.OnClickYes);
            Btn("QuitNo", quitObject, "No", quit.OnClickNo);
            ui.quitPanel = quitObject;
            menu.quitPanel = quitObject;

            GameObject rateObject = Panel("RateUsPanel", canvas, PopupRect);
            RateUsPanel rate = rateObject.AddComponent<RateUsPanel>();
            Label("RateUsText", rateObject, "Enjoying the game? Rate us!");
            for (int s = 1; s <= 5; s++)
            {
                Button star = Btn("Star" + s, rateObject);
                // Stars 1 to 5 sit at x -120, -60, 0, 60 and 120. starRect is declared inside the
                // loop, so each lambda captures its own star rather than a shared variable.
                star.transform.localPosition = new Vector3(-180 + 60 * s, 0, 0);
                RectTransform starRect = (RectTransform)star.transform;
                star.onClick.AddPersistentListener(() => rate.SelectStar(starRect));
            }
            // SelectStar gets the tapped star's rect, and the selected-star marker is a separate
            // image.
            rate.selectedStar = (RectTransform)Img("SelectedStar", rateObject).transform;
            Btn("RateUsCancel", rateObject, "Later", rate.OnClickCancelButton);
            Btn("RateUsButton", rateObject, "Rate", rate.OnClickRateButton);
            ui.rateUsPanel = rateObject;

            GameObject fairyObject = Panel("FairyRewardPanel", canvas, PopupRect);
            FairyRewardPanel fairyPanel = fairyObject.AddComponent<FairyRewardPanel>();
            fairyPanel.icon = Img("FairyRewardIcon", fairyObject);
            fairyPanel.rewardLabel = Label("FairyRewardLabel", fairyObject);
            fairyPanel.watchButton = Btn("FairyWatch", fairyObject, "Watch video", fairyPanel.OnClickWatchVideoButton).gameObject;
            fairyPanel.collectButton = Btn("FairyCollect", fairyObject, "Collect", fairyPanel.OnClickCollectButton).gameObject;
            fairyPanel.cancelButton = Btn("FairyCancel", fairyObject, "Cancel", fairyPanel.OnClickCancelButton).gameObject;
            ui.fairyRewardPanel = fairyObject;
            // The fairy panel is held by UIManager as an object and by AdManager as a component.
            ads.fairyRewardPanel = fairyPanel;

            GameObject videoObject = Panel("RewardedVideoPanel", canvas, PopupRect);
            RewardedVideoPanel video = videoObject.AddComponent<RewardedVideoPanel>();
            Label("VideoRewardTitle", videoObject, "Watch a video for free gold");
            video.rewardLabel = Label("VideoRewardLabel", videoObject);
            video.watchButton = Btn("VideoWatch", videoObject, "Watch video", video.OnClickWatchButton);
            video.collectButton = Btn("VideoCollect", videoObject, "Collect", video.OnClickCollectButton);
            video.cancelButton = Btn("VideoCancel", videoObject, "Cancel", video.OnClickCancelButton);
            ads.rewardedVideoPanel = video;
            // AdManager holds the video panel component, and FreeRewardManager holds the same
            // panel's object.
            freeReward.freeRewardPanel = videoObject;

            GameObject statsObject = Panel("StatsPanel", canvas, PopupRect);
            StatsPanel tuning = statsObject.AddComponent<StatsPanel>();
            // Each tuning field is its own InputField child, named exactly after the StatsPanel
            // field it fills.
            Func<string, InputField> input = name => Add<InputField>(name, statsObject);
            tuning.playerDamageMultiplier = input("playerDamageMultiplier");
            tuning.playerDamageAdder = input("playerDamageAdder");
            tuning.playerDamagerDivider = input("playerDamagerDivider");
            tuning.playerCostToUpgrde = input("playerCostToUpgrde");
            tuning.factorwitnstageMod = input("factorwitnstageMod");
            tuning.factorwithinAdder = input("factorwithinAdder");
            tuning.goldMulitplier = input("goldMulitplier");
            tuning.goldAdder = input("goldAdder");
            tuning.enemyHpMultiplier = input("enemyHpMultiplier");
            tuning.enemyHpAdder = input("enemyHpAdder");
            tuning.enemyHpDivider = input("enemyHpDivider");
            tuning.allyDps = input("allyDps");
            tuning.allyHealth = input("allyHealth");
            tuning.allyCost = input("allyCost");
            // Save runs on the StatsPanel after the tap sound.
            Btn("SaveStatsButton", statsObject, "Save", tuning.Save);
            ui.statsPanel = statsObject;
        }

        Achievement BuildAchievement(string key, GameObject panel)
        {
            // Pascal("collect.gold") gives "CollectGold", so the row is CollectGoldAchievement
            // with CollectGoldIcon, CollectGoldStar1 to CollectGoldStar5, and so on.
            string n = Pascal(key);
            GameObject row = Obj(n + "Achievement", panel);
            Image icon = Img(n + "Icon", row);
            Text nameLabel = Label(n + "Name", row);
            Image[] stars = new Image[5];
            for (int s = 0; s < stars.Length; s++)
            {
                stars[s] = Img(n + "Star" + (s + 1), row);
            }
            // The first collect button gets a "Collect" label child. The second one, made below,
            // has no label and no handler beyond the tap sound.
            Button collect = Btn(n + "Collect", row);
            // All ten achievements share the same goal ratio 2, reward 10 and goal constant 10.
            // Only the name, the row objects and the icon sprite differ.
            return new Achievement
            {
                name = key,
                goalIncreaseRatio = 2,
                reward = 10,
                goalConstant = 10,
                icon = icon,
                nameLabel = nameLabel,
                stars = stars,
                statusLabel = Label(n + "Status", row),
                rewardLabel = Label(n + "Reward", row),
                collectRewardButton = collect,
                collectLabel = Label(n + "CollectLabel", collect.gameObject, "Collect"),
                collectRewardButton2 = Btn(n + "Collect2", row),
                iconSprite = S(n + "Icon"),
                filledStar = S("starFilled"),
                collectSprite = S("collectButton"),
                lockedSprite = S("collectButtonLocked"),
                gameplayPanel = achievementBanner
            };
        }

        // ------------------------------------------------------------------------------------
        // Tab panels: 0 Home, 1 Heroes, 2 Relics, 3 Store

        void BuildHomePanel()
        {
            home.gemsLabel = Label("HomeGemsLabel", homePanel, "0");
            Btn("HomeClose", homePanel, "X", home.Close);
            // Kept in a field because BuildTabs puts a notification icon on it and BuildTutorial
            // points an arrow at it.
            achievementsButton = Btn("AchievementsButton", homePanel, "Achievements", () => home.ShowAchiementsPanel(true));
            // The prestige button is kept on the home manager, and BuildTutorial reads its
            // transform from there.
            home.prestigeButton = Btn("PrestigeButton", homePanel, "Prestige", () => home.ShowPrestigePanel(true));
            Btn("OptionsButton", homePanel, "Options", () => home.ShowOptionsPanel(true));
            Btn("LeaderboardButton", homePanel, "Leaderboard", leaderboard.OnShowLeaderBoard);
            Btn("LogOutButton", homePanel, "Log out", leaderboard.OnLogOut);
            Btn("MoreGamesButton", homePanel, "More games", home.MoreGames);
            // The prestige animation panel starts hidden inside the home panel.
            home.prestigeAnimationPanel = Obj("PrestigeAnimationPanel", homePanel, false);
            Label("PrestigeAnimationText", home.prestigeAnimationPanel);
        }

        void BuildHeroesPanel()
        {
            heroes.currentEarningsLabel = Label("HeroesGoldLabel", heroesPanel);
            heroes.currentGemsLabel = Label("HeroesGemsLabel", heroesPanel);
            heroes.playerTapDamage = Label("PlayerTapDamage", heroesPanel);
            heroes.playerCurrentLevel = Label("PlayerLevel", heroesPanel);
            heroes.playerLevelBar = Img("PlayerLevelBar", heroesPanel);
            heroes.playerLevelProgress = Label("PlayerLevelProgress", heroesPanel);
            // The upgrade button has no caption. Its cost and value labels are its children.
            heroes.upgradeButton = Btn("UpgradeTapDamageButton", heroesPanel, null, heroes.OnUpgradePlayer);
            heroes.playerCostToUpgrade = Label("PlayerUpgradeCost", heroes.upgradeButton.gameObject);
            heroes.playerValueToUpgrade = Label("PlayerUpgradeValue", heroes.upgradeButton.gameObject);
            // The upgrade button sprites are held for active, inactive and level-up states, and
            // the level bar sprites for level-up and normal states.
            heroes.buttonActive = S("upgradeButton");
            heroes.buttonInActive = S("upgradeButtonInactive");
            heroes.buttonLevelUp = S("upgradeButtonLevelUp");
            heroes.levelUpBar = S("levelUpBar");
            heroes.normalBar = S("levelBar");
            Btn("HeroesClose", heroesPanel, "X", heroes.Close);
            // Tutorial arrows for this panel are children of the heroes panel, hidden, rather than
            // of the tutorial overlay.
            tutorial.upgradeTapDamageButtonArrow = Img("UpgradeTapDamageArrow", heroesPanel, false).gameObject;
            tutorial.unlockAllyButtonArrow = Img("UnlockAllyArrow", heroesPanel, false).gameObject;
        }

        void BuildRelicsPanel()
        {
            gear.currentArtifectsLabel = Label("RelicsCountLabel", relicsPanel);
            gear.currentGemsLabel = Label("RelicsGemsLabel", relicsPanel);
            // The cookie button's only handler is the tap sound, and its cost label is a child.
            gear.crackCookieButton = Btn("CrackCookieButton", relicsPanel, "Fortune cookie");
            gear.crackCookieCostLabel = Label("CrackCookieCost", gear.crackCookieButton.gameObject);
            gear.normalSprite = S("cookieButton");
            gear.inactiveSprite = S("cookieButtonInactive");
            Btn("RelicsClose", relicsPanel, "X", gear.Close);

            // Five relic cards, one per artifact kind. Each is stored on GameManager under its own
            // field.
            game.globalDamageArtifect = Artifact("Sword.of.Power", ArtifectsBehaviour.Artifects.GLOBAL_DAMAGE);
            game.allyDamageArtifect = Artifact("Shield.of.Heroes", ArtifectsBehaviour.Artifects.HERO_DAMAGE);
            game.playerDamageArtifect = Artifact("Gauntlet.of.Might", ArtifectsBehaviour.Artifects.PLAYER_DAMAGE);
            game.costToUpgradeArtifect = Artifact("Coin.of.Thrift", ArtifectsBehaviour.Artifects.COST_TO_UPGRADE);
            game.globalEarningsArtifect = Artifact("Crown.of.Gold", ArtifectsBehaviour.Artifects.GLOBAL_EARNINGS);
        }

        ArtifectsBehaviour Artifact(string key, ArtifectsBehaviour.Artifects kind)
        {
            // Pascal("Coin.of.Thrift") gives "CoinOfThrift", so the card is CoinOfThriftCard with
            // its icon image CoinOfThriftIcon, while artifectIcon is the sprite CoinOfThrift
            // itself.
            string n = Pascal(key);
            GameObject card = Obj(n + "Card", relicsPanel);
            ArtifectsBehaviour artifact = card.AddComponent<ArtifectsBehaviour>();
            artifact.name = key;
            artifact.artifect = kind;
            // All five artifacts start from the same base value 2 and base cost 2.
            artifact.baseValue = 2;
            artifact.baseCost = 2;
            artifact.icon = Img(n + "Icon", card);
            artifact.nameLabel = Label(n + "Name", card);
            artifact.artifectLabel = Label(n + "Ability", card);
            artifact.currentValueLabel = Label(n + "Value", card);
            artifact.valueToUpgradeLabel = Label(n + "NextValue", card);
            artifact.levelLabel = Label(n + "Level", card);
            artifact.upgradeButton = Btn(n + "Upgrade", card);
            // The cost and status labels are children of the upgrade button.
            artifact.costToUpgradeLabel = Label(n + "Cost", artifact.upgradeButton.gameObject);
            artifact.statusLabel = Label(n + "Status", artifact.upgradeButton.gameObject);
            artifact.normalButton = S("relicButton");
            artifact.inactiveButton = S("relicButtonInactive");
            artifact.artifectIcon = S(n);
            artifact.demolishButton = Btn(n + "Demolish", card, "Demolish");
            // Every card stores the one shared demolish popup, which BuildPopups has already made.
            artifact.demolishPanel = demolishPopup;
            return artifact;
        }

        void BuildStorePanel()
        {
            store.currentGoldLabel = Label("StoreGoldLabel", storePanel);
            store.currentGemLabel = Label("StoreGemsLabel", storePanel);
            // Three deal buttons. Only the first has a value label as well as a text label.
            store.dealButton1 = Btn("Deal1Button", storePanel, null, store.OnClickDeal1);
            store.dealLabel1 = Label("Deal1Label", store.dealButton1.gameObject);
            store.dealValueLabel1 = Label("Deal1Value", store.dealButton1.gameObject);
            store.dealButton2 = Btn("Deal2Button", storePanel, null, store.OnClickDeal2);
            store.dealLabel2 = Label("Deal2Label", store.dealButton2.gameObject);
            store.dealButton3 = Btn("Deal3Button", storePanel, null, store.OnClickDeal3);
            store.dealLabel3 = Label("Deal3Label", store.dealButton3.gameObject);

            // Four in-app pack buttons, each with price and value labels. The labels are collected
            // in arrays by index, then copied into the numbered fields 1 to 4.
            UnityAction[] buys = { store.OnClickInApp1, store.OnClickInApp2, store.OnClickInApp3, store.OnClickInApp4 };
            Text[] prices = new Text[4], values = new Text[4];
            for (int p = 0; p < buys.Length; p++)
            {
                string n = "Pack" + (p + 1);
                Button pack = Btn(n + "Button", storePanel, null, buys[p]);
                prices[p] = Label(n + "Price", pack.gameObject);
                values[p] = Label(n + "Value", pack.gameObject);
            }
            store.inAppPriceLabel1 = prices[0];
            store.inAppPriceLabel2 = prices[1];
            store.inAppPriceLabel3 = prices[2];
            store.inAppPriceLabel4 = prices[3];
            store.inAppValueLabel1 = values[0];
            store.inAppValueLabel2 = values[1];
            store.inAppValueLabel3 = values[2];
            store.inAppValueLabel4 = values[3];
            store.rareDeal = C("rareDeal");
            store.epicDeal = C("epicDeal");
            store.freeDeal = C("freeDeal");
            Btn("StoreClose", storePanel, "X", store.Close);
        }

        // ------------------------------------------------------------------------------------
        // Allies: the ally on the battlefield, its hero card and its power-up button

        AlliesBehaviour BuildAlly(int index)
        {
            // The index must be 0, 1 or 2, because it indexes the three-entry name and cost arrays
            // below.
            string n = "Ally" + (index + 1);
            string[] names = { "Ally.One", "Ally.Two", "Ally.Three" };
            float[] unlockCosts = { 10, 50, 250 };

            // Allies stand at x -1.6, 0 and 1.6 for indexes 0, 1 and 2, all at y -2.6.
            GameObject allyObject = Obj(n, field, true, -1.6f + 1.6f * index, -2.6f);
            AlliesBehaviour ally = allyObject.AddComponent<AlliesBehaviour>();
            PowerUpsBehaviour power = allyObject.AddComponent<PowerUpsBehaviour>();
            ally.allyName = names[index];
            ally.costToUnlock = unlockCosts[index];
            // Attack speed grows by 0.25 per index: 1, 1.25, 1.5. Unlock costs are 10, 50 and 250.
            ally.attackSpeed = 1 + 0.25f * index;
            // "Ally.Two" becomes "Ally Two throws food back at the monsters."
            ally.description = names[index].Replace('.', ' ') + " throws food back at the monsters.";
            GameObject body = Obj(n + "Skeleton", allyObject);
            ally.animator = body.AddComponent<SkeletonAnimation>();
            ally.animator.skeletonDataAsset = new SkeletonDataAsset(n);
            // The skeleton is a child object whose MeshRenderer uses sorting order 1.
            body.AddComponent<MeshRenderer>().sortingOrder = 1;
            // The dead sprite starts hidden and carries a TextMesh timer child.
            ally.deadAlly = WorldSprite(n + "Dead", allyObject, false);
            Obj(n + "DeadTimer", ally.deadAlly).AddComponent<TextMesh>();
            ally.effectPoint = Point(n + "EffectPoint", allyObject, 0, 0.5f);
            // Allies share the player's hit points, so all attacks aim at the same three points
            // around the enemy.
            ally.hitPoints = hitPoints;
            ally.particleEffect = Prefab(n + "Projectile");
            ally.heroPopup = heroPopup.gameObject;
            ally.levelUpRewardsPopup = levelUpPopup.gameObject;
            ally.attackSound = Clips(n + "Attack", 2);
            ally.activeDPS = S("upgradeDPS");
            ally.activeHP = S("upgradeHP");
            ally.inActive = S("upgradeInactive");
            ally.levelUpBar = S("levelUpBar");
            ally.normalDpsBar = S("dpsBar");
            ally.normalHpBar = S("hpBar");
            ally.descriptionImage = S(n + "Portrait");
            ally.weapon = S(n + "Weapon");
            ally.ultimate = S(n + "Ultimate");
            ally.passive = S(n + "Passive");

            // Each ally's card sits on the heroes panel, holding the level, DPS and HP rows and
            // their upgrade buttons.
            GameObject card = Obj(n + "Card", heroesPanel);
            ally.heroButton = Btn(n + "HeroButton", card);
            ally.name = Label(n + "Name", card);
            ally.level = Label(n + "Level", card);
            ally.levelProgress = Label(n + "LevelProgress", card);
            ally.dpsLabel = Label(n + "DPS", card);
            ally.dpsBar = Img(n + "DPSBar", card);
            ally.upgradeDPSButton = Btn(n + "UpgradeDPS", card);
            ally.costToUpgardeDPS = Label(n + "DPSCost", ally.upgradeDPSButton.gameObject);
            ally.dpsToUpgarde = Label(n + "DPSGain", ally.upgradeDPSButton.gameObject);
            ally.hpProgress = Label(n + "HPProgress", card);
            ally.hpLabel = Label(n + "HP", card);
            ally.hpBar = Img(n + "HPBar", card);
            ally.upgradeHPButton = Btn(n + "UpgradeHP", card);
            ally.costToUpgardeHpLabel = Label(n + "HPCost", ally.upgradeHPButton.gameObject);
            ally.hpToUpgardeLabel = Label(n + "HPGain", ally.upgradeHPButton.gameObject);
            // The locked overlay starts visible with its unlock button inside. The frozen overlay
            // starts hidden with its timer and revive button.
            ally.lockedPanel = Img(n + "Locked", card).gameObject;
            ally.unlockButton = Btn(n + "Unlock", ally.lockedPanel, "Unlock");
            ally.priceToUnlock = Label(n + "UnlockPrice", ally.unlockButton.gameObject);
            ally.freezePanel = Img(n + "Frozen", card, false).gameObject;
            ally.freezeTimerLabel = Label(n + "FreezeTimer", ally.freezePanel);
            ally.reviveButton = Btn(n + "Revive", ally.freezePanel, "Revive");
            ally.costToRiviveLabel = Label(n + "ReviveCost", ally.reviveButton.gameObject);

            power.ally = ally;
            power.soundEffect = C(n + "PowerUp");
            // Hidden power-up button with no label and no handler beyond the tap sound, placed
            // under the HUD's PowerUps object.
            power.powerupButton = Btn(n + "PowerUp", powerUps, null, null, false);
            GameObject button = power.powerupButton.gameObject;
            power.activeImage = Img(n + "PowerUpActive", button);
            power.lockedImage = Img(n + "PowerUpLocked", button);
            power.blackedLayer = Img(n + "PowerUpCooldown", button);
            power.timerText = Label(n + "PowerUpTimer", button);
            power.particleEffect = Prefab(n + "PowerUpBlast");
            // Each ally has its own hidden effect on the battlefield, but all of them share the
            // one overlay.
            power.effect = WorldSprite(n + "PowerUpEffect", field, false);
            power.bg = powerUpOverlay;
            return ally;
        }

        // ------------------------------------------------------------------------------------
        // Bottom bar tabs and tutorial overlay

        void BuildTabs()
        {
            // The bottom bar is a HUD child with its own 720 by 100 screen rect.
            GameObject bar = Obj("BottomBar", hud);
            ((RectTransform)bar.transform).screenRect = new Rect(0, 0, 720, 100);
            // Bar children are made in the order relics, spacer, heroes, home, store. Each tab
            // calls ShowPanel with its position in the panels array.
            PanelManager.UIPanel relicsTab = Tab("RelicsTab", bar, "Relics", relicsPanel, () => panelManager.ShowPanel(2));
            Obj("BottomBarSpacer", bar);
            PanelManager.UIPanel heroesTab = Tab("HeroesTab", bar, "Heroes", heroesPanel, () => panelManager.ShowPanel(1));
            // The heroes tab adds ShowTutorial after its ShowPanel(1) handler.
            heroesTab.button.onClick.AddPersistentListener(panelManager.ShowTutorial);
            PanelManager.UIPanel homeTab = Tab("HomeTab", bar, "Home", homePanel, () => panelManager.ShowPanel(0));
            PanelManager.UIPanel storeTab = Tab("StoreTab", bar, "Store", storePanel, () => panelManager.ShowPanel(3));
            // The array order home, heroes, relics, store must match the indexes 0 to 3 passed to
            // ShowPanel above.
            panelManager.panels = new[] { homeTab, heroesTab, relicsTab, storeTab };

            // The tab buttons are also given to the progress manager as objects and to the
            // tutorial as transforms. The store tab is the gift button for both.
            progress.homeButton = homeTab.button.gameObject;
            progress.heroesButton = heroesTab.button.gameObject;
            progress.giftButton = storeTab.button.gameObject;
            progress.relicsButton = relicsTab.button.gameObject;
            tutorial.homeButton = homeTab.button.transform;
            tutorial.heroButton = heroesTab.button.transform;
            tutorial.giftButton = storeTab.button.transform;

            // Hidden notification icons, one on the home tab and one on the achievements button.
            ui.notifcationIcons = new[]
            {
                Img("HomeTabNotification", homeTab.button.gameObject, false).gameObject,
                Img("AchievementsNotification", achievementsButton.gameObject, false).gameObject
            };
        }

        void BuildTutorial()
        {
            // The overlay is created after the panels and popups, so it is a later child of the
            // canvas than any of them.
            GameObject overlay = Obj("TutorialOverlay", canvas);
            // The tutorial panel, black layers and arrows start hidden. The tutorial also gets the
            // transforms of the prestige and achievements buttons.
            tutorial.tutorialPanel = Obj("TutorialPanel", overlay, false);
            tutorial.tutorialText = Label("TutorialText", tutorial.tutorialPanel);
            tutorial.heroButtonBlackLayer = Img("TutorialBlackLayer", overlay, false).gameObject;
            tutorial.heroButtonArrow = Img("HeroesTabArrow", overlay, false).gameObject;
            tutorial.homeButtonArrow = Img("HomeTabArrow", overlay, false).gameObject;
            tutorial.giftButtonArrow = Img("StoreTabArrow", overlay, false).gameObject;
            tutorial.achiementButtonBlackLayer = Img("HomeBlackLayer", overlay, false).gameObject;
            tutorial.achiementButtonArrow = Img("AchievementsArrow", overlay, false).gameObject;
            tutorial.prestigeButtonArrow = Img("PrestigeArrow", overlay, false).gameObject;
            tutorial.freeGiftBlackLayer = Img("StoreBlackLayer", overlay, false).gameObject;
            tutorial.prestigeButton = home.prestigeButton.transform;
            tutorial.achievementButton = achievementsButton.transform;

            tutorial.hand = Img("TutorialHand", overlay, false).gameObject;
            // The hand starts hidden. It blinks between alpha 1 and 0.3 every 0.6 seconds, back
            // and forth, with runOnStart set.
            TransitionAlpha blink = tutorial.hand.AddComponent<TransitionAlpha>();
            blink.from = 1;
            blink.to = 0.3f;
            blink.duration = 0.6f;
            blink.type = TweenType.PingPong;
            blink.oneTime = false;
            blink.runOnStart = true;
        }
    }
}
