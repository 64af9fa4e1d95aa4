using peldador.Skyfish.Characters;
using peldador.Utils;
using peldador.Utils.Pause;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Spikes that lie down until a character steps on them, pop up after a short delay (hurting
    /// whoever is still on top) and go down again after their activated time.
    /// </summary>
    public class SensitiveSpikedTrap : SpikedTrap
    {
        [SerializeField]
        private float _timeToPop = 0.5f;

        [SerializeField]
        private float _activatedTime = 1.0f;

        private float mElapsed;

        /// <summary>
        /// True from the step that set the trap off until the spikes are down again.
        /// </summary>
        private bool mTriggered;

        protected override void OnActivate()
        {
            this.mTriggered = false;
            this.mElapsed = 0;
        }

        protected override void OnSleep()
        {
            this.mTriggered = false;
            this.mElapsed = 0;
            base.OnSleep();
        }

        /// <summary>
        /// The lifetime controller's pause gate (CanUpdate) already holds the timer.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
        }

        /// <summary>
        /// A raised trap hurts as any spiked trap does; a lowered one is set off by the first
        /// character that steps on it.
        /// </summary>
        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!this.mTriggered && other.GetComponent<ColliderContainer>() != null)
            {
                this.mTriggered = true;
                this.mElapsed = 0;
            }
        }

        protected override void InternalUpdate()
        {
            if (!this.mTriggered)
            {
                return;
            }

            this.mElapsed += Time.deltaTime;

            if (!this.IsSpiked && this.mElapsed.Compare(this._timeToPop) >= 0)
            {
                this.mElapsed -= this._timeToPop;
                this.IsSpiked = true;
            }
            else if (this.IsSpiked && this.mElapsed.Compare(this._activatedTime) >= 0)
            {
                this.mElapsed = 0;
                this.mTriggered = false;
                this.IsSpiked = false;
            }
        }
    }
}
