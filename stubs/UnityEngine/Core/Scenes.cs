// Stand-in for UnityEngine.SceneManagement (the Unity engine is not on this machine). Scenes are engine
// data that is not written: the host hands in a builder per scene name (SceneManager.AddBuilder, stand-in
// only); loading a name with no builder gives an empty scene of that name. A load completes in the frame
// after it is asked for, destroying what is not kept across loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
    }

    internal sealed class SceneLoad : AsyncOperation
    {
        internal string sceneName;
        internal LoadSceneMode mode;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
        private static Scene sActive = new Scene { name = "" };

        /// <summary>Stand-in only: what loading the scene of this name builds.</summary>
        public static void AddBuilder(string sceneName, Action build) => sBuilders[sceneName] = build;

        public static Scene GetActiveScene() => sActive;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var load = new SceneLoad { sceneName = sceneName, mode = mode, progress = 0.1f };
            Engine.Pending.Add(load);
            return load;
        }

        internal static void Complete(SceneLoad load)
        {
            if (load.mode == LoadSceneMode.Single) {
                foreach (GameObject go in Engine.World.ToList())
                    if (!go.destroyed && go.transform.parent == null && !go.keptAcrossLoads) Engine.DestroyNow(go);
                sActive = new Scene { name = load.sceneName };
                Time.levelLoadTime = Time.time;
            }
            Engine.BeginBatch();
            try {
                if (sBuilders.TryGetValue(load.sceneName, out Action build)) build();
            } finally {
                Engine.EndBatch();
            }
            load.progress = 1f;
            load.isDone = true;
        }

    }
}
