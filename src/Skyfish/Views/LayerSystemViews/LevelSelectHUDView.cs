/*
 * Runs the heads-up layer over level select: the campaign title, arrows that switch campaign, a
 * play button, settings and quit entries, and controller hints. Awake builds the text containers
 * and templates and wires the buttons. OnDataPackReceived then binds the ILevelSelectContainer,
 * finds the campaign's last level and configures what is visible for the current controller.
 * Afterwards, the container's SelectedLevelIndexChanged event keeps the title and arrows current,
 * and OnTestGenericInput maps controller commands onto the same click handlers the buttons use.
 */
using peldador.Skyfish.Controllers;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Views.LevelSelect;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using UnityEngine;
using peldador.tk2d;

namespace peldador.Skyfish.Views.LayerSystemViews
{
public class LevelSelectHUDView : IInputReceivable
    {
        private const string CAMPAIGN_NAME_KEY_FORMAT = "CAMPAIGN_{0}_NAME";

        [SerializeField]
        private tk2dTextMesh _campaignNameTextMesh;

        [SerializeField]
        private GameObject _settingsButton;

        [SerializeField]
        private GameObject _quitButton;

        [SerializeField]
        private GameObject _backButton;

        [SerializeField]
        private GameObject _advanceButton;

        [SerializeField]
        private GameObject _playButton;

        [SerializeField]
        private GameObject _pcPlayButton;

        [SerializeField]
        private tk2dTextMesh _settingsHint;

        [SerializeField]
        private tk2dTextMesh _quitHint;

        [SerializeField]
        private tk2dTextMesh _tabBackHint;

        [SerializeField]
        private tk2dTextMesh _tabNextHint;

        /// <summary>
        /// Set by OnDataPackReceived; every handler that reads CampaignId or the container needs it
        /// to have run first.
        /// </summary>
        private LevelSelectHUDViewDatapack mLevelSelectHUDViewDatapack;

        private ILevelSelectContainer mLevelSelectContainer;

        private Tk2dTextMeshContainer mCampaignNameContainer;

        private TextMeshFormatTemplate mCampaignNameFormatTemplate;

        /// <summary>
        /// The beaten state of this level decides whether the advance arrow appears.
        /// </summary>
        private LevelIdentification mLastLevelIdentification;

        private Tk2dTextMeshContainer mSettingsHintContainer;
        private TextMeshFormatTemplate mSettingsHintTemplate;

        private Tk2dTextMeshContainer mQuitHintContainer;
        private TextMeshFormatTemplate mQuitHintTemplate;

        private RewiredController mRewiredController;

        /// <summary>
        /// LevelIndex of the last shortcut after sorting by index, so it is the highest index in
        /// the database.
        /// </summary>
        private int mLastLevelIndex;

        /// <summary>
        /// The next two flags are cached from EvaluateArrowsAppearance so OnTestGenericInput can
        /// refuse tab commands for hidden arrows.
        /// </summary>
        private bool mIsBackButtonVisible;
        private bool mIsAdvanceButtonVisible;

        private GameObject mWorkingPlayButton;

        void Awake()
        {
            // Only _playButton is kept as the working play button; the PC variant is destroyed at
            // once.
            mWorkingPlayButton = _playButton;

            Destroy(_pcPlayButton);

            mCampaignNameContainer = new Tk2dTextMeshContainer(_campaignNameTextMesh);

            // Templates are taken here, before SetTitle or the hint code writes new text into the
            // meshes, and are reused on each later rewrite.
            mCampaignNameFormatTemplate = TextMeshFormatter.GetTemplate(mCampaignNameContainer);

            mSettingsHintContainer = new Tk2dTextMeshContainer(_settingsHint);
            mQuitHintContainer = new Tk2dTextMeshContainer(_quitHint);

            mSettingsHintTemplate = TextMeshFormatter.GetTemplate(mSettingsHintContainer);
            mQuitHintTemplate = TextMeshFormatter.GetTemplate(mQuitHintContainer);

            mRewiredController = ControllerManager.GetController<RewiredController>();

            //Register Buttons
            RegisterButtonAction(_settingsButton.name, (gameobject) =>{}, (gameobject) =>
            {
                SettingsOnClick();
            });

            RegisterButtonAction(_quitButton.name, (gameobject) =>{}, (gameobject) =>
            {
                QuitOnClick();
            });

            RegisterButtonAction(_backButton.name, (gameobject) =>{}, (gameobject) =>
            {
                BackOnClick();
            });

            RegisterButtonAction(_advanceButton.name, (gameobject) =>{}, (gameobject) =>
            {
                AdvanceOnClick();
            });

            RegisterButtonAction(mWorkingPlayButton.name, (gameobject) =>{}, (gameobject) =>
            {
                PlayOnClick();
            });
        }

