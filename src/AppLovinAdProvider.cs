using System;

using UnityEngine;

/// <summary>
/// The game's ad provider over the AppLovin SDK: rewarded videos, interstitials and banners. It
/// creates the AppLovinEventListener that the SDK reports to, and hears its events.
/// </summary>
public class AppLovinAdProvider : IVideoProvider, IInterstitialProvider, IBannerProvider
{
	private AppLovinEventListener mListener;

	private bool mRewardApproved;
	private bool mBannerShown;
	private Action<bool> mInterstitialResult;

	public event EventHandler<EventArgs> VideoStarted;

	public event EventHandler<EventArgs> VideoFinished;

	public event EventHandler<EventArgs> VideoResult;

	public AppLovinAdProvider()
	{
		mListener = new GameObject(typeof(AppLovinEventListener).Name).AddComponent<AppLovinEventListener>();
		mListener.VideoBegan += HandleVideoBegan;
		mListener.RewardApproved += HandleRewardApproved;
		mListener.VideoStopped += HandleVideoStopped;
		mListener.InterstitialHidden += HandleInterstitialHidden;
		mListener.BannerDisplayed += HandleBannerDisplayed;

		AppLovin.SetUnityAdListener(mListener.name);
		AppLovin.InitializeSdk();
	}

	public bool IsVideoCached()
	{
		return AppLovin.IsIncentInterstitialReady();
	}

	public void CacheVideo()
	{
		AppLovin.LoadRewardedInterstitial();
	}

	public void ShowVideo()
	{
		mRewardApproved = false;
		AppLovin.ShowRewardedInterstitial();
	}

	public bool IsInterstitialCached()
	{
		return AppLovin.HasPreloadedInterstitial();
	}

	public void CacheInterstitial()
	{
		AppLovin.PreloadInterstitial();
	}

	public void ShowInterstitial(Action<bool> onResult)
	{
		// The result is given when the interstitial is hidden again.
		mInterstitialResult = onResult;
		AppLovin.ShowInterstitial();
	}

	public int GetBannerPriority()
	{
		return 0;
	}

	public bool IsBannerShown()
	{
		return mBannerShown;
	}

	public void ShowBanner()
	{
		AppLovin.ShowAd();
	}

	public void HideBanner()
	{
		AppLovin.HideAd();
		mBannerShown = false;
	}

	void HandleVideoBegan(object sender, EventArgs e)
	{
		if (VideoStarted != null)
			VideoStarted(this, EventArgs.Empty);
	}

	void HandleRewardApproved(object sender, EventArgs e)
	{
		mRewardApproved = true;
	}

	/// <summary>
	/// The video ends with its result: rewarded only if the SDK approved the reward while it played.
	/// </summary>
	void HandleVideoStopped(object sender, EventArgs e)
	{
		if (VideoFinished != null)
			VideoFinished(this, EventArgs.Empty);
		if (VideoResult != null)
			VideoResult(this, new AdsMediator.VideoResultEventArgs(mRewardApproved));
	}

	void HandleInterstitialHidden(object sender, EventArgs e)
	{
		Action<bool> onResult = mInterstitialResult;
		mInterstitialResult = null;
		if (onResult != null)
			onResult(true);
	}

	void HandleBannerDisplayed(object sender, EventArgs e)
	{
		mBannerShown = true;
	}
}
