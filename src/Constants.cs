/*
 * Holds game-wide settings: wave and level sizes, store prices and pack values, the balancing
 * factors behind the enemy formulas, analytics category and action labels, and store identifiers.
 */
using UnityEngine;

public class Constants
{
    /// <summary>
    /// Turns a level and wave into an overall wave index, (level - 1) * 10 + wave, so level 2 wave
    /// 3 is index 13.
    /// </summary>
    public const int noOfWavesInALevel = 10;
    public const int noOfEnemiesInAWave = 1;

    public const bool isPlayerVisible = false;

    public const int prestigeLevel = 10;

    public const int chagneBGAfterLevel = 5;

    public const int showRateUsAfterLevel = 5;

    //ads
    public const string UNITY_ADS_IOS = "YOUR_IOS_GAME_ID";
    public const string UNITY_ADS_ANDROID = "YOUR_ANDROID_GAME_ID";
    public const string UNITY_ADS_SIMPLE_AD_ZONE = "defaultZone";
    public const string UNITY_ADS_REWARDED_AD_ZONE = "rewardedVideoZone";
    public const bool UNITY_ADS_IS_TEST_MODE_ENABLED = false;

    //rate us links    
    public const string ANDROID_RATE_US_URL = "market://details?id=com.solmezo.foodmonster";
    public const string IOS_RATE_US_URL = "itms-apps://itunes.apple.com/app/idYOUR_ID";

    //privacy policy link
    public const string PRIVACY_POLICY_URL = "https://privacy.example/policy";

    //more games link
    public const string ANDROID_MORE_GAMES_URL = "market://search?q=pub:Angry+Monster+Studios";
    public const string IOS_MORE_GAMES_URL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";    

    //deal buttons    
    public const int gift1Price = 100;
    public const int gift2Price = 250;
    public const int gift3Price = 425;

    public const int deal1Price = 0;
    public const int deal2Price = 50;
    public const int deal3Price = 300;
    
    public const int deal1Value = 100;
    public const int deal2Value = 500;
    public const int deal3Value = 1000;

    //in app purchese buttoms    
    public const float inAppPrice1 = 0.99f;
    public const float inAppPrice2 = 3.99f;
    public const float inAppPrice3 = 4.99f;
    public const float inAppPrice4 = 3.99f;


    public const int inApp1Value1 = 100;
    public const int inApp1Value2 = 500;
    public const int inApp1Value3 = 800;
    public const int inApp1Value4 = 900;

    public const int inApp2Value1 = 5;
    public const int inApp2Value2 = 25;
    public const int inApp2Value3 = 100;
    public const int inApp2Value4 = 900;

    //game balancing
    public static float playerDamageMultiplier = 50.0f;
    public static float playerDamageAdder = 10.0f;
    public static float playerDamageDivider = 6.0f;
    public static float playerCostToUpgradeConstant = 5.0f;

    /// <summary>
    /// Enemy formulas take ln((wave - 1) mod 10 + 3), which rises from ln 3 at wave 1 to ln 12 at
    /// wave 10 and drops back at wave 11.
    /// </summary>
    public static float factorForWithInStageModer = 10.0f;
    public static float factorForWithInStageAdder = 3.0f;

    /// <summary>
    /// Gold per enemy is round(4 + health * 0.05 * stage factor); with health 2 at wave 1 that
    /// gives 4.
    /// </summary>
    public static float goldToEarnMultiplier = 0.05f;
    public static float goldToEarnAdder = 4.0f;

    /// <summary>
    /// Enemy health is round((ln(index * 50) + 50) raised to index / 10, times the stage factor);
    /// level 1 wave 1 gives about 1.49 * 1.10, rounded to 2.
    /// </summary>
    public static float enemyHealthMultiplier = 50.0f;
    public static float enemyHealthAdded = 50.0f;
    public static float enemyHealthDivider = 10.0f;

    public static float allyDPSConstant = 2.0f;
    public static float allyHealthConstant = 1.0f;
    public static float allyUpgradeConstant = 4.0f;
    public static float allyPowerUpConstant = 100.0f;

    /// <summary>
    /// Boss health is multiplied by this, and boss gold is doubled separately.
    /// </summary>
    public static float bossHealthConstant = 3.0f;

    //google analytics
    public const string GA_CATEGORY_TYPE_GAMEPLAY = "Gameplay";
    public const string GA_CATEGORY_TYPE_ENGAGEMENT = "Engagement";
    public const string GA_CATEGORY_TYPE_MONETIZATION = "Monetization";
    public const string GA_CATEGORY_TYPE_CROSSPROMO = "Cross Promotion";
    public const string GA_CATEGORY_TYPE_NETWORKING = "Networking";
    public const string GA_CATEGORY_TYPE_IAP = "IAP";
    public const string GA_CATEGORY_TYPE_CPX = "CrossPromoX";
    public const string GA_CATEGORY_TYPE_LEVEL_PROGRESSION = "Level Progression";

    public const string GA_ACTION_TYPE_IAP_STORE = "Store";
    public const string GA_ACTION_TYPE_IAP_PURCHASE = "Purchase Dialog";
    public const string GA_ACTION_TYPE_IAP_SUCCESS = "Purchase Successful";

    public const string GA_ACTION_TYPE_SHARE = "Share";

    public const string GA_ACTION_TYPE_AD_REQUESTED = "Ad Requested";
    public const string GA_ACTION_TYPE_AD_SHOWCALL = "Ad Show Call";
    public const string GA_ACTION_TYPE_AD_FAILED = "Ad Failed";
    public const string GA_ACTION_TYPE_AD_SERVED = "Ad Served";
    public const string GA_ACTION_TYPE_AD_CLICKED = "Ad Clicked";

    public const string GA_ACTION_TYPE_BUTTON = "Button";
    public const string GA_ACTION_TYPE_CLICK = "Tap Clicks";
    public const string GA_ACTION_TYPE_ABILITY = "Active Ability Clicks";
    public const string GA_ACTION_TYPE_HOME = "Home Clicks";
    public const string GA_ACTION_TYPE_UPGRADE = "Upgrades Clicks";
    public const string GA_ACTION_TYPE_GEAR = "Gear Clicks";
    public const string GA_ACTION_TYPE_IAP = "IAP Purchases";
    public const string GA_ACTION_TYPE_LEVEL_STATS = "Level Stats";

    //in app id
    public const string inAppId1 = "com.solmezo.foodmonster.pack1"; 
    public const string inAppId2 = "com.solmezo.foodmonster.pack2";           
    public const string inAppId3 = "com.solmezo.foodmonster.pack3";    
    public const string inAppId4 = "com.solmezo.foodmonster.pack4";

    //leaderboard id
    public const string leaderboard = "YOUR_LEADERBOARD_ID";

    public const string SKU = "sku";

    public const string goolgePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    public const string title = "Ultimate Monster";
    /// <summary>
    /// Contains a {0} placeholder for string.Format.
    /// </summary>
    public const string textToShare = "This game is addictive. Download here {0}";

    public const string androidBitlyURL = "http://share.example/app";
    public const string IOSBitlyURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
   
}