        private void SettingsOnClick()
        {
            SettingsView settingsView = ViewLoader.Instance.LoadView(ViewsNames.SettingsView).GetComponent<SettingsView>();

            LayerManager.Instance.AddLayerOnTop(settingsView.gameObject);
        }

        private void QuitOnClick()
        {
            QuitView quitView = ViewLoader.Instance.LoadView(ViewsNames.QuitView).GetComponent<QuitView>();

            LayerManager.Instance.AddLayerOnTop(quitView.gameObject);
        }

        private void BackOnClick()
        {
            // For example, campaign 3 opens campaign 2. Both routes to this call are gated,
            // because the back button is active only when CampaignId > 1 and TAB_BACK checks the
            // same flag.
            mLevelSelectContainer.OpenLevelSelect(mLevelSelectHUDViewDatapack.CampaignId - 1);
        }

        private void AdvanceOnClick()
        {
            // This is reachable only while the advance arrow is visible, which needs an earlier
            // campaign than LAST_CAMPAIGN_INDEX and a beaten last level.
            mLevelSelectContainer.OpenLevelSelect(mLevelSelectHUDViewDatapack.CampaignId + 1);
        }

        private void PlayOnClick()
        {
            mLevelSelectContainer.OpenLevel(mLevelSelectContainer.SelectedLevelIndex);
        }

        /// <summary>
        /// This is subscribed to the container in OnDataPackReceived, so arrows and title follow
        /// every selection change.
        /// </summary>
        private void OnSelectedLevelIndexChanged()
        {
            EvaluateArrowsAppearance();

            SetTitle(mLevelSelectContainer.SelectedLevelIndex);
        }

        private void EvaluateArrowsAppearance()
        {
            int campaignId = mLevelSelectHUDViewDatapack.CampaignId;
            int currentSelectedLevelId = mLevelSelectContainer.SelectedLevelIndex;

            // Campaign 1 has nothing before it, so the back arrow is shown from campaign 2 upward.
            mIsBackButtonVisible = campaignId > 1;

            // The next campaign unlocks only once the highest-index level of this campaign is
            // beaten, as recorded by SaveManager.
            mIsAdvanceButtonVisible = campaignId < Constants.LAST_CAMPAIGN_INDEX
                && SaveManager.IsLevelBeaten(mLastLevelIdentification);

            _backButton.SetActive(mIsBackButtonVisible);
            _advanceButton.SetActive(mIsAdvanceButtonVisible);
        }

        private void SetTitle(int selectLevelIndex)
        {
            int campaignId = mLevelSelectHUDViewDatapack.CampaignId;

            // Campaign 2 gives "CAMPAIGN_2_NAME", looked up in the CAMPAIGNS file rather than the
            // UI file.
            string beachKey = string.Format(CAMPAIGN_NAME_KEY_FORMAT, campaignId);

            string beachName = LocalizationManager.GetText(LocalizationFileName.CAMPAIGNS, beachKey);

            string campaignNameFormat = LocalizationManager.GetText(LocalizationFileName.UI, LocalizationsUINames.LEVEL_SELECT_LEVEL_NAME_FORMAT);

            // The UI format receives the campaign name as {0} and the selected level index as {1}.
            string name = string.Format(campaignNameFormat, beachName, selectLevelIndex);

            TextMeshFormatter.FormatTextMeshFollowingTemplate(mCampaignNameContainer, name, mCampaignNameFormatTemplate);
        }

        public override void OnStart()
        {

        }

        public override bool OnEscapeKeyDown()
        {
            // Escape on this layer quits the whole application instead of opening QuitView.
            Application.Quit();
            return true;
        }

