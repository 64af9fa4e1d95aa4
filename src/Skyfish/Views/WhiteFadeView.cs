/*
 * Full-screen white fade. CreateAndShow plays the matching sound, clones the prefab and places its
 * camera one depth above the layer manager's current maximum. A one-key alpha animation takes the
 * background to 1 for FadeIn or to 0 for FadeOut. When it ends, the view destroys itself and
 * raises FadeEnded.
 */
using System;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views {
    public class WhiteFadeView : MonoBehaviour {
        public enum Mode {
            FadeIn,
            FadeOut
        }

        private const float TIME_FADE_IN = 1f;
        private const float TIME_FADE_OUT = 1f;
        private const string PATH = "Prefabs/Views/WhiteFadeView";

        public event Action FadeEnded;

        [SerializeField]
        private Renderer _fadeBackground;

        private Camera mCamera;
        private GameobjectAlphaAnimation mAnimation;
        private bool mFinished;

        private void Awake() {
            mCamera = GetComponent<Camera>();
        }

        private void OnDestroy() {
            // Stops the animation if the view is destroyed while it is still running, so the
            // manager does not keep animating a destroyed object.
            if (mAnimation != null) {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mAnimation);
            }
        }

        private void Configure(Mode mode) {
            // Uses one above the current maximum, so 12 becomes 13, and the object moves to the
            // position the layer manager gives for that depth.
            float depth = LayerManager.Instance.GetCurrentMaxDepth() + 1f;
            mCamera.depth = depth;
            transform.position = LayerManager.Instance.GetLayerPosition(depth);

            float[] timestamps;
            ValueType[] alphas;
            float delay;
            if (mode == Mode.FadeIn) {
                timestamps = new[] { TIME_FADE_IN };
                alphas = new ValueType[] { 1f };
                delay = 0f;
            } else {
                timestamps = new[] { TIME_FADE_OUT };
                alphas = new ValueType[] { 0f };
                delay = 1f;
            }

            mAnimation = new GameobjectAlphaAnimation(timestamps, alphas, delay, false);
            mAnimation.AnimationEnded += OnAnimationEnded;
            CodeAnimationManager.Instance.ActivateAnimation(mAnimation, new object[] { _fadeBackground.gameObject }, false, 1);
        }

        private void OnAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e) {
            // Guards against a second end notification, so Close and FadeEnded run once.
            if (!mFinished) {
                mFinished = true;
                Close();
            }
        }

        private void Close() {
            Destroy(gameObject);
            // Destroy is deferred to the end of the frame, so the event still fires. FadeEnded is
            // invoked without a null check, so a subscriber is required.
            FadeEnded();
        }

        #region Static functions

        public static WhiteFadeView CreateAndShow(Mode mode) {
            if (mode == Mode.FadeIn) {
                SoundManager.PlayLevelEndWhiteFadeIn();
            } else if (mode == Mode.FadeOut) {
                SoundManager.PlayLevelEndWhiteFadeOut();
            }

            WhiteFadeView instance = Instantiate(Resources.Load<WhiteFadeView>(PATH));
            instance.Configure(mode);
            return instance;
        }

        #endregion
    }
}
