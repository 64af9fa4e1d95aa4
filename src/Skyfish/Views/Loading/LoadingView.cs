/*
 * Pooled full-screen loading overlay. Show blocks layer input, raises its camera to depth 999 and
 * restarts the Loading animation from its beginning. Close restores input, stops playback and
 * hands the object back to the pool.
 */
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Views.Loading
{
    [PoolElementDescriptor("Prefabs/Views/LoadingView", 1)]
    [RequireComponent(typeof (PausableBehaviour))]
    [RequireComponent(typeof (PoolElement))]
    public class LoadingView : MonoBehaviour, ILoadingView
    {
        private const float LOADING_DEPTH = 999f;
        private const string LOADING_ANIMATION_NAME = "Loading";

        private Camera mCamera;
        private PoolElement mPoolElement;
        private PausableBehaviour mPausableBehaviour;

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        private void Awake()
        {
            mCamera = GetComponent<Camera>();
            mPoolElement = GetComponent<PoolElement>();
            mPausableBehaviour = GetComponent<PausableBehaviour>();

            mPoolElement.CanBePushed = false;
        }

        [SerializeField]
        private Animator _animator;

        /// <summary>
        /// When the pausable reports paused while the animator is disabled, the animator is turned
        /// back on, so the loading animation keeps playing through a pause.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (pausableBehaviour.IsPaused && !_animator.enabled)
            {
                _animator.enabled = true;
            }
        }

        public void Show()
        {
            LayerManager.Instance.ListenInputs = false;
            mCamera.depth = LOADING_DEPTH;
            _animator.Play(LOADING_ANIMATION_NAME, 0, 0);
            // Each Show adds one handler and each Close removes one, so calls must alternate to
            // avoid duplicate handlers.
            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;
        }

        public void Close()
        {
            LayerManager.Instance.ListenInputs = true;
            _animator.StopPlayback();
            mPoolElement.OnPoolElementActionFinished();
            mPausableBehaviour.PauseStateChanged -= OnPauseStateChanged;
        }
    }
}
