using System;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Sorting;
using peldador.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Player.Prefabs;

namespace Tests
{
    /// <summary>
    /// A minimal level scene as the built scene holds it: the camera, the tile map and the AreaManager with two
    /// areas side by side (1280 x 1018 each, from the origin), the first holding the "MAIN" spawn point and the
    /// second "CHECKPOINT1" (entering it activates the checkpoint), and the Level,
    /// which instantiates the hero. A test adds its own objects through the callback (before the Level wakes,
    /// so it counts their totems), loads the scene as the game does, and reads the parts back.
    /// </summary>
    public sealed class LevelScene
    {
        private static string sLoaded;

        public static readonly Vector3 MainSpawn = new Vector3(640f, 0f, 500f), CheckpointSpawn = new Vector3(1480f, 0f, 300f);

        public GameCamera Camera { get; private set; }
        public AreaManager AreaManager { get; private set; }
        public Level Level { get; private set; }
        public MainCharacter Hero => MainCharacter.Instance;

        /// <summary>Boots once, hands in and loads the level scene (name "campaign_level"), runs frames; `add` builds the test's own objects.</summary>
        public static LevelScene Load(string name = "1_1", Action<LevelScene> add = null, int frames = 5)
        {
            World.Boot();
            sLoaded = name;
            var scene = new LevelScene();
            SceneManager.AddBuilder(name, () => {
                var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraShaker)) { tag = "MainCamera" };
                scene.Camera = camera.AddComponent<GameCamera>();
                new GameObject("Sorter", typeof(OrderInLayerSorter));

                var tileMap = new GameObject("TileMap").AddComponent<tk2dTileMap>();
                tileMap.data = new tk2dTileMapData { tileSize = Vector3.zero };
                tileMap.renderData = Child(tileMap.gameObject, "RenderData", typeof(SpriteRenderer));
                tileMap.renderData.GetComponent<SpriteRenderer>().bounds = new Bounds(new Vector3(1280f, 0f, 509.04f), new Vector3(2560f, 0f, 1018.08f));
                var areas = new GameObject("AreaManager").AddComponent<AreaManager>();
                Wire(areas, "_areaContainer", tileMap.gameObject.AddComponent<Tk2dAreaContainer>());
                Wire(areas, "_areaDefinitions", new[] {
                    new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { Spawn("MAIN", MainSpawn) }, null),
                    new AreaDefinition(new AreaIdentification(2, 3, 1, 2), new[] { Spawn("CHECKPOINT1", CheckpointSpawn - new Vector3(1280f, 0f, 0f)) }, null) });
                scene.AreaManager = areas;

                add?.Invoke(scene);
                // A test that builds its own level (a boss level) in the callback keeps it in place of the plain one.
                scene.Level = UnityEngine.Object.FindObjectOfType<Level>() ?? new GameObject("Level").AddComponent<Level>();
            });
            ReleasePools();
            SceneManager.LoadScene(name);
            Engine.Run(frames);
            return scene;
        }

        /// <summary>Lets the level's intro close, then loads an empty scene, so the next test does not reload this level.</summary>
        public static void Leave()
        {
            Engine.Run(150);
            ReleasePools();
            // As the game's loading does: the level's music and looping sounds stop.
            peldador.Skyfish.SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
            peldador.Skyfish.SoundManager.StopAllLoopingSounds();
            SceneManager.LoadScene("Empty");
            Engine.Run(2);
            // The level's name gives the host's empty scene again, so a later test that plays it from a menu gets no level;
            // and no checkpoint is left for the next level loaded.
            SceneManager.AddBuilder(sLoaded, () => { });
            peldador.Skyfish.LoadingManager.Checkpoint = null;
        }

        /// <summary>As the game's loading does before the scene goes: the pooled objects in use go back to their pools, which refill.</summary>
        private static void ReleasePools()
        {
            PoolManager.Instance.PushAllElements();
            PoolManager.Instance.RechargePools();
        }

        private static SimpleSpawnPoint Spawn(string alias, Vector3 position)
        {
            var spawn = new SimpleSpawnPoint();
            Wire(spawn, "_alias", alias);
            Wire(spawn, "_position", position);
            return spawn;
        }
    }
}
