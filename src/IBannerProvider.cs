/// <summary>
/// Ad network that shows banners; AdsMediator tries the lowest priority first.
/// </summary>
public interface IBannerProvider : IAdProvider
{
    int GetBannerPriority();

    bool IsBannerShown();

    void ShowBanner();

    void HideBanner();
}
