/*
 * Base class for components whose activity is driven by a BaseObjectLifetimeController and a
 * PausableBehaviour on the same object. Awake builds a snapshot through the overridable
 * InternalAwake, then subscribes to the controller's OnAwake, OnActivate and OnSleep events. The
 * controller's OnAwake restores that snapshot. Each frame, subclass logic runs only while the
 * object is activated and not paused.
 */
using UnityEngine;

using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Snapshots;
using peldador.Utils.Pause;

namespace peldador.Skyfish
{
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class MonoBehaviourWithLifetime : MonoBehaviour
    {
        #region Abstract methods for deriving classes

        protected abstract void OnActivate();
        protected abstract void OnSleep();
        protected abstract void InternalUpdate();

        #endregion

        #region Fields
        BaseObjectLifetimeController mLifetimeController;
        PausableBehaviour mPausableBehaviour;
        Snapshot _mSnapshot;
        #endregion
 
        #region Methods
        #region MonoBehaviour
        #region Events handlers

        void Awake()
        {
            // The snapshot is created before subscribing, so it already exists whenever a later
            // OnAwake restores it.
            _mSnapshot = InternalAwake();

            mLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mLifetimeController.OnAwake += OnAwake;
            mLifetimeController.OnActivate += OnActivate;
            mLifetimeController.OnSleep += OnSleep;

            mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        protected virtual Snapshot InternalAwake()
        {
            return new Snapshot();
        }

        void OnAwake()
        {
            _mSnapshot.Recover();
        }

        void Update()
        {
            if (CanUpdate())
            {
                InternalUpdate();
            }
        }
        #endregion

        /// <summary>
        /// Subclasses may override this to add conditions; the base test reads both components
        /// fetched in Awake.
        /// </summary>
        protected virtual bool CanUpdate()
        {
            return mLifetimeController.CurrentState == ObjectLifetimeState.Activated && !mPausableBehaviour.IsPaused;
        }
        #endregion
        #endregion

        #region Properties
        public Snapshot Snapshot
        {
            get { return _mSnapshot; }
        }
        #endregion
    }
}
