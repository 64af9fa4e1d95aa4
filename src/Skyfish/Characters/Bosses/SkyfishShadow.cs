using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses
{
    /// <summary>
    /// The final boss's shadow on the ground: it plays its own animation (grow as the boss falls,
    /// shrink as it rises) in step with the wings.
    /// </summary>
    public class SkyfishShadow : MonoBehaviour
    {
        /// <summary>
        /// Each member name is the name of the shadow animator's state.
        /// </summary>
        public enum Animations
        {
            Idle,
            Fall,
            Rising
        }

        private Animator mAnimator;

        private void Awake()
        {
            mAnimator = GetComponentInChildren<Animator>();
        }

        public void PlayAnimation(Animations animation)
        {
            mAnimator.Play(animation.ToString(), 0, 0f);
        }
    }
}
