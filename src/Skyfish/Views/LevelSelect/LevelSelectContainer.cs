using System;
using System.Collections.Generic;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Inventory;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    /// <summary>
    /// The map of one campaign, on the camera of a LevelSelect scene: it shows each level shortcut,
    /// path and totem icon as the save has them, plays the pending unlock and beat animations once,
    /// moves the whale to the selected level, and opens the HUD, the whale dialog of the world once,
    /// the items views and the levels. Touches reach its buttons (the shortcuts and the item
    /// buttons) through its camera; commands and touches the HUD does not take pass to it.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class LevelSelectContainer : IInputReceivable, ILevelSelectContainer
    {
        private const float INTERVAL_BETWEEN_PATH_DOTS = 0.1f;

        public event Action SelectedLevelIndexChanged = delegate {};
        public event Action<int> WhaleArrivedOnLevel = delegate {};

        [SerializeField]
        private int _campaignId;
        [SerializeField]
        private Whale _whale;
        [SerializeField]
        private GameObject _outfitsButton;
        [SerializeField]
        private GameObject _fishingRodsButton;
        [SerializeField]
        private GameObject _hooksButton;

        private readonly Queue<IAnimatableElement> mPendingAnimations = new Queue<IAnimatableElement>();

        public LevelShortcutDatabase LevelShortcutDatabase { get; private set; }

        public PathDatabase PathDatabase { get; private set; }

        public int SelectedLevelIndex { get; private set; }

        private void Awake()
        {
            LevelShortcutDatabase = new LevelShortcutDatabase(FindObjectsOfType<LevelShortcut>());
            PathDatabase = new PathDatabase(FindObjectsOfType<Path>());

            foreach (LevelShortcut levelShortcut in LevelShortcutDatabase.Levels)
            {
                int levelIndex = levelShortcut.LevelIndex;
                RegisterButtonAction(levelShortcut.name, (gameobject) => { }, (gameobject) => { SelectLevel(levelIndex); });
            }

            RegisterButtonAction(_outfitsButton.name, (gameobject) => { }, (gameobject) => { OpenItems(typeof(MainCharacterSkins)); });
            RegisterButtonAction(_fishingRodsButton.name, (gameobject) => { }, (gameobject) => { OpenItems(typeof(FishingRodSkins)); });
            RegisterButtonAction(_hooksButton.name, (gameobject) => { }, (gameobject) => { OpenItems(typeof(HookSkins)); });
        }

        /// <summary>
        /// The map takes input only while its scene lives.
        /// </summary>
        private void OnDestroy()
        {
            LayerManager.Instance.UnregisterInputReceivable(this);
        }

        public override void OnStart()
        {
            // Elements with a pending animation start in their state before it.
            foreach (LevelShortcut levelShortcut in LevelShortcutDatabase.Levels)
            {
                LevelIdentification level = GetLevel(levelShortcut.LevelIndex);
                levelShortcut.Initialize(_campaignId);
                levelShortcut.FocusChanged += OnFocusChanged;
                levelShortcut.Visible = SaveManager.IsLevelUnlocked(level) && !SaveManager.IsLevelUnlockAnimationPending(level);
            }

            foreach (Path path in FindObjectsOfType<Path>())
            {
                LevelIdentification destination = GetLevel(path.DestinationLevelIndex);
                path.Initialize(LevelShortcutDatabase);
                path.FocusChanged += OnFocusChanged;
                path.SetActivated(SaveManager.IsLevelUnlocked(destination) && !SaveManager.IsLevelUnlockAnimationPending(destination));
            }

            Dictionary<int, TotemIcon> totemIcons = new Dictionary<int, TotemIcon>();
            foreach (TotemIcon totemIcon in FindObjectsOfType<TotemIcon>())
            {
                LevelIdentification level = GetLevel(totemIcon.LevelIndex);
                totemIcon.FocusChanged += OnFocusChanged;
                totemIcon.Beaten = SaveManager.IsLevelBeaten(level) && !SaveManager.IsLevelBeatAnimationPending(level);
                totemIcons[totemIcon.LevelIndex] = totemIcon;
            }

            // In level order: the beaten level's totem breaks, then the path to the unlocked level
            // and its shortcut appear. The flags are cleared now, so each plays once.
            foreach (LevelShortcut levelShortcut in LevelShortcutDatabase.Levels.NewOrderBy((LevelShortcut shortcut) => shortcut.LevelIndex))
            {
                int levelIndex = levelShortcut.LevelIndex;
                LevelIdentification level = GetLevel(levelIndex);
                if (SaveManager.IsLevelBeatAnimationPending(level))
                {
                    SaveManager.SetIsLevelBeatAnimationPending(level, false);
                    if (totemIcons.ContainsKey(levelIndex))
                    {
                        mPendingAnimations.Enqueue(totemIcons[levelIndex]);
                    }
                }
                if (SaveManager.IsLevelUnlockAnimationPending(level))
                {
                    SaveManager.SetIsLevelUnlockAnimationPending(level, false);
                    mPendingAnimations.Enqueue(PathDatabase.GetPath(levelIndex - 1, levelIndex));
                    mPendingAnimations.Enqueue(levelShortcut);
                }
            }

            // The whale waits on the last level played in this campaign, or on its first level.
            LevelIdentification lastPlayedLevel = SaveManager.GetLastPlayedLevel();
            SelectedLevelIndex = lastPlayedLevel.CampaignId == _campaignId ? lastPlayedLevel.LevelId : 1;
            _whale.LevelShortcuts = LevelShortcutDatabase;
            _whale.PathDatabase = PathDatabase;
            _whale.ForceLevelPosition(SelectedLevelIndex);
            _whale.Arrived += OnWhaleArrived;
            LevelShortcutDatabase[SelectedLevelIndex].Select();

            LayerManager.Instance.RegisterInputReceivableOnTop(this);
            LevelSelectHUDView hudView = ViewLoader.Instance.LoadView(ViewsNames.LevelSelectHUDView).GetComponent<LevelSelectHUDView>();
            LayerManager.Instance.AddLayerOnTop(hudView.gameObject, false, new LevelSelectHUDViewDatapack(_campaignId, this));

            PlayNextAnimation();
        }

        private void PlayNextAnimation()
        {
            if (mPendingAnimations.Count == 0)
            {
                OnAnimationsEnded();
                return;
            }

            IAnimatableElement element = mPendingAnimations.Dequeue();
            element.Prepare();
            element.Animate(PlayNextAnimation, INTERVAL_BETWEEN_PATH_DOTS, mPendingAnimations.Count == 0);
        }

        /// <summary>
        /// The whale tells the story of the world the first time its map is shown.
        /// </summary>
        private void OnAnimationsEnded()
        {
            if (!SaveManager.DisplayedDialogForLevelSelect(_campaignId))
            {
                SaveManager.SetDisplayedDialogForLevelSelect(_campaignId, true);
                WhaleDialogViewDatapack datapack = new WhaleDialogViewDatapack();
                Constants.WHALE_DIALOGS_FOR_WORLDS[_campaignId].ForEach(datapack.AddTalkKey);
                WhaleDialogView whaleDialogView = ViewLoader.Instance.LoadView(ViewsNames.WhaleDialogView).GetComponent<WhaleDialogView>();
                LayerManager.Instance.AddLayerOnTop(whaleDialogView.gameObject, true, datapack);
            }
        }

        private void OnFocusChanged(Transform focus)
        {
            transform.position = new Vector3(focus.position.x, focus.position.y, transform.position.z);
        }

        private void OnWhaleArrived(Whale whale, int levelIndex)
        {
            WhaleArrivedOnLevel(levelIndex);
        }

        private LevelIdentification GetLevel(int levelIndex)
        {
            return new LevelIdentification(_campaignId, levelIndex);
        }

        /// <summary>
        /// Only a shown, unlocked level can be selected; the whale travels to it.
        /// </summary>
        private void SelectLevel(int levelIndex)
        {
            if (levelIndex == SelectedLevelIndex || !SaveManager.IsLevelUnlocked(GetLevel(levelIndex)) || !LevelShortcutDatabase[levelIndex].Visible)
            {
                return;
            }

            LevelShortcutDatabase[SelectedLevelIndex].Unselect();
            SelectedLevelIndex = levelIndex;
            LevelShortcutDatabase[levelIndex].Select();
            _whale.GoTo(levelIndex, false);
            SelectedLevelIndexChanged();
        }

        private void OpenItems(Type itemsCategory)
        {
            ItemsView itemsView = ViewLoader.Instance.LoadView(ViewsNames.ItemsView).GetComponent<ItemsView>();
            // Closing removes the view's layer only; its buttons would take the touches of the next view.
            itemsView.ClosedAnimationEnded += view => Destroy(view.gameObject);
            LayerManager.Instance.AddLayerOnTop(itemsView.gameObject, true, new ItemsViewDatapack(itemsCategory, InventoryManager.SaveChanges));
        }

        /// <summary>
        /// A level whose video was not watched, while the full game is not bought, opens only
        /// after the watch-video view reports a watched video or a purchase.
        /// </summary>
        public void OpenLevel(int levelIndex)
        {
            LevelIdentification level = GetLevel(levelIndex);
            if (SaveManager.GetAlreadyWatchedLevelVideo(level) || SaveManager.GetHasInappedFullGame())
            {
                LoadingManager.LoadAnotherScene(LevelNameManager.GetSceneName(level));
                return;
            }

            WatchVideoView watchVideoView = ViewLoader.Instance.LoadView(ViewsNames.WatchVideoView).GetComponent<WatchVideoView>();
            watchVideoView.ClosedAnimationEnded += (view, watchedVideo, purchasedFullGame) =>
            {
                // Closing removes the view's layer only; a later video or purchase result must not reach it.
                Destroy(view.gameObject);
                if (watchedVideo)
                {
                    SaveManager.SetAlreadyWatchedLevelVideo(level);
                }
                if (watchedVideo || purchasedFullGame)
                {
                    OpenLevel(levelIndex);
                }
            };
            LayerManager.Instance.AddLayerOnTop(watchVideoView.gameObject, true, new WatchVideoViewDatapack(levelIndex, _campaignId));
        }

        public void OpenLevelSelect(int campaignId)
        {
            LoadingManager.LoadAnotherScene(LevelNameManager.GetLevelSelectSceneName(campaignId));
        }

        public override bool OnTestGenericInput()
        {
            if (ControllerManager.TestCommandUp("LEFT"))
            {
                SelectLevel(SelectedLevelIndex - 1);
                return true;
            }
            if (ControllerManager.TestCommandUp("RIGHT"))
            {
                SelectLevel(SelectedLevelIndex + 1);
                return true;
            }
            // With a joystick the HUD hides its play button, so COMMIT plays.
            if (ControllerManager.TestCommandUp(CommandTags.COMMIT))
            {
                OpenLevel(SelectedLevelIndex);
                return true;
            }
            return false;
        }
    }
}
