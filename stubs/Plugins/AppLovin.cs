// Stands in for the AppLovin ads SDK's static AppLovin class. After InitializeSdk an ad is cached as soon
// as it is requested and "shown" at once (it plays and closes in the same call); the SDK's events go, as
// the native side's UnitySendMessage would, to "onAppLovinEventReceived" on the active GameObject named by
// SetUnityAdListener. Nothing is shown and no network is reached.
using UnityEngine;

public static class AppLovin
{
    static string sListener;
    static bool sInitialized, sInterstitialCached, sRewardedCached;

    public static void SetSdkKey(string sdkKey) { }
    public static void InitializeSdk() { sInitialized = true; }
    public static void SetUnityAdListener(string gameObjectName) { sListener = gameObjectName; }

    public static void PreloadInterstitial() { sInterstitialCached |= sInitialized; }
    public static bool HasPreloadedInterstitial() => sInterstitialCached;

    /// <summary>Shows the cached interstitial (DISPLAYEDINTER, HIDDENINTER); without one nothing happens.</summary>
    public static void ShowInterstitial()
    {
        if (!sInterstitialCached) return;
        sInterstitialCached = false;
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial() { sRewardedCached |= sInitialized; }
    public static bool IsIncentInterstitialReady() => sRewardedCached;

    /// <summary>Plays the cached rewarded video to its end, reward approved; without one nothing happens.</summary>
    public static void ShowRewardedInterstitial()
    {
        if (!sRewardedCached) return;
        sRewardedCached = false;
        foreach (var e in new[] { "DISPLAYEDREWARDED", "VIDEOBEGAN", "REWARDAPPROVED", "VIDEOSTOPPED", "HIDDENREWARDED" }) Send(e);
    }

    /// <summary>Shows the banner (DISPLAYEDBANNER).</summary>
    public static void ShowAd() { if (sInitialized) Send("DISPLAYEDBANNER"); }
    public static void HideAd() { }

    static void Send(string eventName)
    {
        if (sListener == null) return;
        foreach (var go in Object.FindObjectsOfType<GameObject>())
            if (go.name == sListener) { go.SendMessage("onAppLovinEventReceived", eventName); return; }
    }
}
