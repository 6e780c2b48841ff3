/*
 * Runs one enemy: SetupEnemy derives its health, gold reward, attack interval and attack damage
 * from the level and wave. Update plays idle and hits an ally on that interval. DoDamage lowers
 * health and updates the health bar; at zero or below it hides the enemy, drops its gold and
 * reports the death to StageManager by enemy type.
 */
using UnityEngine;
using Spine;

public class EnemiesBehaviour : MonoBehaviour {

    private string name;
    private float health;
    private float goldToEarn;
    private float totalHealth;
    private float attackRate;
    private float attackValue;
    private float baseHealth = 20;

    public enum EnemyType
    {
        BOSS,
        MINNION
    }

    private EnemyType enemyType;

    public SkeletonAnimation animator;
    private Spine.TrackEntry animationTrackEntry;

    private float startTime;

    // Use this for initialization
    void Start ()
    {
        if(animator == null)
        {
            animator = GetComponent<SkeletonAnimation>();
        }

        startTime = Time.time;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // When track 0 has no current animation, idle is started looping.
        animationTrackEntry = animator.state.GetCurrent(0);
        if (animationTrackEntry == null)
        {
            animationTrackEntry = animator.state.SetAnimation(0, "idle", true);
        }

        // Resetting startTime on each hit spaces attacks attackRate seconds apart.
        if (Time.time > startTime + attackRate)
        {
            startTime = Time.time;
            Singleton<GameManager>.Instance.DamageAnyAlly(attackValue);
        }

        
    }

    public void SetupEnemy(EnemyType enemyType, int currentLevel, int currentWave, string name)
    {
        health = CalulateHealth(currentLevel, currentWave);
        goldToEarn = Mathf.Round(Constants.goldToEarnAdder + health * Constants.goldToEarnMultiplier * CalculateFactorForWithinStage10(currentWave));

        this.enemyType = enemyType;
        if(this.enemyType == EnemyType.BOSS)
        {
            // Bosses pay double gold, computed from health before the boss multiplier is applied.
            goldToEarn *= 2.0f;
            health *= Constants.bossHealthConstant;
        }
        this.totalHealth = health;
        this.name = name;

        //attack rate and dmg 
        attackRate = (10f + currentLevel + currentWave) / currentLevel;
        attackValue = currentLevel + currentWave;

        Singleton<UIManager>.Instance.UpdateEnemyHealthBar(totalHealth, health, name, 0);
    }

    public void DoDamage(float damage)
    {
        animationTrackEntry = animator.state.SetAnimation(0, "damage", false);
        Singleton<SoundManager>.Instance.OnEnemyHit();
        // Health may drop below zero; the bar also receives the damage dealt.
        health -= damage;

        Singleton<UIManager>.Instance.UpdateEnemyHealthBar(totalHealth, health, name, damage);

        if (health <= 0)
        {
            gameObject.SetActive(false);
            // Dropped before the next enemy is set up on this object, which replaces goldToEarn.
            Singleton<GoldDropManager>.Instance.DropGold(goldToEarn);
            switch (enemyType)
            {
                case EnemyType.BOSS:
                    Singleton<StageManager>.Instance.OnBossDead();
                    break;

                case EnemyType.MINNION:
                    Singleton<StageManager>.Instance.OnMinnionDead();
                    break;
            }
        }
    }

    

    private float CalculateFactorForWithinStage10(int currentWave)
    {
        // The float modulo makes the factor cycle every ten waves; wave 11 uses ln 3 again, like
        // wave 1.
        return Mathf.Log((currentWave - 1) % Constants.factorForWithInStageModer + Constants.factorForWithInStageAdder);
    }

    private float CalulateHealth(int currentLevel, int currentWave)
    {
        // The index (level - 1) * 10 + wave grows the exponent by 0.1 per wave; level 1 wave 1
        // gives (ln 50 + 50)^0.1 ≈ 1.49, times ln 3 ≈ 1.10, rounded to 2.
        return Mathf.Round((Mathf.Pow(Mathf.Log(((currentLevel - 1) * Constants.noOfWavesInALevel + currentWave) * Constants.enemyHealthMultiplier) + Constants.enemyHealthAdded, ((currentLevel - 1) * Constants.noOfWavesInALevel + currentWave) / Constants.enemyHealthDivider) * CalculateFactorForWithinStage10(currentWave)));
    }

    
}
