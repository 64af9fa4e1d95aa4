/*
 * Drives a material animation at a fixed frame rate. Play resets the timer and shows the first
 * frame. After that, each unpaused frame adds the elapsed time and calls UpdateAnimation once the
 * step interval is reached. Subclasses supply StartAnimation and UpdateAnimation, and
 * TargetMaterial must be set beforehand.
 */
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Utils.MaterialImprovements
{
    public abstract class BaseMaterialAnimator : PausableBehaviour
    {
        [SerializeField]
        private float _framesPerSecond;

        private float mUpdateRate;
        private float mActualTime;
        private bool _mIsRunning;
        private Material _mTargetMaterial;

        /// <summary>
        /// Frame rate de atualização do material.
        /// </summary>
        public float FramesPerSecond
        {
            get { return this._framesPerSecond; }
            set
            {
                this._framesPerSecond = value;
                // Stores the interval in seconds between steps, so 12 fps gives about 0.083 s. A
                // value of 0 gives positive infinity, and then no step ever runs.
                this.mUpdateRate = 1.0f / value;
            }
        }

        /// <summary>
        /// Indica se está rodando ou não.
        /// </summary>
        public bool IsAnimationRunning { get { return this._mIsRunning; } }

        /// <summary>
        /// Material que terá a animação aplicada.
        /// </summary>
        public Material TargetMaterial
        {
            get { return this._mTargetMaterial; }
            set { this._mTargetMaterial = value; }
        } 

        #region Unity Methods

        /// <summary>
        /// Awake - Chamado pela Unity.
        /// </summary>
        private void Awake()
        {
            // Re-runs the setter so mUpdateRate is derived from the serialized field. Without
            // this, the interval stays 0 and a step runs on every frame.
            this.FramesPerSecond = this._framesPerSecond;
        }        

        public void Play()
        {
            this._mIsRunning = true;
            this.mActualTime = 0.0f;

            this.StartAnimation();
        }

        public void Stop()
        {
            // Only halts stepping: the current frame stays on the material, and the timer is reset
            // by the next Play.
            this._mIsRunning = false;
        }        

        #endregion

        /// <summary>
        /// Método de iniciação da animação.
        /// </summary>
        protected abstract void StartAnimation();

        /// <summary>
        /// Atualiza o material da animação.
        /// </summary>
        protected abstract void UpdateAnimation();

        protected override void UpdateWhenNotPaused()
        {
            if (this.IsAnimationRunning)
            {
                this.mActualTime += Time.deltaTime;

                if (this.mActualTime >= this.mUpdateRate)
                {
                    this.UpdateAnimation();
                    // Resetting to zero drops the leftover time. At 10 fps with 0.06 s frames, for
                    // example, a step comes every 0.12 s.
                    this.mActualTime = 0.0f;
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass override has to call the base method to keep this removal.
        /// </summary>
        protected virtual void OnDestroy()
        {
            GameTimeScheduler.RemoveAll(this.UpdateAnimation);
        }
    }
}
