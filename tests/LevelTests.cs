/*
 * Loads level "1_1" with one totem built in the scene builder and follows the level from its start
 * to a reload at a checkpoint. The test checks the hero at the MAIN spawn, the totem count, the
 * saved last-played level and the intro layer. After 150 frames the intro has closed and the
 * on-screen controller exists. Setting LoadingManager.Checkpoint to 1 before reloading puts the
 * hero at LevelScene.CheckpointSpawn instead.
 */
using peldador.Skyfish;
using peldador.Skyfish.Effects;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Skyfish.Weapons;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    public class LevelTests
    {
        [Fact]
        public void TheLevelSpawnsTheHeroAtItsSpawnPointCountsTheTotemsSavesItAndShowsTheIntro()
        {
            int exceptions = Debug.Exceptions.Count;
            LevelScene level = LevelScene.Load("1_1", scene => {
                var totem = new GameObject("Totem", typeof(SlashReceiver), typeof(HitTintApply));
                Player.Prefabs.Child(totem, "Body", typeof(SpriteRenderer), typeof(Animator));
                Player.Prefabs.Wire(totem.AddComponent<Totem>(), "_bodySpriteRenderer", totem.GetComponentInChildren<SpriteRenderer>());
            });
            Assert.Equal(LevelScene.MainSpawn, level.Hero.transform.position);
            Assert.Equal(1, level.Level.NumberOfTotems);
            Assert.Equal((1, 1), (SaveManager.GetLastPlayedLevel().CampaignId, SaveManager.GetLastPlayedLevel().LevelId));
            GameObject intro = Object.FindObjectOfType<LevelIntroView>().gameObject;
            Assert.True(LayerManager.Instance.IsLayerAdded(intro));
            Assert.Equal(exceptions, Debug.Exceptions.Count);

            Engine.Run(150);
            Assert.False(LayerManager.Instance.IsLayerAdded(intro));
            Assert.NotNull(Object.FindObjectOfType<OnScreenController>());

            LoadingManager.Checkpoint = 1;
            LoadingManager.LoadAnotherScene("1_1");
            Engine.Run(200);
            Assert.Equal(LevelScene.CheckpointSpawn, level.Hero.transform.position);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            // Called by hand, since this class has no Dispose that would leave the level.
            LevelScene.Leave();
        }
    }
}
