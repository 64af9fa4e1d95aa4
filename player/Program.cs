// The program's start: does the host's part of starting the game and no more. It gives the engine
// stand-in the first scene (one object holding StartScript and StartSceneScript), loads it, runs the
// frame loop for the number of frames given on the command line, printing each scene as it becomes
// active, then prints the active scene.
using System;
using peldador.Skyfish;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public const string FirstScene = "StartScene";

        /// <summary>Hands the engine the first scene's contents, as the built scene holds them.</summary>
        public static void AddFirstScene()
        {
            SceneManager.AddBuilder(FirstScene, () => {
                var start = new GameObject("StartScript");
                start.AddComponent<StartScript>();
                start.AddComponent<StartSceneScript>();
            });
        }

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : 300;
            AddFirstScene();
            Assets.Add();
            SceneManager.LoadScene(FirstScene);
            string scene = null;
            for (int frame = 0; frame < frames && !Application.quitRequested; frame++) {
                Engine.Step();
                if (SceneManager.GetActiveScene().name != scene)
                    Console.WriteLine($"Frame {Time.frameCount}: scene {scene = SceneManager.GetActiveScene().name}");
            }
            Console.WriteLine($"Frames run: {Time.frameCount}; active scene: {SceneManager.GetActiveScene().name}");
            Application.Quit();
            return Debug.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
