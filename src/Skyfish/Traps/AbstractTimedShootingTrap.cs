/*
 * Fires on a timer while activated. Turning Activated on either fires at once and starts a
 * repeating Fire schedule, or first defers that start through GameTimeScheduler with _timeToBegin;
 * turning it off stops both schedules. The schedules follow the PausableBehaviour's pause state
 * and stop on sleep and destroy. The activation flag is stored in the snapshot, so restoring it
 * starts or stops firing again.
 */
using peldador.Skyfish.Snapshots;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class AbstractTimedShootingTrap : SpikeTurret
    {
        [SerializeField]
        float _timeToBegin;
        [SerializeField]
        float _fireInterval;

        private SchedulePayload mBeginShootingSchedule;
        private SchedulePayload mFireProjectileSchedule;

        protected override Snapshot InternalAwake()
        {
            PausableBehaviour lPausableBehaviour = this.GetComponent<PausableBehaviour>();
            lPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            Snapshot lReturn = base.InternalAwake();
            // Restoring goes through the Activated setter, so schedules are created or stopped to
            // match.
            lReturn.AddModules(new CacheModule<bool>(_mIsActivated, lActivated =>
            {
                this.Activated = lActivated;
            }));
            return lReturn;
        }

        protected override void OnActivate()
        {
            this.Activated = true;
        }

        /// <summary>
        /// Empty because firing is driven by the schedules, not by per-frame updates.
        /// </summary>
        protected override void InternalUpdate()
        {
        }

        /// <summary>
        /// Mirrors the pause state onto whichever schedules exist.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (this.mBeginShootingSchedule != null)
            {
                this.mBeginShootingSchedule.Paused = pausableBehaviour.IsPaused;
            }
            if (this.mFireProjectileSchedule != null)
            {
                this.mFireProjectileSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        protected AbstractTimedShootingTrap()
        {
        }

        private bool _mIsActivated;

        protected bool Activated
        {
            get
            {
                return this._mIsActivated;
            }
            set
            {
                // Each assignment of true creates a new schedule; the remote subclass checks the
                // current value before assigning.
                _mIsActivated = value;

                if (value)
                {
                    // Only an exact zero fires immediately.
                    if (this._timeToBegin == 0)
                    {
                        this.ScheduleShooting();
                    }
                    else
                    {
                        mBeginShootingSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.FixedUpdate, ScheduleShooting, 1, _timeToBegin);
                    }
                }
                else
                {
                    RemoveSchedules();
                }
            }
        }

        /// <summary>
        /// Fires once straight away, then repeats Fire every _fireInterval.
        /// </summary>
        private void ScheduleShooting()
        {
            Fire();
            mFireProjectileSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.FixedUpdate, Fire, this._fireInterval);
        }

        private void RemoveSchedules()
        {
            if (this.mBeginShootingSchedule != null)
            {
                this.mBeginShootingSchedule.Stop();
            }
            if (this.mFireProjectileSchedule != null)
            {
                this.mFireProjectileSchedule.Stop();
            }
        }

        protected override void OnSleep()
        {
            this.RemoveSchedules();
        }

        private void OnDestroy()
        {
            this.RemoveSchedules();
            this.OnDidDestroy();
        }

        protected virtual void OnDidDestroy()
        {
        }

    }
}
