using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityVideoAds : BaseAdNetwork
{
    private const string AD_TAG = "UnityVideoAds >> ";

    [System.Serializable]
    public class UnityVideoAdsKeys
    {
        public string interstiaialID;
    }

    public const eAdsNetwork adNetwork = eAdsNetwork.UNITYADS;
    public string androidID, iOSID;
    private ShowOptions options;

    void Start()
	{
    }

    void Update()
    {
    }

    override public void InitNetwork()
    {
#if UNITY_ANDROID
            string appKey = androidID;
#elif UNITY_IOS
            string appKey = iOSID;
#else
            string appKey = "unexpected_platform";
#endif
        Advertisement.Initialize(appKey, false);
        StartCoroutine(ShowAdWhenReady());
        options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        switch (configuration.adType)
        {
            case eAdsType.BANNER:
                {
                    AdsManager.LogDebug(AD_TAG + "InitNetwork Banner");
                    break;
                }
                
            case eAdsType.INTERSTITIAL:
                {
                    AdsManager.LogDebug(AD_TAG + "InitNetwork Interstitial");
                    break;
                }

            case eAdsType.VIDEO:
                {
                    AdsManager.LogDebug(AD_TAG + "InitNetwork Video");
                    break;
                }
        }
    }

    override public void ShowAd()
    {
        print("UnityAds Showed");
        switch (configuration.adType)
        {
            case eAdsType.BANNER:
                {
                    AdsManager.LogDebug(AD_TAG + "ShowAd Banner");
                    break;
                }
            case eAdsType.INTERSTITIAL:
                {
                    AdsManager.LogDebug(AD_TAG + "ShowAd Interstitial");
                    Advertisement.Show(null, options);
                    StartCoroutine(ShowAdWhenReady());
                    break;
                }
            case eAdsType.VIDEO:
                {
                    AdsManager.LogDebug(AD_TAG + "ShowAd Video");
                    Advertisement.Show(null, options);
                    StartCoroutine(ShowAdWhenReady());
                    break;
                }
        }
    }

    IEnumerator ShowAdWhenReady()
    {
        while (!Advertisement.isReady())
        {
            yield return null;
        }

        AdsManager.SetInterstitialAdReady(configuration.showThisAdAt, GetAdNetworkInfo());
    }

    override public void HideAd()
    {
        switch (configuration.adType)
        {
            case eAdsType.BANNER:
                {
                    AdsManager.LogDebug(AD_TAG + "HideAd Banner");
                    break;
                }
            case eAdsType.INTERSTITIAL:
                {
                    AdsManager.LogDebug(AD_TAG + "HideAd Interstitial");
                    break;
                }
            case eAdsType.VIDEO:
                {
                    AdsManager.LogDebug(AD_TAG + "HideAd Video");
                    break;
                }
        }
    }

    override public eAdsNetwork GetAdNetworkInfo()
    {
        return adNetwork;
    }

    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AdsManager.LogDebug(AD_TAG + "InterstitialAdLoaded event received.");
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                AdsManager.LogDebug(AD_TAG + "Interstitial Failed to load: " + result + string.Empty);

                if (configuration.adNetworkType == eAdsNetworkType.CROSSPROMO)
                {
                    UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_CROSSPROMO, Constants.GA_ACTION_TYPE_AD_FAILED, AdsManager.GetGameStateName(configuration.showThisAdAt) + " " +
                                                AdsManager.GetAdNetworkName(GetAdNetworkInfo()) + " " + AdsManager.GetAdTypeName(configuration.adType), 0);
                }
                else
                {
                    UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_MONETIZATION, Constants.GA_ACTION_TYPE_AD_FAILED, AdsManager.GetGameStateName(configuration.showThisAdAt) + " " +
                                                AdsManager.GetAdNetworkName(GetAdNetworkInfo()) + " " + AdsManager.GetAdTypeName(configuration.adType), 0);
                }

                break;
        }
    }
}
