/*
 * Snapshot module whose Recover plays the stored animator state by name on layer 0 from the stored
 * normalized time, where 0 is the start of the state and 1 its end.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class PlayAnimationSnapshot : ISnapshotModule
    {
        #region Private Variables
        private Animator mAnimator;
        private string mAnimationToPlay;
        private float mNormalizedTime;
        #endregion

        /// <summary>
        /// The short form starts playback from the beginning, at normalized time 0.
        /// </summary>
        public PlayAnimationSnapshot(Animator animator, string animationToPlay) : this (animator, animationToPlay, 0)
        {
        }

        public PlayAnimationSnapshot(Animator animator, string animationToPlay, float normalizedTime)
        {
            mAnimator = animator;
            mAnimationToPlay = animationToPlay;
            mNormalizedTime = normalizedTime;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mAnimator.Play(mAnimationToPlay, 0, mNormalizedTime);
        }
        #endregion
    }
}
