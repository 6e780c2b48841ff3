/*
 * Holds a pool of level-up rewards filled in the Inspector and hands out random pairs of them.
 * Each Reward formats its percentage text and, through SetupReward, applies its effect to the ally
 * in its ally field, which the caller must set first. Rewards change ally levels, power-up timers
 * and damage, revive time, tap damage or upgrade cost.
 */
using UnityEngine;

public class AllyLevelUpRewardsManager : Singleton<AllyLevelUpRewardsManager>
{
    [System.Serializable]
    public class Reward
    {
        public enum Type
        {
            TAP_DAMAGE,
            HEALTH_INCREASE,
            REVIVE_TIME,
            UPGRADE_COST,
            POWERUP_COOLDOWN_TIME,
            ALLY_DPS,
            POWERUP_DAMAGE
        }

        public Type type;
        public float value;
        public Sprite icon;
        public string description;

        public string Description
        {
            get
            {
                // The sign comes from value and the magnitude from its absolute value: value -15
                // with description "revive time" gives "-15% revive time", and zero shows as
                // "-0%".
                return string.Format("{0}{1}% {2}", value > 0 ? "+" : "-", Mathf.Abs(value), description);
            }
        }

        [HideInInspector]
        public AlliesBehaviour ally;

        public void SetupReward()
        {
            // Cooldown, revive time and upgrade cost always shrink by |value| percent, so a
            // 100-second revive with value 20 becomes 80; tap and power-up damage use the signed
            // value. Level rewards are saved, but the ally's cached stats stay unchanged until its
            // next SetAllyStatus.
            switch (type)
            {
                case Type.ALLY_DPS:
                    ally.CurrentDPSLevel = ally.CurrentDPSLevel + 1;
                    break;
                case Type.HEALTH_INCREASE:
                    ally.CurrentHPLevel = ally.CurrentHPLevel + 1;
                    break;
                case Type.POWERUP_COOLDOWN_TIME:
                    PowerUpsBehaviour powerUpBehavior = ally.gameObject.GetComponent<PowerUpsBehaviour>();
                    powerUpBehavior.timeToResetInSeconds = powerUpBehavior.timeToResetInSeconds - Mathf.Abs(value) / 100 * powerUpBehavior.timeToResetInSeconds;
                    break;
                case Type.POWERUP_DAMAGE:
                    powerUpBehavior = ally.gameObject.GetComponent<PowerUpsBehaviour>();
                    powerUpBehavior.damageValue = powerUpBehavior.damageValue + value / 100 * powerUpBehavior.damageValue;
                    break;
                case Type.REVIVE_TIME:
                    ally.reviveTimeInSecs = ally.reviveTimeInSecs - Mathf.Abs(value) / 100 * ally.reviveTimeInSecs;
                    break;
                case Type.TAP_DAMAGE:
                    PlayerBehaviour.Instance.Damage = PlayerBehaviour.Instance.Damage + value / 100 * PlayerBehaviour.Instance.Damage;
                    break;
                case Type.UPGRADE_COST:
                    StatsManager.Instance.CostToUpgardePlayerDamage = StatsManager.Instance.CostToUpgardePlayerDamage - Mathf.Abs(value) / 100 * StatsManager.Instance.CostToUpgardePlayerDamage;
                    break;
                default:
                    break;
            }
        }
    }

    public Reward[] rewards;

    void Start ()
    {
	
	}
	
	void Update ()
    {
	    
	}

    public Reward[] GetRandomRewards()
    {
        // Returns two references from the pool, never the same index twice in a row. The pool
        // needs at least two entries, because with one the loop can never find a different index.
        Reward[] retRewards = new Reward[2];
        int prevRandom = -1;
        int currentRandom = 0;

        for (var i = 0; i < retRewards.Length; i++)
        {
            do
            {
                currentRandom = Random.Range(0, rewards.Length);
            } while (currentRandom == prevRandom);

            prevRandom = currentRandom;
            retRewards[i] = rewards[prevRandom];
        }

        return retRewards;
    }
}
