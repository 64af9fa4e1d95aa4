/*
 * Coordinates interstitial, rewarded-video and banner ad providers behind one Unity component,
 * created by the static constructor and exposed through Instance. Init splits a mixed provider
 * list by interface, orders each list, subscribes to video events, and restores a video allowance
 * from PlayerPrefs. Update then drives every timer: the interstitial cooldown, periodic caching at
 * the head of each list, periodic banner attempts, and recharging the allowance. After a
 * successful show, the used provider moves to the end of its list so the others get a turn. The
 * show, cache and query methods check a flag that Init sets as its last step.
 */
using System;
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

public class AdsMediator : MonoBehaviour
{

    const float DEFAULT_INTERSTITIAL_SHOW_COOLDOWN = 30f;
    const float SECONDS_PER_MINUTE = 60f;
    const float CACHE_INTERSTITIAL_INTERVAL = 25f;
    const float CACHE_VIDEO_INTERVAL = 17f;
    const float BANNER_CHECK_INTERVAL = 30f;
    const float JUST_INTERACTED_TIMEOUT = 2f;
    const float PROVIDER_RETURN_TIMEOUT = 3f;
    /// <summary>
    /// Upper limit on the stored video allowance; Inc and Dec clamp the count to the range 0 to
    /// this value.
    /// </summary>
    public const int VIDEO_LIMIT_QTT = 5;
    public const int VIDEO_RECHARGING_TIME_MINUTES = 300;
    /// <summary>
    /// 300 minutes times 60 gives 18000 seconds, the full countdown for one recharge.
    /// </summary>
    public const int VIDEO_RECHARGING_TIME_SECONDS = VIDEO_RECHARGING_TIME_MINUTES * 60;

    /// <summary>
    /// Holds a whole-minute stamp written as a string and read back with long.Parse; it is the
    /// start of the current recharge period.
    /// </summary>
    readonly string PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES = "MinuteStampVideoWatched";
    readonly string PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS = "NumberOfAvailableVideos";

    public delegate void NumberOfAvailableVideosChangedDelegate(int newNumber);

    float mInterstitialShowCooldown;
    List<IInterstitialProvider> mInterstitialProviderArray;
    List<IVideoProvider> mVideoProvidersArray;
    List<IBannerProvider> mBannerProvidersArray;

    float mShowInterstitialElapsed;
    float mCacheInterstitialElapsed;
    /// <summary>
    /// Starting 3 seconds short of the interval puts the first video cache attempt about 3 seconds
    /// after updates begin. Update resets the timer even when CacheVideo does nothing because Init
    /// has not run.
    /// </summary>
    float mCacheVideoElapsed = CACHE_VIDEO_INTERVAL - 3f;
    /// <summary>
    /// Starting 1 second short of the interval brings the first banner attempt about 1 second after
    /// updates begin.
    /// </summary>
    float mBannerCheckElapsed = BANNER_CHECK_INTERVAL - 1f;
    float mResortElapsed;

    bool mInitialized = false;
    /// <summary>
    /// Cleared while an interstitial is on screen; Update only caches while this is true.
    /// </summary>
    bool mCaching = true;

    Coroutine mProviderReturnTimeOutRoutine;
    /// <summary>
    /// Only one return is honoured per interstitial attempt. Either the provider callback or the
    /// timeout can deliver it, and the first to arrive clears this flag.
    /// </summary>
    bool mWaitingProviderReturn = false;

    System.Action mVideoStartedAction;
    System.Action mVideoFinishedAction;
    System.Action<bool> mVideoResultAction;

    bool mBannerEnabled;

    /// <summary>
    /// Cache counters are zero only on the first call, which tells CacheInterstitial and CacheVideo
    /// not to rotate the list on their first attempt.
    /// </summary>
    int mCacheVideoCount;
    int mCacheInterstitialCount;

    /// <summary>
    /// Runs once, on the first use of the type, so Instance always holds a component on its own
    /// GameObject.
    /// </summary>
    static AdsMediator()
    {
        Instance = new GameObject("AdsMediator").AddComponent<AdsMediator>();
    }

