/// <summary>
/// An ad network adapter handed to AdsMediator.Init; it is also one or more of IBannerProvider,
/// IInterstitialProvider and IVideoProvider.
/// </summary>
public interface IAdProvider
{
}
