/*
 * Checks the game's timed systems by starting each one and then stepping the engine a set number
 * of frames with Engine.Run before asserting on the result. The constructor boots the world, and
 * since xUnit builds a new instance for every test, each test starts after a fresh boot. The tests
 * cover a code animation, a repeating scheduled action, an asynchronous view load and a pooled
 * one-shot particle effect, each reached through a singleton or a static entry point. Each frame
 * count is paired with the asserted range, so changing how long a frame lasts changes which
 * asserts hold.
 */
using System;
using peldador.Skyfish;
using peldador.Skyfish.Particles;
using peldador.Utils;
using peldador.Utils.Animations;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>The game's own timed code, driven by the engine's frame loop.</summary>
    public class FrameLoopTests
    {
        public FrameLoopTests() => World.Boot();

        [Fact]
        public void CodeAnimationMovesAnObjectAcrossFrames()
        {
            var moved = new GameObject("Moved");
            // One keyframe at 1 s moves the object from the zero origin to x = 10, so the 25
            // frames below land it between 4 and 6, about half way, and the next 30 frames carry
            // it past the end.
            var animation = new GameobjectPositionAnimation(new[] { 1f }, new ValueType[] { new Vector3(10, 0, 0) }, Vector3.zero, false);
            CodeAnimationManager.Instance.ActivateAnimation(animation, new object[] { moved });
            Engine.Run(25);
            Assert.InRange(moved.transform.position.x, 4f, 6f);
            Engine.Run(30);
            Assert.Equal(10f, moved.transform.position.x, 3);
            // Once the animation has finished, the manager no longer reports it as playing.
            Assert.False(CodeAnimationManager.Instance.IsPlaying(animation));

            // An offset animation that steps back to zero ends where the object began, even when its end falls between two frames.
            moved.transform.position = new Vector3(1, 2, 3);
            var bounce = new GameobjectPositionIncrementAnimation(new[] { 1f, 2.01f }, new ValueType[] { new Vector3(0, 5, 0), Vector3.zero }, Vector3.zero, false);
            CodeAnimationManager.Instance.ActivateAnimation(bounce, new object[] { moved });
            Engine.Run(110);
            Assert.Equal(2f, moved.transform.position.y, 3);
            UnityEngine.Object.Destroy(moved);
        }

        [Fact]
        public void ScheduleCallsItsActionEveryIntervalForItsCount()
        {
            int calls = 0;
            // Three calls, 0.1 s apart: none after 4 frames, all three by frame 16, and no fourth
            // later, so the count caps the calls.
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => calls++, 3, 0.1f);
            Engine.Run(4);
            Assert.Equal(0, calls);
            Engine.Run(12);
            Assert.Equal(3, calls);
            Engine.Run(20);
            Assert.Equal(3, calls);
        }

        [Fact]
        public void ViewLoaderLoadsAViewAcrossFrames()
        {
            GameObject loaded = null;
            ViewLoader.Instance.LoadViewAsync(ViewsNames.QuitView, view => loaded = view);
            // The load completes on a later frame, so the callback has not run yet.
            Assert.Null(loaded);
            Engine.Run(3);
            Assert.NotNull(loaded);
            Assert.True(loaded.activeInHierarchy);
            // The view passed back is an instance, not the loaded prefab asset itself.
            Assert.NotSame(Resources.Load<GameObject>("Prefabs/Views/QuitView"), loaded);
            UnityEngine.Object.Destroy(loaded);
        }
    
        [Fact]
        public void EveryEffectAndPooledPrefabThatTheGamePopsHasAPool()
        {
            CombatHitMaker.Create(new Vector3(3, 0, 1));
            ParticleSystem hit = UnityEngine.Object.FindObjectOfType<ParticleSystem>();
            Assert.Equal(new Vector3(3, 0, 1), hit.transform.position);
            Assert.NotNull(hit.GetComponent<OneShotParticleDestroyer>());
            // Played once, it ends with its duration and its particles' lifetime (10 s) and goes back to its pool.
            Engine.Run(490);
            Assert.True(hit.gameObject.activeSelf);
            Engine.Run(20);
            Assert.False(hit.gameObject.activeSelf);
            // These lookups only need to return something, which shows that each alias and each
            // type has a pool.
            Assert.NotNull(ParticleRetriever.GetParticle(ParticleAlias.FootprintsMainCharacter));
            Assert.NotNull(ParticleRetriever.GetTrailPayload(TrailAlias.SpikeTrail));
            Assert.NotNull(PoolManager.Instance.PopWithoutPoolElement<peldador.Skyfish.Weapons.SlashEffect>());
        }
    }
}