    public static AdsMediator Instance { get; private set; }

    public event NumberOfAvailableVideosChangedDelegate NumberOfAvailableVideosChanged;

    public class VideoResultEventArgs : EventArgs
    {
        public VideoResultEventArgs(bool success)
        {
            Success = success;
        }
        public bool Success { get; private set; }
    }

    public event EventHandler<VideoResultEventArgs> VideoResult;
    public event EventHandler<EventArgs> VideoStarted;
    public event EventHandler<EventArgs> VideoFinished;

    private int _bufferedNumberOfAvailableVideos = 0;
    public int BufferedNumberOfAvailableVideos
    {
        get { return _bufferedNumberOfAvailableVideos; }
        // The change event fires on every assignment, even when the value stays the same, so both
        // reads in Init raise it.
        private set
        {
            _bufferedNumberOfAvailableVideos = value;
            if (NumberOfAvailableVideosChanged != null) NumberOfAvailableVideosChanged(value);
        }
    }
    /// <summary>
    /// Counts down in Update while the allowance is below the cap.
    /// </summary>
    public float VideoRechargeRemainingTimeInSeconds { get; private set; }

    public bool IsShowingVideo { get; private set; }
    public bool IsShowingInterstitial { get; private set; }

    public bool ReadyToShowInterstitial { get { return mShowInterstitialElapsed >= mInterstitialShowCooldown; } }
    /// <summary>
    /// True for 2 seconds after a successful show, because a success resets the elapsed time to 0.
    /// </summary>
    public bool JustInteractedWithInterstitial { get { return mShowInterstitialElapsed <= JUST_INTERACTED_TIMEOUT; } }

    void Awake ()
    {
        // Keeps the mediator and its timers alive across scene loads.
        DontDestroyOnLoad (this);

        IsShowingInterstitial = false;
        IsShowingVideo = false;
    }


    private void SortProviderArrays()
    {
        mInterstitialProviderArray.Shuffle();
        mVideoProvidersArray.Shuffle();
        // The subtraction comparer sorts ascending, so the lowest priority value comes first and
        // TryShowBanner uses it first.
        mBannerProvidersArray.Sort((a, b) => a.GetBannerPriority() - b.GetBannerPriority());
    }

    /// <summary>
    /// A provider that implements several interfaces goes into several lists. The cooldown clock
    /// starts at half the cooldown: with the default of 30, the first interstitial becomes ready
    /// after 15 seconds.
    /// </summary>
    public void Init(List<IAdProvider> adsProviderArray, bool bannerEnabled, float interstitialShowCooldown = DEFAULT_INTERSTITIAL_SHOW_COOLDOWN)
    {
        mInterstitialProviderArray = new List<IInterstitialProvider>(adsProviderArray.Where(adProvider => adProvider is IInterstitialProvider).Select(interstitialProvider => interstitialProvider as IInterstitialProvider));
        mVideoProvidersArray = new List<IVideoProvider>(adsProviderArray.Where(adProvider => adProvider is IVideoProvider).Select(videoProvider => videoProvider as IVideoProvider));
        mBannerProvidersArray = new List<IBannerProvider>(adsProviderArray.Where(adProvider => adProvider is IBannerProvider).Select(bannerProvider => bannerProvider as IBannerProvider));

        SortProviderArrays();

        mVideoProvidersArray.ForEach(videoProvider =>
        {
            videoProvider.VideoStarted += HandleVideoStarted;
            videoProvider.VideoFinished += HandleVideoFinished;
            videoProvider.VideoResult += HandleVideoResult;
        });

        mInterstitialShowCooldown = interstitialShowCooldown;
        mShowInterstitialElapsed = mInterstitialShowCooldown / 2f;
        mBannerEnabled = bannerEnabled;

        // This read happens before the HasKey test, so on a first run it yields the default of 0
        // until the reread below.
        BufferedNumberOfAvailableVideos = PlayerPrefs.GetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, 0);

