/*
 * Checks start-up end to end: each test but the last prepares a save folder through World, runs
 * the player on it, then asserts on the last line of the player's output, which names the active
 * scene, and on the preferences the run wrote back. The save folder is the only state carried
 * between runs, so a second run reads what the first one stored. The last test boots in-process
 * instead and checks that loading the first scene keeps a single instance of each service and logs
 * no exception.
 */
using System.Linq;
using peldador.Skyfish;
using peldador.Skyfish.Inventory;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunOnAnOldVersionGivesTheFixedControllerAndPlaysTheIntro()
        {
            string save = World.NewSaveFolder();
            // An old version with the D-pad set: the run swaps in the fixed controller and records
            // 1.0.5 as the last version played.
            World.WriteSave(save, new { LastVersionPlayed = "1.0.4", CurrentTouchMovementControlType = (int)TouchMovementControllerTypes.DPad });
            string output = World.RunPlayer(save, 200);
            Assert.EndsWith("active scene: Cinematics", output.Trim());
            var prefs = World.ReadSave(save);
            // Numbers read back from the save come out as long, hence the casts on the expected
            // values.
            Assert.Equal((long)TouchMovementControllerTypes.Fixed, prefs["CurrentTouchMovementControlType"]);
            Assert.Equal("1.0.5", prefs["LastVersionPlayed"]);
        }

        [Fact]
        public void SecondRunReadsWhatTheFirstSavedAndABeatenLevel1_3KeepsTheController()
        {
            string save = World.NewSaveFolder();
            World.RunPlayer(save, 10);
            var prefs = World.ReadSave(save);
            prefs["CurrentTouchMovementControlType"] = (int)TouchMovementControllerTypes.Free;
            World.WriteSave(save, prefs);
            World.RunPlayer(save, 10);
            Assert.Equal((long)TouchMovementControllerTypes.Free, World.ReadSave(save)["CurrentTouchMovementControlType"]);

            string other = World.NewSaveFolder();
            // No version is written to this save, only a beaten level 1_3, and that alone keeps
            // the free controller.
            World.WriteSave(other, new { IsLevel_1_3_Beaten = 1, CurrentTouchMovementControlType = (int)TouchMovementControllerTypes.Free });
            World.RunPlayer(other, 10);
            Assert.Equal((long)TouchMovementControllerTypes.Free, World.ReadSave(other)["CurrentTouchMovementControlType"]);
        }

        [Fact]
        public void SeenIntroGoesToTheMainMenu()
        {
            string save = World.NewSaveFolder();
            World.WriteSave(save, new { AlreadySeenIntroCinematic = 1 });
            Assert.EndsWith("active scene: MainMenu", World.RunPlayer(save, 200).Trim());
        }

        [Fact]
        public void BootStartsEveryServiceOncePerProcess()
        {
            World.Boot();
            Assert.Equal("Cinematics", World.BootScene);
            Assert.Equal(CutsceneType.Intro, World.BootParameter);
            Assert.NotNull(LayerManager.Instance);
            Assert.NotNull(ViewLoader.Instance);
            Assert.Same(SavedInventory.Instance, InventoryManager.Datasource);

            SceneManager.LoadScene(Player.Program.FirstScene);
            Engine.Run(200);
            Assert.Equal(Player.Program.FirstScene, SceneManager.GetActiveScene().name);
            // A second LayerManager or ViewLoader made by the scene load would show up here as a
            // duplicate.
            Assert.Single(Object.FindObjectsOfType<LayerManager>());
            Assert.Single(Object.FindObjectsOfType<ViewLoader>());
            Assert.Empty(Debug.Exceptions);
        }
    }
}
