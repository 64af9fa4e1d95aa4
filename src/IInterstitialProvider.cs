using System;

/// <summary>
/// Ad network that shows interstitials; ShowInterstitial reports whether one was shown.
/// </summary>
public interface IInterstitialProvider : IAdProvider
{
    bool IsInterstitialCached();

    void CacheInterstitial();

    void ShowInterstitial(Action<bool> onResult);
}