        // On the very first run no count is stored, so the player starts with the full cap and a
        // stamp of "0". The buffer read above was 0, and the reread after this block reloads it.
        if (!PlayerPrefs.HasKey(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS))
        {
            PlayerPrefs.SetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, VIDEO_LIMIT_QTT);
            PlayerPrefs.SetString(PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES, "0");
        }
        else
        {
            // Recharge is only worked out when the stored count is below the cap.
            if (BufferedNumberOfAvailableVideos < VIDEO_LIMIT_QTT)
                RefreshVideoBuffersAndTimers();
        }

        // Reread so the buffer picks up whatever either branch wrote.
        BufferedNumberOfAvailableVideos = PlayerPrefs.GetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, 0);

        mInitialized = true;
    }

    /// <summary>
    /// Credits one video for each full 300 minutes since the stamp, up to the cap. For example,
    /// with a stamp of 1000, now at 1700 and 2 videos: 700 becomes 400 (3 videos), then 100 (4
    /// videos). The loop stops because 100 is less than 300. The stamp becomes 1600 and the
    /// countdown becomes (300-100)*60 = 12000 seconds.
    /// </summary>
    public void RefreshVideoBuffersAndTimers()
    {
        var timestampInMinutesNow = TicksToMinutes(DateTime.Now.Ticks);
        var timestampLastVideo = long.Parse(PlayerPrefs.GetString(PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES));
        var minutesElapsed = timestampInMinutesNow - timestampLastVideo;

        Debug.Log("timestampInMinutesNow: " + timestampInMinutesNow);
        Debug.Log("timestampLastVideo: " + timestampLastVideo);
        Debug.Log("minutesElapsed: " + minutesElapsed);

        while (BufferedNumberOfAvailableVideos < VIDEO_LIMIT_QTT && minutesElapsed >= VIDEO_RECHARGING_TIME_MINUTES)
        {
            minutesElapsed -= VIDEO_RECHARGING_TIME_MINUTES;
            IncNumberOfAvailableVideos();
        }

        if (BufferedNumberOfAvailableVideos < VIDEO_LIMIT_QTT)
        {
            // Moving the stamp forward by whole periods only, instead of to now, keeps the partial
            // progress toward the next video.
            PlayerPrefs.SetString(PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES, (timestampInMinutesNow - minutesElapsed).ToString());
            VideoRechargeRemainingTimeInSeconds = (VIDEO_RECHARGING_TIME_MINUTES - minutesElapsed) * SECONDS_PER_MINUTE;
        }
    }

    /// <summary>
    /// The video handlers call these three actions without a null check, so this must be called
    /// before any provider raises a video event.
    /// </summary>
    public void SetVideoActions(System.Action videoStartedAction, System.Action videoFinishedAction, System.Action<bool> videoResultAction)
    {
        mVideoStartedAction = videoStartedAction;
        mVideoFinishedAction = videoFinishedAction;
        mVideoResultAction = videoResultAction;
    }

    public bool IsBannerShown()
    {
        if (mInitialized)
        {
            for (int i = 0; i < mBannerProvidersArray.Count; i++)
            {
                if (mBannerProvidersArray[i].IsBannerShown())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows through the head of the list and moves that provider to the end, so successive checks
    /// cycle through providers in priority order.
    /// </summary>
    void TryShowBanner()
    {
        if (mInitialized && mBannerEnabled && !IsBannerShown())
        {
            mBannerProvidersArray[0].ShowBanner();
            var shownProvider = mBannerProvidersArray[0];
            mBannerProvidersArray.RemoveAt(0);
            mBannerProvidersArray.Add(shownProvider);
        }
    }

    public void HideBanner()
    {
        if (mInitialized)
        {
            // Clearing the flag stops Update's periodic check from showing a banner again. Nothing
            // in this class sets it back to true.
            mBannerEnabled = false;
            for (int i = 0; i < mBannerProvidersArray.Count; i++)
                mBannerProvidersArray[i].HideBanner();
        }
    }

    /// <summary>
    /// The callback gets success and the Type of the provider that showed the ad; on failure the
    /// Type is null.
    /// </summary>
    public void ShowInterstitial(Action<bool, Type> callback)
    {
        if (ReadyToShowInterstitial && mInitialized)
        {
            // Background caching pauses while an interstitial is being shown. Every path that ends
            // the attempt turns it back on.
            mCaching = false;
            IsShowingInterstitial = true;
            InternalShowInterstitial(0, callback);
        }
        else
            callback(false, null);
    }

    /// <summary>
    /// Walks the list recursively by index and skips providers with nothing cached. When the index
    /// passes the end, no ad was shown, so caching resumes and failure is reported.
    /// </summary>
    void InternalShowInterstitial(int index, Action<bool, Type> callback)
    {
        if (index < mInterstitialProviderArray.Count)
        {
            if (mInterstitialProviderArray[index].IsInterstitialCached())
            {
                mWaitingProviderReturn = true;
                // The timeout is armed before the show call. A provider that never calls back
                // still ends the attempt, with failure, after 3 seconds.
                mProviderReturnTimeOutRoutine = AsyncManager.ExecuteAction(null, PROVIDER_RETURN_TIMEOUT, () => InterstitialProviderReturn(index, callback, false));

                mInterstitialProviderArray[index].ShowInterstitial(result => InterstitialProviderReturn(index, callback, result));
            }
            else
                InternalShowInterstitial(index + 1, callback);
        }
        else
        {
            mCaching = true;
            IsShowingInterstitial = false;
            callback(false, null);
        }
    }

    /// <summary>
    /// Ends an interstitial attempt once, whether the provider or the timeout called it. On success
    /// the used provider moves to the end; for example, showing B from [A,B,C] leaves [A,C,B]. The
    /// new head is then pre-cached, and the cooldown and cache timers restart.
    /// </summary>
    void InterstitialProviderReturn(int index, Action<bool, Type> callback, bool result)
    {
        if (mWaitingProviderReturn)
        {
            mWaitingProviderReturn = false;

            // Stopping the pending timeout keeps it from reporting a failure after the provider
            // already answered.
            if (mProviderReturnTimeOutRoutine != null)
            {
                AsyncManager.Stop(mProviderReturnTimeOutRoutine);
                mProviderReturnTimeOutRoutine = null;
            }

            mCaching = true;
            IsShowingInterstitial = false;

            if (result)
            {
                IInterstitialProvider interstitialProvider = mInterstitialProviderArray[index];

                mInterstitialProviderArray.RemoveAt(index);
                mInterstitialProviderArray.Add(interstitialProvider);

                if (!mInterstitialProviderArray[0].IsInterstitialCached())
                    mInterstitialProviderArray[0].CacheInterstitial();

                mShowInterstitialElapsed = 0f;
                mCacheInterstitialElapsed = 0f;
                callback(true, interstitialProvider.GetType());
            }
            else
                callback(false, null);
        }
    }

    /// <summary>
    /// If the head has nothing cached, every call after the first moves that head to the end before
    /// caching. A provider that failed to fill is then replaced by the next one. With [A,B], the
    /// first call caches A; if A still has nothing cached on the next call, the list becomes [B,A]
    /// and B is cached.
    /// </summary>
    void CacheInterstitial()
    {
        if (mInitialized)
        {
            if (mInterstitialProviderArray.Count > 0 && !mInterstitialProviderArray[0].IsInterstitialCached())
            {
                if (mCacheInterstitialCount != 0)
                {
                    IInterstitialProvider previousHead = mInterstitialProviderArray[0];
                    mInterstitialProviderArray.RemoveAt(0);
                    mInterstitialProviderArray.Add(previousHead);
                }

                mInterstitialProviderArray[0].CacheInterstitial();
            }
            // Counts every initialized call, including calls where the head already had an ad
            // cached.
            mCacheInterstitialCount = mCacheInterstitialCount + 1;
        }
    }

    /// <summary>
    /// Same rotate-then-cache rule as CacheInterstitial, applied to the video list.
    /// </summary>
    void CacheVideo()
    {
        if (mInitialized)
        {
            if (mVideoProvidersArray.Count > 0 && !mVideoProvidersArray[0].IsVideoCached())
            {
                if (mCacheVideoCount != 0)
                {
                    IVideoProvider previousHead = mVideoProvidersArray[0];
                    mVideoProvidersArray.RemoveAt(0);
                    mVideoProvidersArray.Add(previousHead);
                }

                mVideoProvidersArray[0].CacheVideo();
            }
            mCacheVideoCount = mCacheVideoCount + 1;
        }
    }

    public bool IsInterstitialAvailable()
    {
        if (mInitialized)
        {
            for (int i = 0; i < mInterstitialProviderArray.Count; i++)
            {
                if (mInterstitialProviderArray[i].IsInterstitialCached())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires both a remaining allowance and at least one provider with a cached video.
    /// </summary>
    public bool IsVideoAvailable()
    {
        if (mInitialized && IsVideoAvailableBecauseOfLimit())
        {
            for (int i = 0; i < mVideoProvidersArray.Count; i++)
            {
                if (mVideoProvidersArray[i].IsVideoCached())
                    return true;
            }
        }
        return false;
    }

    private bool IsVideoAvailableBecauseOfLimit()
    {
        return BufferedNumberOfAvailableVideos > 0;
    }

    void DecNumberOfAvailableVideos()
    {
        // Leaving the full cap starts a fresh full 18000-second recharge countdown.
        if (BufferedNumberOfAvailableVideos == VIDEO_LIMIT_QTT)
        {
            VideoRechargeRemainingTimeInSeconds = VIDEO_RECHARGING_TIME_SECONDS;
        }

        // The new count is written to PlayerPrefs and read back, so the buffer and the stored
        // value agree and the change event fires. The count never goes below 0.
        PlayerPrefs.SetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, Mathf.Max(0, BufferedNumberOfAvailableVideos - 1));
        BufferedNumberOfAvailableVideos = PlayerPrefs.GetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, 0);

        Debug.Log("Video Dec. Available Videos: " + BufferedNumberOfAvailableVideos);
    }

    void IncNumberOfAvailableVideos()
    {
        // Clamped at the cap, so extra recharges are not banked.
        PlayerPrefs.SetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, Mathf.Min(VIDEO_LIMIT_QTT, BufferedNumberOfAvailableVideos + 1));
        BufferedNumberOfAvailableVideos = PlayerPrefs.GetInt(PREFS_KEY_INT_NUMBER_OF_AVAILABLE_VIDEOS, 0);

        Debug.Log("Video Inc. Available Videos: " + BufferedNumberOfAvailableVideos);
    }

    public static long TicksToHours(long ticks)
    {
        // A tick is 100 nanoseconds (TimeSpan.TicksPerSecond is 10,000,000); integer division
        // truncates to whole hours.
        return ticks / TimeSpan.TicksPerSecond / 60 / 60;
    }

    public static long TicksToMinutes(long ticks)
    {
        // Whole minutes since DateTime's tick zero; the stored stamps and the recharge arithmetic
        // use this scale.
        return ticks / TimeSpan.TicksPerSecond / 60;
    }

    /// <summary>
    /// The allowance is not checked here; it is spent only when HandleVideoResult reports success.
    /// The first provider with a cached video is shown and moved to the end. The new head is
    /// pre-cached, and the periodic video cache timer restarts.
    /// </summary>
    public void ShowVideo()
    {
        if (mInitialized)
        {
            for (int i = 0; i < mVideoProvidersArray.Count; i++)
            {
                if (mVideoProvidersArray[i].IsVideoCached())
                {
                    _LogList("BEFORE SHOW VIDEO:");
                    mVideoProvidersArray[i].ShowVideo();

                    IVideoProvider videoProvider = mVideoProvidersArray[i];
                    mVideoProvidersArray.RemoveAt(i);
                    mVideoProvidersArray.Add(videoProvider);
                    
                    if (!mVideoProvidersArray[0].IsVideoCached())
                        mVideoProvidersArray[0].CacheVideo();
                    
                    mCacheVideoElapsed = 0f;

                    _LogList("AFTER SHOW VIDEO:");
                    break;
                }
            }
        }
    }

    void _LogList(string preText)
    {
        Debug.Log(preText);
        mVideoProvidersArray.ForEach(element => Debug.Log(element.GetType()));
    }

    #region Video Callbacks

    void HandleVideoStarted(object sender, EventArgs e)
    {
        IsShowingVideo = true;

        // The action runs before the public event, and both receive the provider's sender.
        mVideoStartedAction();

        if (VideoStarted != null)
            VideoStarted(sender, e);
    }

    void HandleVideoFinished(object sender, EventArgs e)
    {
        IsShowingVideo = false;

        mVideoFinishedAction();

        if (VideoFinished != null)
            VideoFinished(sender, e);
    }

    /// <summary>
    /// Providers must pass a VideoResultEventArgs here, since the argument is cast to that type. On
    /// success at full cap, the current minute is stamped as the start of the recharge, and then
    /// the allowance is decremented. The action and event run whether or not the video succeeded.
    /// </summary>
    void HandleVideoResult(object sender, EventArgs e)
    {
        if ((e as VideoResultEventArgs).Success)
        {
            if (BufferedNumberOfAvailableVideos == VIDEO_LIMIT_QTT)
            {
                PlayerPrefs.SetString(PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES, TicksToMinutes(DateTime.Now.Ticks).ToString());
            }

            DecNumberOfAvailableVideos();
        }

        mVideoResultAction((e as VideoResultEventArgs).Success);

        if (VideoResult != null)
            VideoResult(sender, e as VideoResultEventArgs);
    }

    #endregion

    void Update()
    {
        // The clock is clamped at the larger of the cooldown and 2 seconds, plus 1; for a cooldown
        // of 30 that is 31. The value then stays past both thresholds without growing without
        // bound.
        mShowInterstitialElapsed = Mathf.Min(mShowInterstitialElapsed + Time.deltaTime, Mathf.Max(mInterstitialShowCooldown, JUST_INTERACTED_TIMEOUT) + 1f);

        mResortElapsed += Time.deltaTime;
        mCacheInterstitialElapsed += Time.deltaTime;
        // While caching is paused the timer keeps running, so a cache attempt follows on the first
        // frame after caching resumes.
        if (mCacheInterstitialElapsed >= CACHE_INTERSTITIAL_INTERVAL && mCaching)
        {
            CacheInterstitial();
            mCacheInterstitialElapsed = 0f;
        }

        mCacheVideoElapsed += Time.deltaTime;
        if (mCacheVideoElapsed >= CACHE_VIDEO_INTERVAL && mCaching)
        {
            CacheVideo();
            mCacheVideoElapsed = 0f;
        }

        mBannerCheckElapsed += Time.deltaTime;
        // Banner attempts do not depend on the caching flag.
        if (mBannerCheckElapsed >= BANNER_CHECK_INTERVAL)
        {
            mBannerCheckElapsed = 0f;
            TryShowBanner();
        }

        if (BufferedNumberOfAvailableVideos < VIDEO_LIMIT_QTT)
        {
            VideoRechargeRemainingTimeInSeconds -= Time.deltaTime;

            // When the countdown reaches zero (checked with the Compare helper and a 0.001
            // tolerance), one video is added. If the count is still below the cap, the stamp
            // becomes now and a new 18000-second countdown starts. At the cap, this branch stops
            // running until the next decrement.
            if (VideoRechargeRemainingTimeInSeconds.Compare(0f, 0.001f) <= 0)
            {
                IncNumberOfAvailableVideos();
                if (BufferedNumberOfAvailableVideos < VIDEO_LIMIT_QTT)
                {
                    PlayerPrefs.SetString(PREFS_KEY_STRING_LAST_VIDEO_WATCHED_TIMESTAMP_IN_MINUTES, TicksToMinutes(DateTime.Now.Ticks).ToString());
                    VideoRechargeRemainingTimeInSeconds = VIDEO_RECHARGING_TIME_SECONDS;
                }
            }
        }
    }
}
