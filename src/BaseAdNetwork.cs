/*
 * Holds each ad's serializable settings (the game state to show it in, network, ad type, priority)
 * plus runtime load flags, and a base component whose virtual init, show and hide do nothing until
 * a subclass overrides them.
 */
using UnityEngine;

[System.Serializable]
public class AdNetworkInfo
{
    public eGameStates showThisAdAt;
    public eAdsNetworkType adNetworkType;
    public eAdsType adType;
    public int adPriority = 0;
    /// <summary>
    /// Being private without SerializeField, these flags are not saved by Unity's serializer, so
    /// they start false on every load.
    /// </summary>
    private bool adReady = false;
    private bool adFailedToLoad = false;
    public bool AdReady
    {
        get { return adReady; }
        set { adReady = value; }
    }
    public bool AdFailedToLoad
    {
        get { return adFailedToLoad; }
        set { adFailedToLoad = value; }
    }
}


public class BaseAdNetwork : MonoBehaviour
{
    public AdNetworkInfo configuration;
    // Use this for initialization
    public virtual void InitNetwork()
    {

    }
    public virtual void ShowAd()
    {

    }
    public virtual void HideAd()
    {

    }
    public virtual eAdsNetwork GetAdNetworkInfo()
    {
        return eAdsNetwork.NONE;
    }
}
