/*
 * Raises OnStartPlaying and OnFinishedPlaying when the sibling ParticleSystem's IsAlive result
 * changes. The change is found by polling once per LateUpdate.
 */
using UnityEngine;

namespace peldador.Utils
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemEvents : MonoBehaviour
    {
        #region Events and Delegates

        public delegate void ParticleSystemHandler(ParticleSystem particleSystem);

        public event ParticleSystemHandler OnStartPlaying;

        public event ParticleSystemHandler OnFinishedPlaying;

        #endregion

        #region Local Variables        

        private ParticleSystem mParticleSystem;

        /// <summary>
        /// Stays null until the first LateUpdate, which only records the state, so no event fires
        /// for the state present at start.
        /// </summary>
        private bool? mIsAlive;

        #endregion

        private void Awake()
        {
            this.mParticleSystem = this.GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// Nesse método <see cref="OnStartPlaying"/> e <see cref="OnFinishedPlaying"/> são disparados.
        /// </summary>
        private void LateUpdate()
        {
            bool isAlive = this.mParticleSystem.IsAlive();

            if (this.mIsAlive == null)
            {
                this.mIsAlive = isAlive;
            }
            else
            {
                // Only a change fires an event: false to true raises OnStartPlaying, and true to
                // false raises OnFinishedPlaying. A start and a finish within the same frame are
                // never seen.
                if (this.mIsAlive.Value != isAlive)
                {
                    if (isAlive)
                    {
                        if (this.OnStartPlaying != null)
                            this.OnStartPlaying(this.mParticleSystem);
                    }
                    else
                    {
                        if (this.OnFinishedPlaying != null)
                            this.OnFinishedPlaying(this.mParticleSystem);
                    }

                    this.mIsAlive = isAlive;
                }
            }
        }
    }
}
