/*
 * Offers gold for watching a rewarded ad. Each time the panel is enabled, Setup picks a reward of
 * 1 to 3 times the current damage-upgrade cost, because the integer upper bound is excluded, and
 * shows the watch and cancel buttons. EnableCollectButton swaps in the collect button, which drops
 * the reward as gold and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoPanel : MonoBehaviour
{
	/// <summary>
	/// Static, so the amount chosen in Setup is still there at collect time; the next enable
	/// replaces it.
	/// </summary>
	public static float reward;
	public Text rewardLabel;
	public Button watchButton;
	public Button collectButton;
	public Button cancelButton;

	// Use this for initialization
	void OnEnable ()
	{
		Setup ();
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	private void Setup ()
	{
		reward = Singleton<StatsManager>.Instance.CostToUpgardePlayerDamage * Random.Range (1, 4);
		rewardLabel.text = Singleton<NumberValueConverter>.Instance.Convert (reward);
		watchButton.gameObject.SetActive (true);
		collectButton.gameObject.SetActive (false);
		cancelButton.gameObject.SetActive (true);
	}

	public void OnClickWatchButton ()
	{
		Singleton<AdManager>.Instance.ShowAd (Constants.UNITY_ADS_REWARDED_AD_ZONE, true);
	}

	public void OnClickCancelButton ()
	{
		Singleton<MenuManager>.Instance.ShowPanel (gameObject, false);
	}

	public void EnableCollectButton ()
	{
		watchButton.gameObject.SetActive (false);
		collectButton.gameObject.SetActive (true);
		cancelButton.gameObject.SetActive (false);
	}

	public void OnClickCollectButton ()
	{
		Singleton<GoldDropManager>.Instance.DropGold (reward);
		OnClickCancelButton ();
	}
}
