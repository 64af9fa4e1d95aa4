/*
 * Tests for the video ads, interstitials, banner, full-game purchase, restore and review, each run
 * on a booted world with frames advanced through Engine. The watch-video view is opened through
 * LayerManager as the game opens it, and buttons are tapped by child name. When the view closes,
 * its ClosedAnimationEnded event fills mClosed, which the tests then read. Video credit is set by
 * writing a minute stamp into PlayerPrefs and asking AdsMediator to refresh. Tests that leave the
 * full game owned call World.TakeBackFullGame so that later tests start without it.
 */
using System;
using System.Collections.Generic;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Review;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>Ads, the full-game purchase and its paywall, restore and review, as the boot joins them.</summary>
    public class AdsTests
    {
        /// <summary>
        /// Null until a view opened by Open closes, then the watched and purchased flags it closed
        /// with; a null after a tap means the view is still open.
        /// </summary>
        private (bool watched, bool purchased)? mClosed;

        /// <summary>Boots; a save folder another test put in place since holds no stamp yet, so one is set now.</summary>
        public AdsTests() { World.Boot(); Recharge(0); }

        /// <summary>Opens the watch-video view for a level as its opener does, and lets it start; the closed view is destroyed.</summary>
        private WatchVideoView Open(int level, int world)
        {
            var view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Views/WatchVideoView")).GetComponent<WatchVideoView>();
            // Records the close before destroying the view, so tests can read the flags after the
            // view has gone.
            view.ClosedAnimationEnded += (closed, watched, purchased) => { mClosed = (watched, purchased); UnityEngine.Object.Destroy(closed.gameObject); };
            LayerManager.Instance.AddLayerOnTop(view.gameObject, true, new WatchVideoViewDatapack(level, world));
            // Five frames let the view start and set which buttons are shown before the test looks
            // at them.
            Engine.Run(5);
            return view;
        }

        private static void Tap(WatchVideoView view, string button) => MenuTests.Tap(view.transform.FindChild(button, true).gameObject);

        /// <summary>
        /// activeSelf reads only the child's own flag, so a child left active under a hidden parent
        /// still counts as shown.
        /// </summary>
        private static bool Shown(WatchVideoView view, string child) => view.transform.FindChild(child, true).gameObject.activeSelf;

        /// <summary>Credits the videos earned since a stamp that many minutes ago.</summary>
        private static void Recharge(long minutesAgo)
        {
            // The game reads the clock again: kept clear of a minute's end, both readings fall in the same minute.
            while (DateTime.Now.Second == 59) System.Threading.Thread.Sleep(20);
            // The stamp is a minute count: the current minute minus minutesAgo, saved as a string;
            // the refresh then credits whole recharge periods since it.
            PlayerPrefs.SetString("MinuteStampVideoWatched", (AdsMediator.TicksToMinutes(DateTime.Now.Ticks) - minutesAgo).ToString());
            AdsMediator.Instance.RefreshVideoBuffersAndTimers();
        }

        [Fact]
        public void WatchingAVideoSpendsOneSavesTheStampAndClosesTheViewWatched()
        {
            // A stamp a full recharge period per video in the past fills the buffer to its limit.
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES * AdsMediator.VIDEO_LIMIT_QTT);
            WatchVideoView view = Open(3, 1);
            Assert.True(Shown(view, "BtnWatch1"));

            Tap(view, "BtnWatch1");
            // One video spent from a full buffer of five leaves four, both in memory and in
            // PlayerPrefs.
            Assert.Equal(4, AdsMediator.Instance.BufferedNumberOfAvailableVideos);
            Assert.Equal(4, PlayerPrefs.GetInt("NumberOfAvailableVideos"));
            // The range allows the clock to pass into the next minute between the watch and this
            // reading.
            Assert.InRange(long.Parse(PlayerPrefs.GetString("MinuteStampVideoWatched")), AdsMediator.TicksToMinutes(DateTime.Now.Ticks) - 1, AdsMediator.TicksToMinutes(DateTime.Now.Ticks));
            // Sixty frames let the closing animation finish and fire ClosedAnimationEnded.
            Engine.Run(60);
            Assert.Equal((true, false), mClosed);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PleaseWaitView>());
        }

        [Fact]
        public void WithNoVideosLeftTheViewSaysSoAndOneComesBackPer300MinutesUpToFive()
        {
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES * AdsMediator.VIDEO_LIMIT_QTT);
            // Each ShowVideo spends one, so calling it the limit's number of times empties the
            // buffer.
            for (int video = 0; video < AdsMediator.VIDEO_LIMIT_QTT; video++) AdsMediator.Instance.ShowVideo();
            Assert.Equal(0, AdsMediator.Instance.BufferedNumberOfAvailableVideos);

            WatchVideoView view = Open(3, 1);
            Assert.False(Shown(view, "BtnWatch1"));
            Assert.True(Shown(view, "NoVideosAvailable"));
            // Tapping the hidden watch button must not start a video, so no wait view appears.
            Tap(view, "BtnWatch1");
            Assert.Null(UnityEngine.Object.FindObjectOfType<PleaseWaitView>());

            // 650 minutes is two periods of 300 plus 50, so two videos come back and the stamp
            // moves on to leave those 50 minutes toward the next one.
            Recharge(650);
            Assert.Equal(2, AdsMediator.Instance.BufferedNumberOfAvailableVideos);
            Assert.InRange(AdsMediator.TicksToMinutes(DateTime.Now.Ticks) - long.Parse(PlayerPrefs.GetString("MinuteStampVideoWatched")), 50, 51);
            Assert.True(Shown(view, "BtnWatch1"));
            // 250 minutes to the next video, less a frame: the countdown truncates.
            Engine.Step();
            Assert.Equal("Next video in 4h09", view.transform.FindChild("AnotherVideoText", true).GetComponent<tk2dTextMesh>().text);
            // Nine periods are more than the limit allows, and the buffer stops at five.
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES * 9);
            Assert.Equal(AdsMediator.VIDEO_LIMIT_QTT, AdsMediator.Instance.BufferedNumberOfAvailableVideos);
            Tap(view, "CloseButton");
            Engine.Run(60);
            Assert.Equal((false, false), mClosed);
        }

        [Fact]
        public void TheRunningCountdownGivesOneVideoAndTheNextPeriodStartsThen()
        {
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES * AdsMediator.VIDEO_LIMIT_QTT);
            AdsMediator.Instance.ShowVideo();
            AdsMediator.Instance.ShowVideo();
            // After two videos three are left, and with a stamp 299 minutes old the countdown has
            // 60 seconds left.
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES - 1);
            Assert.Equal(60f, AdsMediator.Instance.VideoRechargeRemainingTimeInSeconds, 3);
            // The countdown runs out during these frames and credits one video, taking three to
            // four.
            Engine.Run(3050);
            Assert.Equal(4, AdsMediator.Instance.BufferedNumberOfAvailableVideos);
            AdsMediator.Instance.RefreshVideoBuffersAndTimers();
            // Because the new period started when the countdown ended, a refresh right after
            // credits nothing more.
            Assert.Equal(4, AdsMediator.Instance.BufferedNumberOfAvailableVideos);
        }

        [Fact]
        public void AnInterstitialShowsOnlyAfterItsCooldown()
        {
            var results = new List<(bool, Type)>();
            Engine.Run(1600);
            AdsMediator.Instance.ShowInterstitial((shown, provider) => results.Add((shown, provider)));
            // Asked again at once, the second request is refused.
            AdsMediator.Instance.ShowInterstitial((shown, provider) => results.Add((shown, provider)));
            Engine.Run(1400);
            AdsMediator.Instance.ShowInterstitial((shown, provider) => results.Add((shown, provider)));
            // After 1400 more frames the cooldown is still running, and 150 frames later it has
            // ended.
            Assert.Equal(new[] { (true, typeof(AppLovinAdProvider)), (false, (Type)null), (false, null) }, results);
            Engine.Run(150);
            AdsMediator.Instance.ShowInterstitial((shown, provider) => results.Add((shown, provider)));
            Assert.Equal((true, typeof(AppLovinAdProvider)), results[3]);

            // A provider that never answers: the timeout reports failure and background caching goes on.
            GameObject listener = UnityEngine.Object.FindObjectOfType<AppLovinEventListener>().gameObject;
            // With the listener inactive the provider's answer never arrives, so only the timeout
            // can end the request.
            listener.SetActive(false);
            try {
                Engine.Run(1600);
                AdsMediator.Instance.ShowInterstitial((shown, provider) => results.Add((shown, provider)));
                Engine.Run(160);
                Assert.Equal((false, (Type)null), results[4]);
                Assert.False(AdsMediator.Instance.IsShowingInterstitial);
            } finally {
                // Reactivated in finally so that a failed assertion does not leave later tests
                // without the listener.
                listener.SetActive(true);
            }
            Engine.Run(1300);
            // Background caching during these frames makes an interstitial available again.
            Assert.True(AdsMediator.Instance.IsInterstitialAvailable());
        }

        [Fact]
        public void TheBannerShowsAndHideBannerKeepsItHidden()
        {
            Engine.Run(60);
            Assert.True(AdsMediator.Instance.IsBannerShown());
            AdsMediator.Instance.HideBanner();
            Assert.False(AdsMediator.Instance.IsBannerShown());
            Engine.Run(1600);
            Assert.False(AdsMediator.Instance.IsBannerShown());
            World.TakeBackFullGame();
        }

        [Fact]
        public void TheUnpaidStoreRefusesThePurchaseAndAPaidOneClosesTheViewPurchased()
        {
            var finished = new List<(string, bool)>();
            PurchaseManager.ItemPurchasedDelegate record = (item, success) => finished.Add((item.definition.id, success));
            // The handler is removed in finally, because the PurchaseManager instance is shared
            // with later tests.
            PurchaseManager.Instance.ItemPurchaseFinished += record;
            try {
                WatchVideoView view = Open(3, 1);
                Tap(view, "BtnBuy1");
                Engine.Run(60);
                Assert.Equal(new[] { (PurchaseManager.FULL_GAME_PURCHASE_ID, false) }, finished);
                Assert.Null(UnityEngine.Object.FindObjectOfType<PleaseWaitView>());
                Assert.True(LayerManager.Instance.IsLayerAdded(view.gameObject));
                Assert.Null(mClosed);

                // Once the item is marked paid, the second tap succeeds and the view closes as
                // purchased.
                StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID);
                Tap(view, "BtnBuy1");
                Engine.Run(60);
                Assert.Equal((PurchaseManager.FULL_GAME_PURCHASE_ID, true), finished[1]);
                Assert.Equal((false, true), mClosed);
            } finally {
                PurchaseManager.Instance.ItemPurchaseFinished -= record;
                World.TakeBackFullGame();
            }
        }

        [Fact]
        public void AtThePaywallOnlyThePurchaseIsOffered()
        {
            Recharge(AdsMediator.VIDEO_RECHARGING_TIME_MINUTES * AdsMediator.VIDEO_LIMIT_QTT);
            WatchVideoView view = Open(4, 2);
            foreach (string hidden in new[] { "BtnWatch1", "BtnWatch2", "NoVideosAvailable", "Or", "BtnBuy2" })
                Assert.False(Shown(view, hidden), hidden);
            Assert.True(Shown(view, "PayWallBG"));
            // At the paywall the only buy button is moved to x = -5.
            Assert.Equal(-5f, view.transform.FindChild("BtnBuy1", true).localPosition.x);
            Tap(view, "CloseButton");
            Engine.Run(60);
            Assert.Equal((false, false), mClosed);
        }

        [Fact]
        public void RestoreReachesTheStoreAndEndsReadyForAPurchase()
        {
            var finished = new List<(string, bool)>();
            PurchaseManager.ItemPurchasedDelegate record = (item, success) => finished.Add((item.definition.id, success));
            PurchaseManager.Instance.ItemPurchaseFinished += record;
            try {
                PurchaseManager.Instance.RestorePurchases();
                // Restoring with nothing paid reports no item.
                Assert.Empty(finished);
                StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID);
                PurchaseManager.Instance.RestorePurchases();
                PurchaseManager.Instance.PurchaseProduct(PurchaseManager.FULL_GAME_PURCHASE_ID);
                // After the item is marked paid, both the restore and the purchase report success,
                // giving two entries.
                Assert.Equal(new[] { (PurchaseManager.FULL_GAME_PURCHASE_ID, true), (PurchaseManager.FULL_GAME_PURCHASE_ID, true) }, finished);
            } finally {
                PurchaseManager.Instance.ItemPurchaseFinished -= record;
                World.TakeBackFullGame();
            }
        }

        [Fact]
        public void TheReviewOpensTheGamesPageThroughTheWebsiteMethod()
        {
            // The {0} in the page pattern is filled with the second argument, which gives the URL
            // checked below.
            var method = new WebsiteReviewMethod("https://store.example/app?id={0}", "peldador");
            ReviewManager.SetReviewMethod(method);
            ReviewManager.OpenIntent();
            Assert.Equal("https://store.example/app?id=peldador", Application.lastOpenedURL);
            Assert.True(ReviewManager.IsMakingReview);
        }
    }
}
