using System;

/// <summary>
/// Ad network that shows rewarded videos. VideoResult is raised with an
/// AdsMediator.VideoResultEventArgs saying whether the reward was earned.
/// </summary>
public interface IVideoProvider : IAdProvider
{
    event EventHandler<EventArgs> VideoStarted;

    event EventHandler<EventArgs> VideoFinished;

    event EventHandler<EventArgs> VideoResult;

    bool IsVideoCached();

    void CacheVideo();

    void ShowVideo();
}
