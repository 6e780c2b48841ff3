using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the ad networks placed under it and shows rewarded videos; a finished video unlocks the
/// Collect button of the panel that asked for it.
/// </summary>
public class AdManager : Singleton<AdManager>
{
    public RewardedVideoPanel rewardedVideoPanel;
    public FairyRewardPanel fairyRewardPanel;

    void Start()
    {
        foreach (BaseAdNetwork network in GetComponentsInChildren<BaseAdNetwork>())
        {
            network.InitNetwork();
        }
    }

    public void ShowAd(string zone, bool isRewardedVideoPanel)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (result != ShowResult.Finished)
            {
                return;
            }

            if (isRewardedVideoPanel)
            {
                rewardedVideoPanel.EnableCollectButton();
            }
            else
            {
                fairyRewardPanel.EnableCollectButton();
            }
        };
        Advertisement.Show(zone, options);
    }
}
