using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : Singleton<AchievementsManager>
{
    //The list of achievements
    public List<Achievement> achievements;
    //Initializes every achievement
    void Start()
    {
        // Each achievement is initialized once here, in list order.
        foreach (Achievement a in achievements)
        {
            a.Init();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
    //When a boss is killed add one to the boss achievement
    public void OnKillBoss()
    {
        // Stored names are lowercased before comparing, so any casing in the list matches. If no
        // name matches, Find returns null and Add throws. With duplicate names only the first
        // entry counts.
        Achievement bossAchievement = achievements.Find(n => n.name.ToLower().Equals("kill.boss"));
        bossAchievement.Add(1);
    }
    //When a minnion is killed call this function
    public void OnKillMinnion()
    {
        Achievement minnionAchievement = achievements.Find(n => n.name.ToLower().Equals("kill.minnion"));
        minnionAchievement.Add(1);
    }

    //When the user gets gold call this function
    public void OnCollectGold(int value)
    {
        // The amount is added as given, while the other counters always add one.
        Achievement goldAchievement = achievements.Find(n => n.name.ToLower().Equals("collect.gold"));
        goldAchievement.Add(value);
    }
    public void OnTap()
    {
        // Incremetns "Tap count" achievement
        Achievement complete = achievements.Find(n => n.name.ToLower().Equals("tap.count"));
        complete.Add(1);
    }
    public void OnStageComplete()
    {
        //Increments "Stage competed" achievement
        Achievement complete = achievements.Find(n => n.name.ToLower().Equals("complete.stage"));
        complete.Add(1);
    }
    public void OnPrestige()
    {
        //Increments "Prestige each time it done"  achievement
        Achievement prestige = achievements.Find(n => n.name.ToLower().Equals("prestige"));
        prestige.Add(1);
    }
    public void OnUnlockingArtifect()
    {
        //Increments "Unlock gears each time user gets a gear achievement
        Achievement unlock = achievements.Find(n => n.name.ToLower().Equals("unlock.gear"));
        unlock.Add(1);
    }
    public void OnLevelUpAlly()
    {
        //Increments "Level up a hero each time user levels up a hero achievement
        Achievement upgrade = achievements.Find(n => n.name.ToLower().Equals("level.up.hero"));
        upgrade.Add(1);
    }
    public void OnReviveHero()
    {
        //Increments "revive hero achievement each time user revives a hero    
        Achievement revive = achievements.Find(n => n.name.ToLower().Equals("revive.hero"));
        revive.Add(1);
    }
    public void OnCollectFairyReward()
    {
        //Increments " get money from fairies" achievement
        Achievement fairy = achievements.Find(n => n.name.ToLower().Equals("fairy.rewards"));
        fairy.Add(1);
    }
    //Return the status of a sepcific achievement
    public int GetStatusOfAchievement(string achievmentName)
    {
        // Only the stored name is lowercased, so the argument must already be lowercase:
        // "kill.boss" matches but "Kill.Boss" does not, and an unknown name throws.
        return achievements.Find(n => n.name.ToLower().Equals(achievmentName)).GetCurrentStatus();
    }
}
