/*
 * Shows the fairy's current reward with watch and cancel buttons. Once EnableCollectButton swaps
 * those for the collect button, collecting hands the reward to FairyRewardsManager and closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FairyRewardPanel : MonoBehaviour
{
    public Text rewardLabel;
    public Image icon;
    public GameObject collectButton;
    public GameObject watchButton;
    public GameObject cancelButton;

    void OnEnable ()
    {
        FairyRewardsManager.Reward reward = Singleton<FairyRewardsManager>.Instance.CurrentReward;
        // Every opening starts in watch-video mode, hiding the collect button.
        SetupPanel(reward.GetTextToShow(), true, reward.icon2);
    }

    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClickCollectButton()
    {
        Singleton<FairyRewardsManager>.Instance.OnCollectFairyReward();
        OnClickCancelButton();
    }

    public void OnClickWatchVideoButton()
    {
        Singleton<FairyRewardsManager>.Instance.OnWatchVideo();
    }

    public void OnClickCancelButton()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

    public void EnableCollectButton()
    {
        collectButton.gameObject.SetActive(true);
        watchButton.gameObject.SetActive(false);
        cancelButton.SetActive(false);
    }

    public void SetupPanel(string reward, bool watchVideo, Sprite icon)
    {
        this.icon.sprite = icon;
        rewardLabel.text = reward;
        // watchVideo true shows watch and cancel; false shows only collect.
        collectButton.SetActive(!watchVideo);
        watchButton.SetActive(watchVideo);
        cancelButton.SetActive(watchVideo);
    }
}