        public override void OnDataPackReceived(object dataPack)
        {
            mLevelSelectHUDViewDatapack = (LevelSelectHUDViewDatapack)dataPack;

            mLevelSelectContainer = mLevelSelectHUDViewDatapack.LevelSelectContainer;

            // Subscriptions are added here on every data pack received.
            mLevelSelectContainer.SelectedLevelIndexChanged += OnSelectedLevelIndexChanged;
            mLevelSelectContainer.WhaleArrivedOnLevel += OnWhaleArrivedOnLevel;

            // The title is set immediately because the changed event only fires on later selection
            // changes.
            SetTitle(mLevelSelectContainer.SelectedLevelIndex);

            int campaignIndex = mLevelSelectHUDViewDatapack.CampaignId;

            bool isCampaignComplete = true;

            // Shortcuts are sorted by LevelIndex, so the final loop iteration sees the highest
            // index. Indices 3, 1 and 2, for example, sort to 1, 2, 3 and give mLastLevelIndex 3.
            var levelsArray = mLevelSelectContainer.LevelShortcutDatabase.Levels.NewOrderBy((LevelShortcut levelShortcut) => levelShortcut.LevelIndex).ToArray();

            int len = levelsArray.Length;

            for (int i = 0; i < len; i++)
            {
                LevelShortcut workingLevelShortcut = levelsArray[i];

                int workingLevelIndex = workingLevelShortcut.LevelIndex;

                LevelIdentification levelIdentification = new LevelIdentification(campaignIndex, workingLevelIndex);

                if (!SaveManager.IsLevelBeaten(levelIdentification))
                {
                    isCampaignComplete = false;
                }

                // With an empty database the loop never runs and mLastLevelIndex keeps its
                // previous value, 0 on first use.
                if (i == len - 1)
                {
                    mLastLevelIndex = workingLevelIndex;
                }
            }

            mLastLevelIdentification = new LevelIdentification(campaignIndex, mLastLevelIndex);
            
            // Arrow evaluation needs mLastLevelIdentification, so it comes after the loop.
            EvaluateArrowsAppearance();

            // The quit button is always hidden; quitting is reached through the BACK command in
            // OnTestGenericInput.
            _quitButton.SetActive(false);

            bool joystickAssigned = mRewiredController.HasJoystickAssigned;
            bool appleTVJoystickAssigned = mRewiredController.HasOnlyAppleTVJoystickAssigned;

            _settingsHint.gameObject.SetActive(joystickAssigned);
            _quitHint.gameObject.SetActive(joystickAssigned);

            // Tab hints are shown for joysticks that are not Apple TV only.
            bool showTabHints = joystickAssigned && !appleTVJoystickAssigned;

            _tabBackHint.gameObject.SetActive(showTabHints);
            _tabNextHint.gameObject.SetActive(showTabHints);

            // With a joystick the play button is both hidden and disabled for input, so it cannot
            // be reached by name.
            mWorkingPlayButton.SetActive(!joystickAssigned);

            SetInputStateOnComponent(mWorkingPlayButton.name, !joystickAssigned);

            if (joystickAssigned)
            {
                string key;

                // The settings hint names the pause button, or the menu button when only an Apple
                // TV joystick is assigned.
                if (!appleTVJoystickAssigned)
                {
                    key = LocalizationsUINames.PRESS_PAUSE;
                }
                else
                {
                    key = LocalizationsUINames.PRESS_MENU;
                }

                string pauseText = LocalizationManager.GetText(LocalizationFileName.UI, key);
                TextMeshFormatter.FormatTextMeshFollowingTemplate(mSettingsHintContainer, pauseText, mSettingsHintTemplate);

                key = LocalizationsUINames.PRESS_B;

                string quitText = LocalizationManager.GetText(LocalizationFileName.UI, key);
                TextMeshFormatter.FormatTextMeshFollowingTemplate(mQuitHintContainer, quitText, mQuitHintTemplate);
            }
        }

        public override bool OnTestGenericInput()
        {
            // Commands are tested in order, and the first match acts and returns true. PAUSE and
            // SETTINGS both open settings.
            if (ControllerManager.TestCommandUp(CommandTags.PAUSE))
            {
                SettingsOnClick();
                return true;
            }

            if (ControllerManager.TestCommandUp(CommandTags.SETTINGS))
            {
                SettingsOnClick();
                return true;
            }

            if (ControllerManager.TestCommandUp(CommandTags.TAB_BACK))
            {
                // If the back arrow is hidden, TAB_BACK does not return here and the remaining
                // commands are still tested.
                if (mIsBackButtonVisible)
                {
                    BackOnClick();
                    return true;
                }
            }

            if (ControllerManager.TestCommandUp(CommandTags.TAB_NEXT))
            {
                if (mIsAdvanceButtonVisible)
                {
                    AdvanceOnClick();
                    return true;
                }
            }

            // BACK opens the quit confirmation, the only way to reach QuitView while the quit
            // button is hidden.
            if (ControllerManager.TestCommandUp(CommandTags.BACK))
            {
                QuitOnClick();
                return true;
            }

            // False reports that no command was handled.
            return false;
        }

        private void OnWhaleArrivedOnLevel(int levelIndex)
        {

        }
    }
}
