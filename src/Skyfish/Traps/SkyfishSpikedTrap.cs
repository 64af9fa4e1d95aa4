using peldador.Utils;
using peldador.Utils.Pause;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Spikes of the final boss arena: they stay up or down as their SkyfishTrapGroup says, each
    /// change coming after its own delay so that a group rises or falls as a wave.
    /// </summary>
    public class SkyfishSpikedTrap : SpikedTrap
    {
        /// <summary>
        /// The state the group asked for; it is kept through sleep, so the spikes are restored when
        /// the area wakes.
        /// </summary>
        private bool mWantedSpiked;
        private bool mChangePending;
        private float mDelay;
        private float mElapsed;

        /// <summary>
        /// Asks for the spikes up (true) or down (false) once delay seconds have passed.
        /// </summary>
        public void SetSpiked(bool spiked, float delay)
        {
            this.mWantedSpiked = spiked;
            this.mDelay = delay;
            this.mElapsed = 0;
            this.mChangePending = true;
        }

        protected override void OnActivate()
        {
            if (this.mWantedSpiked && !this.mChangePending)
            {
                this.IsSpiked = true;
            }
        }

        /// <summary>
        /// The lifetime controller's pause gate (CanUpdate) already holds the delay.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
        }

        protected override void InternalUpdate()
        {
            if (!this.mChangePending)
            {
                return;
            }

            this.mElapsed += Time.deltaTime;

            if (this.mElapsed.Compare(this.mDelay) >= 0)
            {
                this.mChangePending = false;

                if (this.IsSpiked != this.mWantedSpiked)
                {
                    this.IsSpiked = this.mWantedSpiked;
                }
            }
        }
    }
}
