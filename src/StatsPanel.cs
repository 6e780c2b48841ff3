/*
 * Panel for editing balance values: on Start it copies them from Constants into input fields as
 * text, and Save parses every field back into the same Constants fields and hides the panel.
 * StatsManager's damage and cost formulas read these fields, so saved values apply to later
 * calculations.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour {
	public InputField playerDamageMultiplier;
	public InputField playerDamageAdder;
	public InputField playerDamagerDivider;
	public InputField playerCostToUpgrde;
	public InputField factorwitnstageMod;
	public InputField factorwithinAdder;

	public InputField goldMulitplier;
	public InputField goldAdder;

	public InputField enemyHpMultiplier;
	public InputField enemyHpAdder;
	public InputField enemyHpDivider;

	public InputField allyDps;
	public InputField allyHealth;
	public InputField allyCost;

	void Start () {
		// Start runs once per object, so the fields are filled only on first activation and keep
		// their text when the panel is hidden and shown again.
		Load ();
	}

	void Update () {	
	}

	private void Load(){
		playerDamageMultiplier.text = Constants.playerDamageMultiplier.ToString();
		playerDamageAdder.text = Constants.playerDamageAdder.ToString();
		playerDamagerDivider.text = Constants.playerDamageDivider.ToString();
		playerCostToUpgrde.text = Constants.playerCostToUpgradeConstant.ToString();

		factorwitnstageMod.text = Constants.factorForWithInStageModer.ToString();
		factorwithinAdder.text = Constants.factorForWithInStageAdder.ToString();

		goldMulitplier.text = Constants.goldToEarnMultiplier.ToString();
		goldAdder.text = Constants.goldToEarnAdder.ToString();

		enemyHpMultiplier.text = Constants.enemyHealthMultiplier.ToString();
		enemyHpAdder.text = Constants.enemyHealthAdded.ToString();
		enemyHpDivider.text = Constants.enemyHealthDivider.ToString();

		allyDps.text = Constants.allyDPSConstant.ToString();
		allyHealth.text = Constants.allyHealthConstant.ToString();
		allyCost.text = Constants.allyUpgradeConstant.ToString();
	}

	public void Save(){
		// float.Parse uses the current culture, matching the ToString calls in Load; text it
		// cannot parse throws, leaving earlier fields already assigned and the panel still open.
		Constants.playerDamageMultiplier = float.Parse(playerDamageMultiplier.text);
		Constants.playerDamageAdder = float.Parse(playerDamageAdder.text);
		Constants.playerDamageDivider = float.Parse(playerDamagerDivider.text);
		Constants.playerCostToUpgradeConstant = float.Parse(playerCostToUpgrde.text);

		Constants.factorForWithInStageModer = float.Parse(factorwitnstageMod.text);
		Constants.factorForWithInStageAdder = float.Parse(factorwithinAdder.text);

		Constants.goldToEarnMultiplier = float.Parse(goldMulitplier.text);
		Constants.goldToEarnAdder = float.Parse(goldAdder.text);
	
		Constants.enemyHealthMultiplier = float.Parse(enemyHpMultiplier.text);
		Constants.enemyHealthAdded = float.Parse(enemyHpAdder.text);
		Constants.enemyHealthDivider = float.Parse(enemyHpDivider.text);

		Constants.allyDPSConstant = float.Parse(allyDps.text);
		Constants.allyHealthConstant = float.Parse(allyHealth.text);
		Constants.allyUpgradeConstant = float.Parse(allyCost.text);

		this.gameObject.SetActive(false);
	}
}
