/*
 * Works out gold earned while the app was closed. The time of quitting or backgrounding is saved,
 * and on Awake, when current earnings are above zero, the gold the allies would have earned since
 * then is stored in PassiveEarnings, which PassiveEarningsPanel displays and drops as gold.
 */
using UnityEngine;
using System;

public class PassiveGoldEarnings : MonoBehaviour
{
    private float passiveEarnings;
    private DateTime closeTime;

    public DateTime CloseTime
    {
        get
        {
            // value is not available in playerprefs
            if (!PlayerPrefs.HasKey("close_time"))
            {
                // With no saved time the current time is stored, so the first run yields a span
                // near zero.
                PlayerPrefs.SetString("close_time", DateTime.Now.ToBinary().ToString());
            }

            closeTime = DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("close_time")));
            return closeTime;
        }
        set
        {
            closeTime = value;
            // save in player prefs
            PlayerPrefs.SetString("close_time", closeTime.ToBinary().ToString());
            // The same binary-encoded string is also sent to CloudDataManager under the same key.
            Singleton<CloudDataManager>.Instance.SaveData("close_time", closeTime.ToBinary().ToString());
        }
    }

    public float PassiveEarnings
    {
        get { return passiveEarnings; }
        set {
            passiveEarnings = value;
        }
    }

    void Awake()
    {
        if (Singleton<StatsManager>.Instance.CurrentEarnings > 0)
        {
            CalculatePassiveEarnings();
        }
    }

    void Update()
    {
    }

// METHODS ---------------------------------------------------------------------------------------

    private void CalculatePassiveEarnings()
    {
        TimeSpan span = DateTime.Now - CloseTime;

        // Elapsed seconds times ally DPS, divided by one enemy's health, gives the number of
        // kills, which is multiplied by the gold per kill: 3600 s × 50 DPS / 1000 health × 20 gold
        // = 3600, and Ceil rounds up to whole gold.
        PassiveEarnings = Mathf.Ceil((float)(span.TotalSeconds * Singleton<GameManager>.Instance.CalculateAllyDps() / CalulateCurrentLevelHealth() * CalculateCurrentLevelGold()));
    }

    void OnApplicationQuit()
    {
        CloseTime = DateTime.Now;
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            CloseTime = DateTime.Now;
        }
    }

    private float CalulateCurrentLevelHealth()
    {
        // With n = (CurrentLevel - 1) × noOfWavesInALevel + CurrentWave as the overall wave count,
        // health = round((ln(n × enemyHealthMultiplier) + enemyHealthAdded) ^ (n /
        // enemyHealthDivider) × the within-stage factor).
        return (Mathf.Round(Mathf.Pow(Mathf.Log(((Singleton<StageManager>.Instance.CurrentLevel - 1) * Constants.noOfWavesInALevel + Singleton<StageManager>.Instance.CurrentWave) * Constants.enemyHealthMultiplier) + Constants.enemyHealthAdded, ((((Singleton<StageManager>.Instance.CurrentLevel - 1) * Constants.noOfWavesInALevel) + Singleton<StageManager>.Instance.CurrentWave) / Constants.enemyHealthDivider)) * CalculateFactorForWithinStage10()));
    }

    private float CalculateFactorForWithinStage10()
    {
        return Mathf.Log(((Singleton<StageManager>.Instance.CurrentWave - 1) % Constants.factorForWithInStageModer) + Constants.factorForWithInStageAdder);
    }

    private float CalculateCurrentLevelGold()
    {
        return (Mathf.Round(Constants.goldToEarnAdder + CalulateCurrentLevelHealth() * Constants.goldToEarnMultiplier * CalculateFactorForWithinStage10()));
    }
}
