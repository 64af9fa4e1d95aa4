/*
 * Shows a dialog layer where the player can either watch a rewarded video or buy the full game,
 * and reports which one happened once the layer has closed. Awake sets up the text-formatting
 * templates, lays out one cooldown indicator per video slot and subscribes to ad and purchase
 * events. OnDataPackReceived then stores the level and world, and on the paywall level hides
 * everything except the buy option. Each action opens a please-wait layer that the matching result
 * handler closes; a success sets a flag and removes this layer. When the removal effect finishes,
 * ClosedAnimationEnded receives both flags, while Update keeps the recharging indicator and its
 * countdown text current every frame.
 */
using System;
using peldador.Skyfish.Controllers;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Rewired;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class WatchVideoView : SelectableItemContainerView
    {       
        /// <summary>
        /// Cloned once per video slot in CreateVideoIndicators and then destroyed; its parent is
        /// shifted so that the row of clones is centred.
        /// </summary>
        [SerializeField]
        private GameObject _videoIndicatorTemplate; 
        [SerializeField] 
        private GameObject _watchVideoBtn;     
        [SerializeField] 
        private GameObject _specialWatchVideoBtn;     
        [SerializeField]
        private GameObject _buyBtn;
        [SerializeField]
        private GameObject _specialBuyBtn;
        [SerializeField]
        private GameObject _noVideosAvailableObj;
        [SerializeField]
        private GameObject _closeButton;
        [SerializeField]
        private GameObject _payWallBG;
        [SerializeField]
        private GameObject orObj;
        [SerializeField]
        private tk2dTextMesh mAnotherVideoTextMesh;
        [SerializeField]
        private tk2dTextMesh mBuyAndPriceTextMesh;

        /// <summary>
        /// The containers and templates are built once in Awake, so every later text is formatted
        /// to the layout the meshes had at that point.
        /// </summary>
        private Tk2dTextMeshContainer mAnotherVideoContainer;
        private Tk2dTextMeshContainer mBuyAndPriceContainer;
        private TextMeshFormatTemplate mAnotherVideoTemplate;
        private TextMeshFormatTemplate mBuyAndPriceTemplate;

        /// <summary>
        /// Gap in world units that is added to each indicator's width when the clones are placed.
        /// </summary>
        private const float VIDEO_INDICATORS_SPACING = 1f;

        /// <summary>
        /// Holds one indicator per video slot, and index i is slot i;
        /// BufferedNumberOfAvailableVideos is used directly as an index into this list.
        /// </summary>
        private List<VideoCooldownSlicedIndicator> mVideoCooldownIndicators = new List<VideoCooldownSlicedIndicator>();

        /// <summary>
        /// Set just before Close by the video and purchase handlers, then passed to
        /// ClosedAnimationEnded listeners.
        /// </summary>
        private bool mWatchedVideo;
        private bool mPurchasedFullGame;

        /// <summary>
        /// Not null only while a please-wait layer opened by this view is showing.
        /// </summary>
        private PleaseWaitView mPleaseWaitView;

        public event WatchVideoViewHandler Closed;
        public event WatchVideoViewHandler ClosedAnimationEnded;
        private RewiredController mRewiredController;

        public delegate void WatchVideoViewHandler(WatchVideoView view, bool watchedVideo, bool purchasedFullGame);

        /// <summary>
        /// Both stay -1 until a datapack arrives, so IsPayWall is false before OnDataPackReceived.
        /// </summary>
        private int mLevelNumber = -1;
        private int mWorldNumber = -1;

        protected override void Awake()
        {
            base.Awake();

            mAnotherVideoContainer = new Tk2dTextMeshContainer(mAnotherVideoTextMesh);
            mAnotherVideoTemplate = TextMeshFormatter.GetTemplate(mAnotherVideoContainer);

            mBuyAndPriceContainer = new Tk2dTextMeshContainer(mBuyAndPriceTextMesh);
            mBuyAndPriceTemplate = TextMeshFormatter.GetTemplate(mBuyAndPriceContainer);

            // The indicators must exist before Update runs, because
            // UpdateCurrentRechargingIndicator indexes the list.
            CreateVideoIndicators();

            mRewiredController = ControllerManager.GetController<RewiredController>();

            AdsMediator.Instance.VideoStarted += HandleVideoStarted; 
            AdsMediator.Instance.VideoResult += HandleVideoResult;
            AdsMediator.Instance.NumberOfAvailableVideosChanged += HandleNumberOfAvailableVideosChanged;

            PurchaseManager.Instance.ItemPurchaseFinished += HandleInappPurchaseFinished;

            string buyText = LocalizationManager.GetText("UI", "BUY");
            string priceText = string.Empty;
            // The label is built once here as the localized buy text, a space and the price
            // string, and nothing in this class updates it later.
            PurchaseManager.Instance.TryGetProductPrice(PurchaseManager.FULL_GAME_PURCHASE_ID, out priceText);

            string formattedBuyAndPriceText = TextMeshFormatter.FormatTextMeshFollowingTemplate(mBuyAndPriceContainer, buyText + " " + priceText, mBuyAndPriceTemplate);
            mBuyAndPriceTextMesh.text = formattedBuyAndPriceText;
        }

        public override void OnStart()
        {
            // The two buy buttons share one handler, and so do the two watch buttons, so the
            // normal and special variants behave the same.
            RegisterButtonAction("CloseButton", (gameObj) => { }, (gameobject) => {
                Close();
            });

            RegisterButtonAction("BtnBuy1", (gameObj) => { }, (gameobject) => {
                OnPurchaseButtonClicked();
            });

            RegisterButtonAction("BtnBuy2", (gameObj) => { }, (gameobject) => {
                OnPurchaseButtonClicked();
            });
   
            RegisterButtonAction("BtnWatch1", (gameObj) => { }, (gameobject) => {
                OnShowVideoBtnClicked();
            });

            RegisterButtonAction("BtnWatch2", (gameObj) => { }, (gameobject) => {
                OnShowVideoBtnClicked();
            });
        }

        public override void OnDataPackReceived(object dataPack)
        {
            WatchVideoViewDatapack datapack = dataPack as WatchVideoViewDatapack;

            mLevelNumber = datapack.LevelNumber;
            mWorldNumber = datapack.WorldNumber;

            // On the paywall only the buy button stays visible; it moves to x = -5 to take the
            // place of the hidden options.
            if (IsPayWall())
            {
                // Input on the watch button is disabled as well as hidden, so it cannot be
                // selected while inactive.
                SetInputStateOnComponent(_watchVideoBtn.name, false);
                _watchVideoBtn.SetActive(false);
                _specialWatchVideoBtn.SetActive(false);
                _noVideosAvailableObj.SetActive(false);
                orObj.SetActive(false);
                _specialBuyBtn.SetActive(false);
                _payWallBG.SetActive(true);
                _buyBtn.transform.localPosition = new Vector3(-5f, _buyBtn.transform.localPosition.y, _buyBtn.transform.localPosition.z);
            }
        }

        private bool IsPayWall() 
        {
            return  mLevelNumber == 4 && mWorldNumber == 2;
        }

        private void OnDestroy()
        {
            // Closes any wait layer first so it does not stay on screen after this view is gone.
            TryClosePleaseWaitWindow();

            AdsMediator.Instance.VideoResult -= HandleVideoResult;
            AdsMediator.Instance.NumberOfAvailableVideosChanged -= HandleNumberOfAvailableVideosChanged;

            PurchaseManager.Instance.ItemPurchaseFinished -= HandleInappPurchaseFinished;
        }

        void HandleVideoStarted(object sender, EventArgs e)
        {
            
        }

        void HandleVideoResult(object sender, AdsMediator.VideoResultEventArgs e)
        {
            // The wait layer closes whatever the outcome; on failure this view stays open so the
            // player can try again.
            TryClosePleaseWaitWindow();

            if(e.Success)
            {
                mWatchedVideo = true;
                Close();
            }
        }

        void HandleInappPurchaseFinished (Product item, bool success)
        {
            TryClosePleaseWaitWindow();

            // The id check means results for any other product only close the wait layer.
            if (success && item.definition.id == PurchaseManager.FULL_GAME_PURCHASE_ID)
            {
                mPurchasedFullGame = true;
                Close();
            }
        }

        public override bool OnTestGenericInput()
        {
            // Releasing BACK closes the view, and returning true marks the input as handled.
            if (ControllerManager.TestCommandUp("BACK"))
            {
                Close();
                return true;
            }
                
            return base.OnTestGenericInput();
        }

        void CheckVideoAvailability()
        {
            if (IsPayWall() == false)
            {
                // Both checks must pass: the mediator reports a video ready and the buffered count
                // is above zero. The watch button and the no-videos object are toggled opposite to
                // each other.
                bool videosAvailable = AdsMediator.Instance.IsVideoAvailable() && AdsMediator.Instance.BufferedNumberOfAvailableVideos > 0;
                _watchVideoBtn.SetActive(videosAvailable);
                _noVideosAvailableObj.SetActive(!videosAvailable);

                if (videosAvailable)
                {
                    // When no video is available, this text is left to
                    // UpdateCurrentRechargingIndicator, which writes the countdown.
                    string thereAreVideosAvailableText = LocalizationManager.GetText("UI", "ALL_VIDEOS_RECHARGED");
                    mAnotherVideoTextMesh.text = TextMeshFormatter.FormatTextMeshFollowingTemplate(mAnotherVideoContainer, thereAreVideosAvailableText, mAnotherVideoTemplate);
                }
            }
        }

        void CreateVideoIndicators()
        {
            float videoIndicatorsWidth;

            // Example with width 2, spacing 1 and three slots: the clones sit at template x, x+3
            // and x+6, so totalWidth = 2*2 + 1*2 = 6. The parent then moves 3 to the left, which
            // centres the row on the template's starting x.
            Vector3 videoIndicatorsSize = _videoIndicatorTemplate.GetSize(true, true);
            videoIndicatorsWidth = videoIndicatorsSize.x;

            for (int i = 0; i < AdsMediator.VIDEO_LIMIT_QTT; ++i)
            {
                GameObject videoCooldownIndicator = GameObject.Instantiate(_videoIndicatorTemplate);
                videoCooldownIndicator.transform.parent = _videoIndicatorTemplate.transform.parent;
                videoCooldownIndicator.transform.position = new Vector3(_videoIndicatorTemplate.transform.position.x + (videoIndicatorsWidth + VIDEO_INDICATORS_SPACING) * i,
                                                                        _videoIndicatorTemplate.transform.position.y,
                                                                        _videoIndicatorTemplate.transform.position.z); 
                mVideoCooldownIndicators.Add(videoCooldownIndicator.GetComponentInChildren<VideoCooldownSlicedIndicator>());
            }

            float totalWidth = videoIndicatorsWidth * (AdsMediator.VIDEO_LIMIT_QTT - 1) + (VIDEO_INDICATORS_SPACING * (AdsMediator.VIDEO_LIMIT_QTT - 1));
            _videoIndicatorTemplate.transform.parent.position = new Vector3(_videoIndicatorTemplate.transform.parent.position.x - totalWidth / 2f, _videoIndicatorTemplate.transform.parent.position.y, _videoIndicatorTemplate.transform.parent.position.z);

            // Only the clones are left, so the template never shows as an extra indicator.
            GameObject.Destroy(_videoIndicatorTemplate);
        }

        void OpenPleaseWaitWindow()
        {
            mPleaseWaitView = ViewLoader.Instance.LoadView(ViewsNames.PleaseWaitView).GetComponent<PleaseWaitView>();
            mPleaseWaitView.WindowClosedFromInside += HandlePleaseWaitWindowClosedFromInside;

            LayerManager.Instance.AddLayerOnTop(mPleaseWaitView.gameObject);
        }

        void HandlePleaseWaitWindowClosedFromInside()
        {
            // When the wait window closes by itself, the reference is dropped so
            // TryClosePleaseWaitWindow does not close it a second time.
            mPleaseWaitView.WindowClosedFromInside -= HandlePleaseWaitWindowClosedFromInside;
            mPleaseWaitView = null;
        }

        void TryClosePleaseWaitWindow()
        {
            if(mPleaseWaitView != null)
            {
                mPleaseWaitView.ExternalClose();
                mPleaseWaitView.WindowClosedFromInside -= HandlePleaseWaitWindowClosedFromInside;
                mPleaseWaitView = null;
            }
        }

        void OnPurchaseButtonClicked()
        {
            OpenPleaseWaitWindow();
            // The outcome arrives later through HandleInappPurchaseFinished, which closes the wait
            // layer.
            PurchaseManager.Instance.PurchaseProduct(PurchaseManager.FULL_GAME_PURCHASE_ID);
        }

        void OnShowVideoBtnClicked()
        {
            // If no video is ready, the click does nothing and no wait layer opens.
            if(AdsMediator.Instance.IsVideoAvailable())
            {
                OpenPleaseWaitWindow();
                AdsMediator.Instance.ShowVideo();
            }
        }

        void Close()
        {
            TryClosePleaseWaitWindow();
            LayerManager.Instance.RemoveLayer(gameObject);
        }

        private void Update()
        {
            // Runs every frame, so the fill of the recharging slot and the countdown follow the
            // remaining time.
            UpdateCurrentRechargingIndicator();
        }

        void RefreshView()
        {
            if (IsPayWall() == false)
            {
                // The mediator's buffers are refreshed first, so the availability check reads
                // current counts after a resume or focus change.
                AdsMediator.Instance.RefreshVideoBuffersAndTimers();
                CheckVideoAvailability();
            }
        }

        private void OnApplicationPause(bool value)
        {
            // False means the app is resuming from a pause.
            if (value == false)
            {
                RefreshView();
            }
        }

        private void OnApplicationFocus(bool value)
        {
            if (value)
            {
                RefreshView();
            }
        }

        void UpdateAllVideoIndicators()
        {
            if (IsPayWall() == false)
            {
                // Slots below the buffered count are drawn full, and the slot at that index is
                // drawn as recharging.
                for (int i = 0; i < AdsMediator.Instance.BufferedNumberOfAvailableVideos; ++i)
                {
                    mVideoCooldownIndicators[i].UpdateProgress(1f);
                }

                UpdateCurrentRechargingIndicator();

                for (int i = AdsMediator.Instance.BufferedNumberOfAvailableVideos + 1; i < AdsMediator.VIDEO_LIMIT_QTT; ++i)
                {
                    mVideoCooldownIndicators[i].UpdateProgress(0f);
                }
            }
        }

        void UpdateCurrentRechargingIndicator()
        {
            // When every slot is full nothing is recharging, so the progress and the text are left
            // as they are. Example: with a recharge time of 600 s and 150 s left, slot [count]
            // gets (600 - 150) / 600 = 0.75.
            if (AdsMediator.Instance.BufferedNumberOfAvailableVideos != AdsMediator.VIDEO_LIMIT_QTT)
            {
                mVideoCooldownIndicators[AdsMediator.Instance.BufferedNumberOfAvailableVideos].UpdateProgress((AdsMediator.VIDEO_RECHARGING_TIME_SECONDS - (AdsMediator.Instance.VideoRechargeRemainingTimeInSeconds)) / AdsMediator.VIDEO_RECHARGING_TIME_SECONDS);

                string helperTextThereAreVideosAvailableText = LocalizationManager.GetText("UI", "NEXT_VIDEO_IN");
                // Hours and minutes are truncated, so 5430 s reads "1h30" and 59 s reads "0h00".
                // Exactly 3600 s reads "1h00".
                string helperText = GetTruncatedHours(AdsMediator.Instance.VideoRechargeRemainingTimeInSeconds) + "h" + GetTruncatedMinutes(AdsMediator.Instance.VideoRechargeRemainingTimeInSeconds).ToString("00");
                mAnotherVideoTextMesh.text = TextMeshFormatter.FormatTextMeshFollowingTemplate(mAnotherVideoContainer, helperTextThereAreVideosAvailableText + " " + helperText, mAnotherVideoTemplate);
            }
        }

        float GetHours(float seconds)
        {
            return seconds / 60f / 60f;
        }

        int GetTruncatedHours(float seconds)
        {
            return Mathf.FloorToInt(GetHours(seconds));
        }

        int GetTruncatedMinutes(float seconds)
        {
            // Takes the whole minutes and subtracts the whole hours, e.g. 7260 s gives floor(121)
            // - 2*60 = 1 minute.
            return Mathf.FloorToInt(seconds / 60f) - GetTruncatedHours(seconds) * 60;
        }

        void HandleNumberOfAvailableVideosChanged(int newNumber)
        {
            // The new number is ignored; CheckVideoAvailability reads the count from the mediator
            // again.
            CheckVideoAvailability();
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            if (removing == false)
            {
                SoundManager.PlaySettingsOpen();

                // Refreshes availability before drawing the indicators, so they match the
                // refreshed buffer count.
                RefreshView();
                UpdateAllVideoIndicators();

                bool hasJoystickAssigned = mRewiredController.HasJoystickAssigned;
                // The close button shows only without a joystick; with one, the BACK command
                // closes the view.
                _closeButton.SetActive(hasJoystickAssigned == false);
            }
            else
            {
                SoundManager.PlaySettingsClose();
            }

            base.OnLayerEffectStarted(removing);
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            // Raised only on removal and only when there are listeners, with the flags set by the
            // result handlers.
            if (removing && ClosedAnimationEnded != null)
            {
                ClosedAnimationEnded(this, mWatchedVideo, mPurchasedFullGame);
            }

            base.OnLayerEffectFinished(removing);
        }

        public override bool OnEscapeKeyDown()
        {
            Close();
            return true;
        }
    }

    /// <summary>
    /// Carries the level and world that OnDataPackReceived uses to decide the paywall case.
    /// </summary>
    public class WatchVideoViewDatapack
    {
        public WatchVideoViewDatapack(int levelNumber, int worldNumber)
        {
            this.WorldNumber = worldNumber;
            this.LevelNumber = levelNumber;
        }
            
        public int WorldNumber { get; private set; } 
        public int LevelNumber { get; private set; } 
    }
}
