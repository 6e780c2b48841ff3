/*
 * Drives the stage loop: waves of minions, then a timed boss fight, with level, wave and the
 * left-battle flag saved to PlayerPrefs and the cloud through the properties. Start opens level 1
 * or resumes the saved stage. OnMinnionDead clears waves until the last one leads to OnWaveEnd and
 * a boss, and OnBossDead advances the level. Update counts the boss timer down and treats a
 * timeout as leaving the fight. Methods mostly read the private fields, which each property read
 * or write refreshes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageManager : Singleton<StageManager> {
	[System.Serializable]
	public class Enemy {
		public string name;
		public SkeletonDataAsset data;
	}
	
	private int currentLevel;
	private int currentWave;

	public Enemy[] minnions;
	public Enemy[] bosses;
	/// <summary>
	/// Fixed pool of enemy slots reused for every spawn; minion waves fill the first
	/// Constants.noOfEnemiesInAWave of them and a boss uses slot 0 only.
	/// </summary>
	public SkeletonAnimation[] enemyCharacters;

	private int deadMinnionsCountInCurrentWave;

	private bool isBattleLeft;
	private bool isBossBattleStarted;

	private float remainingTimeForBattle;
	private float timeForBossBattle = 30f;

	public Image backgroud;
	public Sprite[] backgroundImages;
	public AudioClip[] backgroundSounds;
	public Animator splashAnimation;
	public GameObject puffCloud;
	public GameObject gameplayPanel;
	public GameObject bossEnteranceEffect;
	public Sprite defaultSplashSprite;

	public AudioClip bossBGM;
	public AudioClip bossEnteranceSFX;

	#region Properties

	/// <summary>
	/// Each read seeds 0 if the key is missing and reloads the field from PlayerPrefs, so the field
	/// matches the stored level after any read or write; writes also go to CloudDataManager.
	/// </summary>
	public int CurrentLevel{
		get{
			if(!PlayerPrefs.HasKey ("current_level")){
				PlayerPrefs.SetInt ("current_level", 0);
			}
			currentLevel = PlayerPrefs.GetInt ("current_level");
			return currentLevel;
		}

		set{
			currentLevel = value;
			PlayerPrefs.SetInt ("current_level", currentLevel);
			CloudDataManager.Instance.SaveData("current_level", currentLevel);
		}
	}

	public int CurrentWave{
		get{
			if(!PlayerPrefs.HasKey ("current_wave")){
				PlayerPrefs.SetInt ("current_wave", 0);
			}
			currentWave = PlayerPrefs.GetInt ("current_wave");
			return currentWave;
		}

		set{
			currentWave = value;
			PlayerPrefs.SetInt ("current_wave", currentWave);
			CloudDataManager.Instance.SaveData("current_wave", currentWave);
		}
	}

	public bool IsBattleLeft{
		get{
			// When the key is missing it is seeded from the field's current value rather than a
			// fixed default; the flag is stored as 1 or 0.
			if(!PlayerPrefs.HasKey ("is_battle_left")){
				PlayerPrefs.SetInt ("is_battle_left", isBattleLeft == true ? 1 : 0);
			}
			isBattleLeft = PlayerPrefs.GetInt ("is_battle_left") == 1 ? true : false;
			return isBattleLeft;
		}
		
		set{
			isBattleLeft = value;
			PlayerPrefs.SetInt ("is_battle_left", isBattleLeft == true ? 1 : 0);
			CloudDataManager.Instance.SaveData("is_battle_left", isBattleLeft);
		}
	}

	#endregion

	private void Start () {
		if(CurrentLevel == 0){
			InitNewLevel();
		}
		else{
			ResumeStage();
		}
	}

	private void Update(){
		// Puts boss battle on halt state if time has elapsed to kill the boss
		if(isBossBattleStarted && remainingTimeForBattle > 0 ){
			remainingTimeForBattle -= Time.deltaTime;
			UIManager.Instance.UpdateBossFightTimer(timeForBossBattle, remainingTimeForBattle);
		}
		else if(isBossBattleStarted && !isBattleLeft){
			OnLeaveBossBattle();
			ShowGameplayPanel();
		}
	}

	/// <summary>
	/// Relies on currentLevel already holding the stored value, which Start's read of CurrentLevel
	/// loads; from 0 it gives level 1 and wave 1, since InitNewWave increments the wave just reset
	/// to 0.
	/// </summary>
	private void InitNewLevel(){
		CurrentLevel = currentLevel + 1;
		CurrentWave = 0;
		InitNewWave();
		SetBG ();
	}

	// Starting a new wave
	private void InitNewWave(){
		CurrentWave = currentWave + 1;
		UniversalAnalytics.LogEvent (Constants.GA_CATEGORY_TYPE_LEVEL_PROGRESSION, Constants.GA_ACTION_TYPE_LEVEL_STATS, string.Format ("Stage {0} Wave {1} Started", currentLevel, currentWave), 0);
		deadMinnionsCountInCurrentWave = 0;
		SpawnMinnions();
		UIManager.Instance.UpdateStageStats (CurrentLevel, CurrentWave, Constants.noOfWavesInALevel);
	}

	// Spawns 1 random minnion from available minnions
	private void SpawnMinnions(){
		// Needs enemyCharacters to hold at least Constants.noOfEnemiesInAWave slots; the int
		// overload of Random.Range excludes its upper bound, so index stays within minnions.
		for(int i = 0; i < Constants.noOfEnemiesInAWave; i++){
			int index = Random.Range (0, minnions.Length);
			enemyCharacters[i].gameObject.SetActive (true);
			enemyCharacters[i].skeletonDataAsset = null;
			enemyCharacters[i].skeletonDataAsset = minnions[index].data;
			enemyCharacters[i].Reset ();
			enemyCharacters[i].state.SetAnimation (0, "idle", true);
			enemyCharacters[i].GetComponent<EnemiesBehaviour>().SetupEnemy(EnemiesBehaviour.EnemyType.MINNION, CurrentLevel, CurrentWave, minnions[index].name);
			// Each enemy grows from scale 0.2 back to its set scale over one second; the
			// completion callback fires once per spawned enemy and passes false to mark a minion
			// spawn.
			iTween.ScaleFrom (enemyCharacters[i].gameObject, iTween.Hash ("x", 0.2f, "y",0.2f, "time",1, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "OnCompleteSpawnAnimation", "oncompletetarget", gameObject, "oncompleteparams", false));
			splashAnimation.enabled = true;
			splashAnimation.gameObject.SetActive (true);
		}
	}

	// Spawns 1 random boss from available bosses
	private void SpawnBoss(){
		int index = Random.Range (0, bosses.Length);
		enemyCharacters[0].gameObject.SetActive (true);
		enemyCharacters[0].skeletonDataAsset = null;
		enemyCharacters[0].skeletonDataAsset = bosses [index].data;
		enemyCharacters[0].Reset ();
		enemyCharacters[0].state.SetAnimation (0, "idle", true);
		enemyCharacters[0].GetComponent<EnemiesBehaviour>().SetupEnemy(EnemiesBehaviour.EnemyType.BOSS, CurrentLevel, CurrentWave, bosses[index].name);
		iTween.ScaleFrom (enemyCharacters[0].gameObject, iTween.Hash ("x", 0.2f, "y", 0.2f, "time", 1, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "OnCompleteSpawnAnimation", "oncompletetarget", gameObject, "oncompleteparams", true));
		splashAnimation.enabled = true;
		splashAnimation.gameObject.SetActive (true);
		GameObject g = (GameObject)GameObject.Instantiate (bossEnteranceEffect);
		StartCoroutine (DestroyPuffCloudWithDelay (g, 1.3f));
		// These two lines arm Update's countdown; IsBattleLeft is then cleared and saved so a
		// resume does not treat this fight as left.
		isBossBattleStarted = true;
		remainingTimeForBattle = timeForBossBattle;
		UIManager.Instance.ShowLeaveBattleButton (true);
		UIManager.Instance.ShowFightBossButton(false);
		UIManager.Instance.ShowBossFightTimer (true);
		UIManager.Instance.ShowBossFightPanel (true, false);
		IsBattleLeft = false;
		SoundManager.Instance.PlayClip (bossEnteranceSFX);
		SoundManager.Instance.ChangeBGMusic (bossBGM);
	}

	// Handles minnon life and wave progression based on life
	public void OnMinnionDead(){
		UniversalAnalytics.LogEvent (Constants.GA_CATEGORY_TYPE_LEVEL_PROGRESSION, Constants.GA_ACTION_TYPE_LEVEL_STATS, string.Format ("Stage {0} Wave {1} Completed", currentLevel, currentWave), 0);
		GameObject g = (GameObject)GameObject.Instantiate (puffCloud);
		StartCoroutine (DestroyPuffCloudWithDelay (g, 0.8f));
		deadMinnionsCountInCurrentWave++;
		// Example: with three enemies a wave, the third death passes this check; below the last
		// wave a new wave starts, on exactly the last wave OnWaveEnd runs, and past it nothing
		// advances.
		if(deadMinnionsCountInCurrentWave == Constants.noOfEnemiesInAWave){
			if(CurrentWave < Constants.noOfWavesInALevel){
				InitNewWave();
			}
			else if(CurrentWave == Constants.noOfWavesInALevel){
				OnWaveEnd();
			}
		}
		AchievementsManager.Instance.OnKillMinnion ();
		SoundManager.Instance.OnEnenmyDead ();
	}

	// Handles boss life and level progression based on life
	public void OnBossDead(){
		UniversalAnalytics.LogEvent (Constants.GA_CATEGORY_TYPE_LEVEL_PROGRESSION, Constants.GA_ACTION_TYPE_LEVEL_STATS, string.Format ("Stage {0} Boss Completed", currentLevel, currentWave), 0);
		GameObject g = (GameObject)GameObject.Instantiate (puffCloud);
		StartCoroutine (DestroyPuffCloudWithDelay (g, 0.8f));
		// InitNewLevel runs first, so CurrentLevel in the checks below is already the new level;
		// EndBossFight then stops Update's timer handling.
		InitNewLevel();
		EndBossFight();
		UIManager.Instance.ShowBossFightPanel (false, false);
		UIManager.Instance.SetLevelImagesOnLevelComplete ();
		AchievementsManager.Instance.OnKillBoss ();
		AchievementsManager.Instance.OnStageComplete ();
		SoundManager.Instance.OnEnenmyDead ();
		
		// A relic drops on every tenth level past level 10: 11, 21, 31 and so on.
		if(CurrentLevel > 9 && (CurrentLevel - 1) % 10 == 0){
			GoldDropManager.Instance.DropRelic(1f);
		}
		// Ask user fro rating upon level 5 multiples
		if(CurrentLevel % Constants.showRateUsAfterLevel == 0){
			UIManager.Instance.ShowRateUsPanel();
		}

		// Ask user fro free coins after level 3
		if(CurrentLevel == 3){
			// Because the level has already advanced, this fires after beating the boss of level
			// 2, and only while the gift button has not been shown.
			if(!GameUiProgressManager.Instance.IsGiftButtonShown){
				GameUiProgressManager.Instance.OnShowGiftButton();
			}
		}

		// Rewards users with ascension after level 10
		if(CurrentLevel > Constants.prestigeLevel){
			// Each boss kill beyond Constants.prestigeLevel adds one to the reward that
			// StatsManager.Prestige turns into relics.
			StatsManager.Instance.PrestigeReward = StatsManager.Instance.PrestigeReward + 1;
		}
	}

	// Manages what happens when wave is complete
	// Either spawns bosses or starts battle
	private void OnWaveEnd(){
		// If the player had left the boss fight, finishing the last wave again respawns minions
		// for that wave instead of a boss.
		if(IsBattleLeft){
			ResumeStage();
		}
		else{
			SpawnBoss();
		}
	}

	// Initializes state when user came back after quitting app or moving to background
	private void ResumeStage(){
		currentLevel = CurrentLevel;
		currentWave = CurrentWave;
		deadMinnionsCountInCurrentWave = 0;
		SpawnMinnions();
		UIManager.Instance.UpdateStageStats (currentLevel, currentWave, Constants.noOfWavesInALevel);
		if(IsBattleLeft){
			UIManager.Instance.ShowFightBossButton(true);
			UIManager.Instance.ShowLeaveBattleButton (false);
		}
		SetBG ();
	}

	// Manages leave battle state
	public void OnLeaveBossBattle(){
		// Clearing isBossBattleStarted stops Update from handling the fight; ResumeStage then
		// respawns minions for the saved wave.
		IsBattleLeft = true;
		isBossBattleStarted = false;
		ResumeStage();
		UIManager.Instance.ShowFightBossButton(true);
		UIManager.Instance.ShowLeaveBattleButton (false);
		UIManager.Instance.ShowBossFightTimer (false);
		UIManager.Instance.ShowBossFightPanel (false, true);
	}

	// Spawns boss
	public void OnFightBoss(){
		IsBattleLeft = false;
		foreach(SkeletonAnimation s in this.enemyCharacters)
			s.gameObject.SetActive (false);
		SpawnBoss();
	}

	private void OnApplicationQuit(){
		// Only a running fight is saved as left, so the next launch resumes with the fight-boss
		// button.
		if(isBossBattleStarted){
			IsBattleLeft = true;
		}
	}

	// A pause saves a running fight as left, as a quit does; the resume takes it up again.
	private void OnApplicationPause(bool isPause){
		if(isBossBattleStarted){
			IsBattleLeft = isPause;
		}
	}

	// Restarts stage progression from the first level
	public void Prestige(){
		CurrentLevel = 0;
		CurrentWave = 0;
		EndBossFight();
		InitNewLevel();
	}

	// Stops the boss timer and hides the fight's buttons.
	private void EndBossFight(){
		IsBattleLeft = false;
		isBossBattleStarted = false;
		UIManager.Instance.ShowBossFightTimer (false);
		UIManager.Instance.ShowLeaveBattleButton (false);
		UIManager.Instance.ShowFightBossButton(false);
	}

	private void SetBG(){
		// Integer division groups levels into blocks of Constants.chagneBGAfterLevel and the
		// modulo cycles through the arrays; e.g. with blocks of 5 and three images, levels 1 to 5
		// use image 0, 6 to 10 image 1, 11 to 15 image 2 and 16 image 0 again.
		backgroud.sprite = backgroundImages [(currentLevel - 1) / Constants.chagneBGAfterLevel % backgroundImages.Length];
		SoundManager.Instance.ChangeBGMusic (backgroundSounds [(currentLevel - 1) / Constants.chagneBGAfterLevel % backgroundSounds.Length]);
	}

	// Splash animation to show during spawn
	private void OnCompleteSpawnAnimation(bool isboss){
		splashAnimation.enabled = false;
		splashAnimation.GetComponent<SpriteRenderer> ().sprite = defaultSplashSprite;
		splashAnimation.gameObject.SetActive (false);
		foreach(SkeletonAnimation s in this.enemyCharacters){
			// Every slot is set to the final scale, 0.9 after a boss spawn and 0.6 after a minion
			// spawn, whichever enemy's tween finished.
			s.transform.localScale = isboss ? new Vector3(0.9f, 0.9f, 0.9f) : new Vector3(0.6f, 0.6f, 0.6f);
		}
	}
	
	private IEnumerator DestroyPuffCloudWithDelay(GameObject effect, float delay){
		yield return new WaitForSeconds (delay);
		Destroy (effect);
	}

	public void ShowGameplayPanel(){
		gameplayPanel.SetActive (true);
		// Slides the panel in from local y 1040 over one second, sets the failure text and has
		// MenuManager hide it after 4.
		iTween.MoveFrom (gameplayPanel, iTween.Hash ("y", 1040, "time", 1, "islocal", true));
		gameplayPanel.GetComponentInChildren<Text> ().text = "Failed to kill boss in time";
		MenuManager.Instance.DisablePanelWithDelay (gameplayPanel, 4);
	}
}
