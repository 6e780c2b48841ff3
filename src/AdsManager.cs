/*
 * Defines enums that name ad networks, ad types and game states, plus static helpers that turn
 * their values into names with ToString and write messages to the Unity console through Debug.Log.
 * No helper keeps any state.
 */
using UnityEngine;

public enum eAdsNetwork
{
    NONE,
    UNITYADS
}

public enum eAdsNetworkType
{
    CROSSPROMO
}

public enum eAdsType
{
    BANNER,
    INTERSTITIAL,
    VIDEO
}

public enum eGameStates
{
    GAMEPLAY
}

/// <summary>
/// Logging and naming helpers that the ad networks report through.
/// </summary>
public static class AdsManager
{
    public static void LogDebug(string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Records nothing about readiness. It only writes a line such as "Ad ready at GAMEPLAY from
    /// UNITYADS".
    /// </summary>
    public static void SetInterstitialAdReady(eGameStates state, eAdsNetwork network)
    {
        LogDebug(string.Format("Ad ready at {0} from {1}", GetGameStateName(state), GetAdNetworkName(network)));
    }

    public static string GetGameStateName(eGameStates state)
    {
        return state.ToString();
    }

    public static string GetAdNetworkName(eAdsNetwork network)
    {
        return network.ToString();
    }

    public static string GetAdTypeName(eAdsType type)
    {
        return type.ToString();
    }
}
