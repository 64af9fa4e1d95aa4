using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The one engine world of the test process, booted once through the program's start, as the
    /// game's static services allow; and the program itself, run as a process of its own.
    /// </summary>
    public static class World
    {
        private static bool sBooted;

        /// <summary>The scene and the loading parameter that the boot ended on.</summary>
        public static string BootScene;
        public static object BootParameter;

        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "peldador-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Points the game's saves at an empty folder.</summary>
        public static string UseFreshSave() => Application.persistentDataPath = NewSaveFolder();

        public static void Boot()
        {
            if (sBooted) return;
            sBooted = true;
            UseFreshSave();
            Player.Program.AddFirstScene();
            Player.Assets.Add();
            SceneManager.LoadScene(Player.Program.FirstScene);
            Engine.Run(200);
            BootScene = SceneManager.GetActiveScene().name;
            BootParameter = peldador.Skyfish.LoadingManager.CustomParameter;
        }

        /// <summary>
        /// Takes back the full game that a test bought from the store it marked paid: the store answers unpaid
        /// again, the save no longer holds the purchase and the banner shows again, as a boot unpaid leaves them.
        /// </summary>
        public static void TakeBackFullGame()
        {
            StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID, false);
            PlayerPrefs.DeleteKey("HasInappedFullGameKey");
            Player.Prefabs.Wire(AdsMediator.Instance, "mBannerEnabled", true);
            AdsMediator.Instance.SendMessage("TryShowBanner");
        }

        public static Dictionary<string, object> ReadSave(string folder) =>
            JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));

        public static void WriteSave(string folder, object prefs) =>
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), JsonConvert.SerializeObject(prefs));

        /// <summary>Runs the program's start as its own process on a save folder; returns what it printed.</summary>
        public static string RunPlayer(string saveFolder, int frames)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" {frames}") {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.Environment["PERSISTENT_DATA_PATH"] = saveFolder;
            using Process process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output);
            return output;
        }
    }

    /// <summary>A test's own social platform (Unity's Social.Active): signed in, recording reports.</summary>
    public sealed class RecordingPlatform : ISocialPlatform, ILocalUser, IDisposable
    {
        private readonly ISocialPlatform mPrevious = Social.Active;

        /// <summary>Makes this the active platform and signs the game's SocialNetwork in to it, until disposed.</summary>
        public static RecordingPlatform SignIn()
        {
            var platform = new RecordingPlatform();
            Social.Active = platform;
            peldador.Skyfish.GamingSocialNetwork.SocialNetwork.Initialize();
            peldador.Skyfish.GamingSocialNetwork.SocialNetwork.Authenticate();
            return platform;
        }

        public void Dispose() => Social.Active = mPrevious;

        public readonly List<string> Reported = new List<string>();
        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Reported.Add(achievementID); callback(true); }
        public void ShowAchievementsUI() { }
    }
}
