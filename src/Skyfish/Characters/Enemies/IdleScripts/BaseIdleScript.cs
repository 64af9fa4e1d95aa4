using peldador.Skyfish.Characters.Enemies;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;
using Random = UnityEngine.Random;

namespace peldador.Skyfish.Characters.Enemies.IdleScripts
{
    /// Class responsible for creating idle scripts.
    /// 
    /// HOW TO CREATE NEW ONES
    /// If you want to add more idle scripts to an enemy, you should
    /// subclass BaseIdleScript.
    [RequireComponent(typeof(BaseEnemy))]
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class BaseIdleScript : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and used again in OnDestroy to unsubscribe, so OnDestroy assumes Awake has
        /// run.
        /// </summary>
        private PausableBehaviour mPausableBehaviour;
        private BaseObjectLifetimeController mLifeTimeController;

        private BaseEnemy _mEnemy;

        /// owner along the life cycle script
        protected BaseEnemy Enemy {
            get { return _mEnemy; }
        }

        /// <summary>
        /// Subclasses that override Awake must call this first, because Enemy and the event hookups
        /// are only ready after it.
        /// </summary>
        protected virtual void Awake() {
            _mEnemy = GetComponent<BaseEnemy>();

            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            mLifeTimeController = GetComponent<BaseObjectLifetimeController>();
            mLifeTimeController.OnActivate += OnActivate;
            mLifeTimeController.OnSleep += OnSleep;
        }

        /// <summary>
        /// Removes the same three handlers added in Awake, so the pause and lifetime components
        /// stop calling into a destroyed script.
        /// </summary>
        protected virtual void OnDestroy() {
            mPausableBehaviour.PauseStateChanged -= OnPauseStateChanged;

            mLifeTimeController.OnActivate -= OnActivate;
            mLifeTimeController.OnSleep -= OnSleep;
        }

        protected abstract void OnActivate();
        protected abstract void OnSleep();
        protected abstract void OnPauseStateChanged(PausableBehaviour pausableBehaviour);
    }
}
