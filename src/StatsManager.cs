/*
 * Keeps the player's economy and upgrade values; each property reads its PlayerPrefs key, seeding
 * a default when it is missing, and writes through to PlayerPrefs and CloudDataManager. Gold
 * enters through AddEarnings and is spent by UpdateDamageToUpgradeValueAndCost, which levels the
 * player and recomputes damage and the next cost from the tuning values in Constants. Prestige
 * resets these and converts the accumulated reward into relics. Many methods read the private
 * fields, which hold the last value read or written through their property.
 */
using UnityEngine;
using SmartLocalization;

public class StatsManager : Singleton<StatsManager> {

	private float currentEarnings = 0;
	private int relicks = 0;
	private int gems = 0;
	private float costToUpgardePlayerDamage = 10f;
	private float damageToUpgarde = 2f;
	private int playerLevel = 1;
	private string selectedLanguage = "en";
	private int prestigeReward = 10;
	/// <summary>
	/// Static flag checked by AddEarnings; while true every addition is doubled after the artifact
	/// bonus.
	/// </summary>
	public static bool isDoubleCoins = false;

	#region Properties

	public float CurrentEarnings{
		get{
			if(!PlayerPrefs.HasKey ("current_earnings")){
				PlayerPrefs.SetFloat("current_earnings", 0);
			}
			currentEarnings = PlayerPrefs.GetFloat ("current_earnings");
			return currentEarnings;
		}
		
		set{
			currentEarnings = value;
			PlayerPrefs.SetFloat("current_earnings", value);
			CloudDataManager.Instance.SaveData("current_earnings", currentEarnings);
		}
	}

	public float CostToUpgardePlayerDamage{
		get{
			if(!PlayerPrefs.HasKey ("cost_upgarde_damage")){
				PlayerPrefs.SetFloat("cost_upgarde_damage", 10);
			}
			costToUpgardePlayerDamage = PlayerPrefs.GetFloat ("cost_upgarde_damage");
			return costToUpgardePlayerDamage;
		}
		
		set{
			// The stored value is discounted by the artifact percentage, e.g. 100 with 0.1 stores
			// 90; this includes the 10 set by Prestige, while the missing-key default of 10 is not
			// discounted.
			costToUpgardePlayerDamage = value - (GameManager.Instance.GetArtifectsCostToUpgradePercentage () * value);
			PlayerPrefs.SetFloat("cost_upgarde_damage", costToUpgardePlayerDamage);
			CloudDataManager.Instance.SaveData("cost_upgarde_damage", costToUpgardePlayerDamage);
		}
	}

	public float DamageToUpgarde{
		get{
			if(!PlayerPrefs.HasKey ("damage_upgrade")){
				PlayerPrefs.SetFloat("damage_upgrade", 2f);
			}
			damageToUpgarde = PlayerPrefs.GetFloat ("damage_upgrade");
			return damageToUpgarde;
		}
		
		set{
			damageToUpgarde = value;
			PlayerPrefs.SetFloat("damage_upgrade", value);
			CloudDataManager.Instance.SaveData("damage_upgrade", value);
		}
	}


	public int PlayerLevel{
		get{
			if(!PlayerPrefs.HasKey ("player_level")){
				PlayerPrefs.SetInt("player_level", 1);
			}
			playerLevel = PlayerPrefs.GetInt ("player_level");
			return playerLevel;
		}
		
		set{
			playerLevel = value;
			PlayerPrefs.SetInt("player_level", playerLevel);
			CloudDataManager.Instance.SaveData("player_level", playerLevel);
		}
	}

	public int Relicks{
		get{
			if(!PlayerPrefs.HasKey ("relicks")){
				PlayerPrefs.SetInt("relicks", 0);
			}
			relicks = PlayerPrefs.GetInt ("relicks");
			return relicks;
		}
		
		set{
			relicks = value;
			PlayerPrefs.SetInt("relicks", relicks);
			CloudDataManager.Instance.SaveData("relicks", relicks);
			// The UI is refreshed only for a positive count.
			if(value > 0)
				UIManager.Instance.ShowRelics();
		}
	}

	public int Gems{
		get{
			if(!PlayerPrefs.HasKey ("gems")){
				PlayerPrefs.SetInt("gems", 0);
			}
			gems = PlayerPrefs.GetInt ("gems");
			return gems;
		}
		
		set{
			gems = value;
			PlayerPrefs.SetInt("gems", gems);
			CloudDataManager.Instance.SaveData("gems", gems);
			if(value > 0)
				UIManager.Instance.ShowGems();
		}
	}

	public string SelectedLanguage{
		get{
			if(!PlayerPrefs.HasKey ("language")){
				PlayerPrefs.SetString("language", "en");
			}
			selectedLanguage = PlayerPrefs.GetString ("language");
			return selectedLanguage;
		}
		
		set{
			selectedLanguage = value;
			PlayerPrefs.SetString("language", selectedLanguage);
			CloudDataManager.Instance.SaveData("language", selectedLanguage);
		}
	}

