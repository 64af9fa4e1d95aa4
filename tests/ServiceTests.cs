/*
 * Runs the game's services after a boot the way the game calls them and checks what can be
 * observed: scene loading and its gates, checkpoints, the start scene, values written to and read
 * back from the save file, inventory skins, skin-unlock achievements, sound banks and volumes,
 * text lookup and kill counting. Most tests start from a fresh save. Several services keep static
 * state, so tests that change a release gate, a volume or the system language put it back before
 * they end, and later tests then see the defaults.
 */
using FMOD.Studio;
using peldador.M2HLocalization;
using peldador.Skyfish;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Inventory;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Views.Loading;
using peldador.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;
using static peldador.Skyfish.Persistence.PersistenceBridge;

namespace Tests
{
    /// <summary>The services that StartScript starts, used after the boot as the game uses them.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the world is booted again before every
        /// test.
        /// </summary>
        public ServiceTests() => World.Boot();

        [Fact]
        public void LoadingHoldsTheForcedDelayAndTheReleaseGateThenRaisesItsEvents()
        {
            // These locals record what the loading events and the after-load callback saw, and
            // what the release gate returns.
            string begun = null, ended = null;
            bool afterLoad = false, released = true;
            // The handlers are kept in locals so that the same delegate instances can be removed
            // in the finally block.
            LoadingManager.LoadingHandler onBegin = name => begun = name, onEnd = name => ended = name;
            LoadingManager.OnBeginLoadingLevel += onBegin;
            LoadingManager.OnEndLoadingLevel += onEnd;
            LoadingManager.SetCanReleaseLoadingFunc(() => released);
            try {
                // The begin event fires at once, and the loading view's camera is at depth 999.
                // The scene is still not active after 95 steps but is active after 105, so the
                // forced delay ends between the two.
                LoadingManager.LoadAnotherScene("Credits", () => afterLoad = true, "parameter");
                Assert.Equal("Credits", begun);
                Assert.Equal(999f, UnityEngine.Object.FindObjectOfType<LoadingView>().GetComponent<Camera>().depth);
                Engine.Run(95);
                Assert.NotEqual("Credits", SceneManager.GetActiveScene().name);
                Engine.Run(10);
                Assert.Equal("Credits", SceneManager.GetActiveScene().name);
                // Once the scene is active, the end event has fired, the callback has run, the
                // parameter is readable and the loading view is gone.
                Assert.Equal("Credits", ended);
                Assert.True(afterLoad);
                Assert.Equal("parameter", LoadingManager.CustomParameter);
                Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingView>());

                // With the gate closed, the load waits well past the forced delay: 150 steps still
                // leave Credits active. Reopening the gate lets MainMenu arrive within 5 steps.
                released = false;
                LoadingManager.LoadAnotherScene("MainMenu");
                Engine.Run(150);
                Assert.Equal("Credits", SceneManager.GetActiveScene().name);
                released = true;
                Engine.Run(5);
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
                // This load passed no parameter, so the parameter left by the earlier load is
                // cleared.
                Assert.Null(LoadingManager.CustomParameter);
            } finally {
                LoadingManager.OnBeginLoadingLevel -= onBegin;
                LoadingManager.OnEndLoadingLevel -= onEnd;
                // Puts the gate back to waiting on pending sound bank loads, so later tests are
                // not held by the local flag.
                LoadingManager.SetCanReleaseLoadingFunc(() => !SoundManager.IsThereAnyLoadingPending());
            }
        }

        [Fact]
        public void CheckpointIsKeptOnReloadAndClearedForAnotherScene()
        {
            string scene = SceneManager.GetActiveScene().name;
            // Reloading the same scene keeps checkpoint 3. Loading a different scene clears it to
            // null as soon as the load is called, before any steps run.
            LoadingManager.Checkpoint = 3;
            LoadingManager.LoadAnotherScene(scene);
            Assert.Equal(3, LoadingManager.Checkpoint);
            // Lets the reload finish so that the second load does not overlap it.
            Engine.Run(120);
            LoadingManager.LoadAnotherScene(scene == "Credits" ? "MainMenu" : "Credits");
            Assert.Null(LoadingManager.Checkpoint);
            Engine.Run(120);
        }

        [Fact]
        public void SeenIntroLoadsTheMainMenuThenTheChapterBanks()
        {
            World.UseFreshSave();
            // With the intro marked as seen, finishing the start scene's loading leads to MainMenu
            // with no parameter, and the Chapter3 bank is loaded with nothing left pending.
            SaveManager.SetHasAlreadySeenIntroCinematic();
            new GameObject("Start").AddComponent<StartSceneScript>().SendMessage("OnLoadingFinished");
            Engine.Run(120);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Null(LoadingManager.CustomParameter);
            Assert.Equal(LOADING_STATE.LOADED, StudioSystem.getBank("Chapter3").getLoadingState());
            Assert.False(SoundManager.IsThereAnyLoadingPending());
        }

        [Fact]
        public void SaveManagerValuesReachTheFileAndAreReadOnTheNextRun()
        {
            string save = World.UseFreshSave();
            SaveManager.SetMusicVolume(0.25f);
            SaveManager.SetSelectedHookSkin(HookSkins.Range);
            SaveManager.SetIsLevelBeaten(new LevelIdentification(2, 3), true);
            PersistenceManager.Save();
            // The value read from the file is cast to double and compared to three decimal places.
            Assert.Equal(0.25, (double)World.ReadSave(save)["MusicVolume"], 3);

            // A fresh save reads the default music volume of 1. Pointing the data path back at the
            // first save makes the getters return what was stored there.
            World.UseFreshSave();
            Assert.Equal(1f, SaveManager.GetMusicVolume());
            Application.persistentDataPath = save;
            Assert.Equal(0.25f, SaveManager.GetMusicVolume());
            Assert.Equal(HookSkins.Range, SaveManager.GetSelectedHookSkin());
            Assert.True(SaveManager.IsLevelBeaten(new LevelIdentification(2, 3)));
            // Beating level (2, 3) does not unlock (1, 2). Only (1, 1) is unlocked.
            Assert.True(SaveManager.IsLevelUnlocked(new LevelIdentification(1, 1)));
            Assert.False(SaveManager.IsLevelUnlocked(new LevelIdentification(1, 2)));
        }

        [Fact]
        public void InventorySavesTheSelectedSkins()
        {
            string save = World.UseFreshSave();
            InventoryManager.Load(SavedInventory.Instance);
            Assert.Equal(MainCharacterSkins.Default, InventoryManager.Datasource.SelectedMainCharacterSkin);
            InventoryManager.Datasource.SelectedFishingRodSkin = FishingRodSkins.Poison;
            InventoryManager.Datasource.SelectedMainCharacterSkin = MainCharacterSkins.Armor;
            InventoryManager.SaveChanges();
            PersistenceManager.Save();
            // The file holds the rod skin as its integer value, which is read back as a long. The
            // character skin can be read through SaveManager after the save.
            Assert.Equal((long)FishingRodSkins.Poison, World.ReadSave(save)["SelectedFishingRodSkin"]);
            Assert.Equal(MainCharacterSkins.Armor, SaveManager.GetSelectedMainCharacterSkin());
        }

        [Fact]
        public void StartUpCountsUnlockedSkinsSoTheLastUnlockReportsTheCollection()
        {
            // The recording platform collects reported achievement names and lasts only for the
            // block.
            using (var platform = RecordingPlatform.SignIn()) {
                World.UseFreshSave();
                SaveManager.SetIsHookSkinUnlocked(HookSkins.Area, true);
                SaveManager.SetIsHookSkinUnlocked(HookSkins.Range, true);
                // Initialize counts the two skins already unlocked in the save. Unlocking Area
                // again returns false, while the new Speed skin returns true, reports both names
                // and is left not yet visualized.
                ItemUnlockCentral.Initialize();
                Assert.False(ItemUnlockCentral.UnlockHookSkin(HookSkins.Area));
                Assert.True(ItemUnlockCentral.UnlockHookSkin(HookSkins.Speed));
                Assert.Equal(new[] { "Achievement07", "Achievement10" }, platform.Reported);
                Assert.False(SaveManager.IsHookSkinVisualized(HookSkins.Speed));
            }
        }

        [Fact]
        public void BanksGateLoadingAndVolumesAreSaved()
        {
            World.UseFreshSave();
            SoundManager.Initialize();
            Assert.False(SoundManager.IsThereAnyLoadingPending());
            SoundManager.LoadBank(SoundManager.eBankIDs.Chapter2);
            Assert.True(SoundManager.IsThereAnyLoadingPending());
            // One engine step finishes the Chapter2 bank load, which clears the pending state.
            Engine.Step();
            Assert.False(SoundManager.IsThereAnyLoadingPending());

            SoundManager.MusicVolume = 0.4f;
            // A volume of 2 is stored and sent to the bus as 1, while 0.4 passes through
            // unchanged.
            SoundManager.SoundEffectVolume = 2f;
            Assert.Equal(0.4f, SaveManager.GetMusicVolume());
            Assert.Equal(1f, SaveManager.GetSoundEffectVolume());
            Assert.Equal(0.4f, StudioSystem.getBus("bus:/Music").getVolume());
            Assert.Equal(1f, StudioSystem.getBus("bus:/SFX").getVolume());
            // A start hands the saved volumes to the buses that the music and the effects play through.
            SaveManager.SetSoundEffectVolume(0.3f);
            // Initializing again sends the saved 0.3 to the SFX bus.
            SoundManager.Initialize();
            Assert.Equal(0.3f, StudioSystem.getBus("bus:/SFX").getVolume());
            // Resets both volumes to 1, because the sound state carries over to later tests.
            SoundManager.SoundEffectVolume = SoundManager.MusicVolume = 1f;
        }

        [Fact]
        public void ASceneChangeStopsMusicAndLoopingSounds()
        {
            SoundManager.PlayLevelBGM(2);
            SoundManager.PlayPetLoop();
            SoundManager.PlayHookLoop(true);
            // Three event paths play, and stopping the pet loop leaves two. Loading any scene,
            // even the current one, empties the list as soon as the load is called.
            Assert.Equal(3, new System.Collections.Generic.List<string>(SoundManager.PlayingEventPaths).Count);
            SoundManager.StopPetLoop();
            Assert.Equal(2, new System.Collections.Generic.List<string>(SoundManager.PlayingEventPaths).Count);
            LoadingManager.LoadAnotherScene(SceneManager.GetActiveScene().name);
            Assert.Empty(SoundManager.PlayingEventPaths);
            Engine.Run(120);
        }

        [Fact]
        public void TextComesFromTheSystemLanguageAndAMissingLanguageDoesNotLoad()
        {
            // Lookup by string and lookup by enum give English text. An unknown key throws rather
            // than returning a default.
            Assert.Equal("Buy", LocalizationManager.GetText("UI", "BUY"));
            Assert.Equal("Level {0}", LocalizationManager.GetText(LocalizationFileName.UI, LocalizationsUINames.LEVEL_NAME_FORMAT));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => LocalizationManager.GetText("UI", "NO_SUCH_KEY"));
            Application.systemLanguage = SystemLanguage.Icelandic;
            try {
                // Loading without fallback fails for a language that has no text.
                Assert.False(LocalizationManager.LoadWithoutFallback<M2HLocalizationParser>());
            } finally {
                Application.systemLanguage = SystemLanguage.English;
                // Restores English and checks that it loads, so later tests look up English text.
                Assert.True(LocalizationManager.LoadWithoutFallback<M2HLocalizationParser>());
            }
        }

        [Fact]
        public void KillsPerCampaignAndUnharmedLevelsAreCountedAndReported()
        {
            using (var platform = RecordingPlatform.SignIn()) {
                World.UseFreshSave();
                EnemiesKillsAccounter.Initialize();
                // Forty kills over two chapters of campaign 1 leave chapter 0 counted at 15 and
                // report nothing.
                for (int kill = 0; kill < 20; kill++) { EnemiesKillsAccounter.Account(1, 0); EnemiesKillsAccounter.Account(1, 1); }
                Assert.Equal(15, SaveManager.GetNumberOfKilledEnemiesInCampaign(1, 0));
                Assert.Empty(platform.Reported);
                for (int kill = 0; kill < 15; kill++) EnemiesKillsAccounter.Account(1, 2);
                // After 16 kills in chapter 2, Achievement17 has been reported.
                EnemiesKillsAccounter.Account(1, 2);
                Assert.Equal(new[] { "Achievement17" }, platform.Reported);

                UnharmedLevelFinishAccounter.Initialize();
                UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1, 2));
                // Registering the same unharmed level twice stores it once.
                UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1, 2));
                Assert.Single(SaveManager.GetLevelsFinishedUnharmed());
            }
        }
    }
}
