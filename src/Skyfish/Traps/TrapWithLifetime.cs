/*
 * Connects a trap to its lifetime controller and pause component. Awake first lets the subclass
 * build a snapshot through InternalAwake, then hooks the controller's OnAwake, OnActivate and
 * OnSleep events. OnAwake restores the saved snapshot. Update calls InternalUpdate only while the
 * controller is Activated and the trap isn't paused.
 */
using peldador.Skyfish.Snapshots;
using peldador.Utils.Pause;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class TrapWithLifetime : Trap
    {
        private BaseObjectLifetimeController mLifetimeController;
        private PausableBehaviour mPausableBehaviour;

        public Snapshot Snapshot
        {
            get
            {
                return this._mSnapshot;
            }
        }

        private Snapshot _mSnapshot;

        protected abstract void OnActivate();

        protected abstract void OnSleep();

        protected abstract void InternalUpdate();

        private void Awake()
        {
            // InternalAwake runs before the component lookups below, so overrides must cache their
            // own components rather than rely on these fields.
            this._mSnapshot = this.InternalAwake();

            this.mLifetimeController = this.GetComponent<BaseObjectLifetimeController>();
            this.mLifetimeController.OnAwake += this.OnAwake;
            this.mLifetimeController.OnActivate += this.OnActivate;
            this.mLifetimeController.OnSleep += this.OnSleep;

            this.mPausableBehaviour = this.GetComponent<PausableBehaviour>();
        }

        protected virtual Snapshot InternalAwake()
        {
            // Default snapshot for traps that need nothing restored.
            return new Snapshot();
        }

        private void OnAwake()
        {
            this._mSnapshot.Recover();
        }

        private void Update()
        {
            if (this.CanUpdate())
            {
                this.InternalUpdate();
            }
        }

        protected virtual bool CanUpdate()
        {
            return this.mLifetimeController.CurrentState == ObjectLifetimeState.Activated &&
                   !this.mPausableBehaviour.IsPaused;
        }
    }
}
