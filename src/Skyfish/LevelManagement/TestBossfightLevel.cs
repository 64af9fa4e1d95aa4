/*
 * A boss level without the scripted intro. Closing the level intro view creates the on-screen
 * controls and then starts the boss fight directly.
 */
using peldador.Skyfish.Characters.Bosses;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.LevelManagement
{
    public class TestBossfightLevel : Level
    {
        [SerializeField]
        private BaseBoss _boss;

        protected override void Start()
        {
            base.Start();
            _boss.FinishedDyingAnimation += OnFinishedDyingAnimation;
        }

        protected override void OnLevelIntroViewClosed(LevelIntroView levelIntroView)
        {
            base.OnLevelIntroViewClosed(levelIntroView);
            Animator[] animators = _boss.GetComponentsInChildren<Animator>();
            // Sets every Animator under the boss to normal speed, 1, before the fight starts.
            animators.ForEach((animator) =>
            {
                animator.speed = 1f;
            });

            _boss.StartFight();
        }

        private void OnFinishedDyingAnimation(BaseBoss boss)
        {
        }

        /// <summary>
        /// Returning null makes TryUnlockNextLevel unlock nothing when this level is finished.
        /// </summary>
        protected override LevelIdentification GetNextLevelToUnlock()
        {
            return null;
        }
    }
}
