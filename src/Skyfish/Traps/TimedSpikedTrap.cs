/*
 * Spike trap that raises and lowers its spikes on a fixed cycle: after an optional start delay, it
 * stays up for _activatedTime and down for _deactivatedTime, repeating. State lives in three
 * fields: mBeginning for the delay, mWorking for the cycle and mElapsed for time within the
 * current phase. OnActivate starts either the delay or the cycle, and OnSleep clears both before
 * the base lowers the spikes silently.
 */
using peldador.Utils;
using peldador.Utils.Pause;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    public class TimedSpikedTrap : SpikedTrap
    {
        [SerializeField]
        private float _deactivatedTime;

        [SerializeField]
        private float _activatedTime;

        [SerializeField]
        private float _timeToBegin;

        private float mElapsed;

        private bool mWorking;
        private bool mBeginning;

        /// <summary>
        /// Overwrites the inspector values; the phase lengths are read every frame, so a change
        /// applies even mid-cycle.
        /// </summary>
        public void SetConfigs(float deactivatedTime, float activatedTime, float timeToBegin)
        {
            this._deactivatedTime = deactivatedTime;
            this._activatedTime = activatedTime;
            this._timeToBegin = timeToBegin;
        }

        protected override void OnActivate()
        {
            if (this._timeToBegin.Compare(0.0f) == 0)
            {
                this.IsSpiked = true;
                this.mElapsed = 0;
                this.mWorking = true;
            }
            else
            {
                this.mBeginning = true;
            }
        }

        protected override void OnSleep()
        {
            this.mWorking = this.mBeginning = false;
            this.mElapsed = 0;
            base.OnSleep();
        }

        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
        }

        protected override void InternalUpdate()
        {
            if (this.PausableBehaviour.IsPaused)
            {
                return;
            }

            if (this.mWorking)
            {
                this.mElapsed += Time.deltaTime;

                // Leftover time is carried into the next phase instead of being reset, so the
                // cycle doesn't drift. For example, with _activatedTime 1.0, a frame reaching 1.03
                // subtracts 1.0, leaves 0.03 and lowers the spikes. At most one switch happens per
                // frame.
                if (this.mElapsed.Compare(this.IsSpiked ? this._activatedTime : this._deactivatedTime) >= 0)
                {
                    this.mElapsed -= this.IsSpiked ? this._activatedTime : this._deactivatedTime;

                    this.IsSpiked = !this.IsSpiked;
                }
            }
            else if (this.mBeginning)
            {
                this.mElapsed += Time.deltaTime;

                if (this.mElapsed.Compare(this._timeToBegin) >= 0)
                {
                    this.mBeginning = false;
                    this.mWorking = true;

                    this.mElapsed -= this._timeToBegin;
                    this.IsSpiked = true;
                }
            }
        }

        private void OnDestroy()
        {
            this.mWorking = this.mBeginning = false;
        }
    }
}
