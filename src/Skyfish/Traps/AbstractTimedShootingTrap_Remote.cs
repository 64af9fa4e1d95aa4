/*
 * Ties the timed trap's activation to a Warnable: the trap is on while the Warnable reports a
 * clear state and off otherwise, checked both when that state changes and when the lifetime
 * activates the trap.
 */
using static peldador.Skyfish.Objects.Switch;
using UnityEngine;
using peldador.Skyfish.Snapshots;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(Warnable))]
    public abstract class AbstractTimedShootingTrap_Remote : AbstractTimedShootingTrap
    {
        private bool mWarnableClearState;

        protected override Snapshot InternalAwake()
        {
            Warnable lWarnable = GetComponent<Warnable>();
            lWarnable.WarnableClearStateChanged += HandleWarnableClearStateChanged;
            // Registers this object as a trap switch target before the base awake runs.
            lWarnable.SetSwitchActivationTarget(eSwitchActivationTargets.Trap);

            return base.InternalAwake();
        }

        void HandleWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e)
        {
            // The last reported clear state, also read by OnActivate.
            this.mWarnableClearState = e.ClearState;
            this.CheckTrapActivation();
        }

        protected override void OnDidDestroy()
        {
            this.GetComponent<Warnable>().WarnableClearStateChanged -= HandleWarnableClearStateChanged;
        }

        /// <summary>
        /// Replaces the base behaviour of always activating with a check of the stored clear state.
        /// </summary>
        protected override void OnActivate()
        {
            this.CheckTrapActivation();
        }

        /// <summary>
        /// Assigns Activated only on a real change, so the setter does not start a second set of
        /// schedules.
        /// </summary>
        private void CheckTrapActivation()
        {
            if (mWarnableClearState)
            {
                if (!Activated)
                {
                    Activated = true;
                }
            }
            else if (Activated)
            {
                Activated = false;
            }
        }
    }
}