	public int PrestigeReward{
		get{
			if(!PlayerPrefs.HasKey ("prestige_reward")){
				PlayerPrefs.SetInt("prestige_reward", 10);
			}
			prestigeReward = PlayerPrefs.GetInt ("prestige_reward");
			return prestigeReward;
		}
		
		set{
			prestigeReward = value;
			PlayerPrefs.SetInt("prestige_reward", value);
			CloudDataManager.Instance.SaveData("prestige_reward", prestigeReward);
		}
	}
	#endregion

	private void Start () {
		SetupLanguage (SelectedLanguage);	
	}
	
	private void Update () {
		// Repeats every frame while earnings cover the cost and the tutorial flag reads false.
		if(currentEarnings >= CostToUpgardePlayerDamage
		   && !TutorialManager.Instance.IsUpgradeTapDamageTutorialShown){
			GameUiProgressManager.Instance.OnShowHeroesButton();
			TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.TAP_ON_HEREOS_TAP_DAMAGE);
		}
	}

	// Adds the earning based on artefact and double money event
	public void AddEarnings(float valueToAdd){
		// Example: 100 with a 0.5 artifact percentage becomes 150, and 300 with double coins; that
		// final amount is saved, shown and reported.
		valueToAdd += GameManager.Instance.GetArtifectsGlobalEarningsPercentage () * valueToAdd;
		if(isDoubleCoins){
			valueToAdd = valueToAdd * 2;
		}
		CurrentEarnings = currentEarnings + valueToAdd;
		UIManager.Instance.UpdateCurrentEarningLabel(valueToAdd);
		AchievementsManager.Instance.OnCollectGold((int)valueToAdd);
	}

	// Updates earnings, level, damage and cost after an upgrade from the player
	public void UpdateDamageToUpgradeValueAndCost(){
		CurrentEarnings = currentEarnings - costToUpgardePlayerDamage;
		// The level is raised first because both calculations below read the playerLevel field,
		// and DamageToUpgarde is set before the cost, which reads damageToUpgarde.
		PlayerLevel = PlayerLevel + 1;
		if(PlayerLevel % 10 == 0){
			// When milestine of 10th level has achieved, play special sound
			SoundManager.Instance.OnLevelUp ();
		}
		DamageToUpgarde = CalculateDamageToUpgrade ();
		// The rounded cost then passes through the property's artifact discount.
		CostToUpgardePlayerDamage = Mathf.Round (damageToUpgarde * CalculateFactorForWithinStage10 () * Constants.playerCostToUpgradeConstant);
		UIManager.Instance.SetMenuStatus();
	}

	// Check if player has valuwe igher than cost
	public bool CanUpgardePlayerDamage(){
		return CostToUpgardePlayerDamage <= currentEarnings;
	}

	public void SubtractEarnings(float valueToSubtract){
		CurrentEarnings = currentEarnings - valueToSubtract;
		UIManager.Instance.UpdateEarningsLabelValue();
	}

	// Ascneds the player
	public void Prestige(){
		CostToUpgardePlayerDamage = 10f;
		PlayerLevel = 1;
		DamageToUpgarde = 2f;
		// The reward is added to relics before it is reset to 10; StageManager raises it by one
		// per boss beaten beyond the prestige level.
		Relicks = relicks + PrestigeReward;
		PrestigeReward = 10;
		CurrentEarnings = 0;
		UIManager.Instance.SetMenuStatus();
	}

	// Adds gems
	public void AddGems(int valueToAdd){
		Gems = gems + valueToAdd;
	}

	// Adds relics
	public void AddRelicks(int valueToAdd){
		Relicks = relicks + valueToAdd;
	}

	public void SetupLanguage(string language){
		SelectedLanguage = language;
		LanguageManager.Instance.ChangeLanguage(SelectedLanguage);
	}

	// Calculates factor value based on player level within a stage
	private float CalculateFactorForWithinStage10(){
		// Natural log of the level's position within a cycle: if the modulus were 10 and the adder
		// 2, levels 1 and 11 give ln 2, about 0.69, and level 10 gives ln 11, about 2.40, so the
		// factor climbs and then resets every cycle.
		return Mathf.Log ((playerLevel - 1) % Constants.factorForWithInStageModer + Constants.factorForWithInStageAdder);
	}

	// Calculation of damage to be utilised for upgrade
	private float CalculateDamageToUpgrade(){
		// Raises ln(level times multiplier) plus the adder to the power level divided by the
		// divider, scales that by the in-stage factor and rounds the result.
		return Mathf.Round( Mathf.Pow(Mathf.Log(playerLevel * Constants.playerDamageMultiplier) + Constants.playerDamageAdder, (playerLevel / Constants.playerDamageDivider)) * CalculateFactorForWithinStage10());
	}
}
