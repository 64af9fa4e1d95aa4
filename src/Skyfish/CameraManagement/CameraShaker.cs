/*
 * Shakes the camera by parenting it to a helper object and moving that helper through random x/z
 * keyframes with the code animation system. Shake builds the keyframes and starts the animation.
 * The end handler unparents the camera again. Pause changes from the PausableBehaviour are
 * forwarded to the running animation.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;

namespace peldador.Skyfish.CameraManagement {
	/// <summary>
	/// Scripts that shakes the camera around
	/// </summary>
	[RequireComponent (typeof (GameCamera))]
	[RequireComponent (typeof (PausableBehaviour))]
	[DisallowMultipleComponent]
	public class CameraShaker : MonoBehaviour {

		private GameCamera mGameCamera;
		private GameobjectPositionAnimation mCurrentShakeAnimation;
		private GameObject mShakeHelpingObject;
		/// <summary>
		/// When set, a running shake ignores later Shake calls until it ends.
		/// </summary>
		private bool mDontStopCurrentAnimationUponAnotherPlay;

		void Awake () {
			mGameCamera = GetComponent<GameCamera> ();
			mShakeHelpingObject = new GameObject ("CameraShakerHelpingObject");

			PausableBehaviour lPauseHandler = GetComponent<PausableBehaviour> ();
			lPauseHandler.PauseStateChanged += OnPauseStateChanged;
		}

		void HandleShakeAnimationEnded (object sender, peldador.Utils.AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			// Detaches the camera from the helper so later movement is applied to the camera
			// directly again.
			mCurrentShakeAnimation.AnimationEnded -= HandleShakeAnimationEnded;
			gameObject.transform.SetParent (null);
			mCurrentShakeAnimation = null;
		}

		void OnPauseStateChanged (PausableBehaviour pausableBehaviour)
		{
			if (mCurrentShakeAnimation != null) {
				if (pausableBehaviour.IsPaused) {
					CodeAnimationManager.Instance.PauseAnimation (mCurrentShakeAnimation);
				} else {
					CodeAnimationManager.Instance.ResumeAnimation (mCurrentShakeAnimation);
				}
			}
		}

		#region Internal Methods

		private void StopShakeAnimation() {
			if (mCurrentShakeAnimation != null) {
				CodeAnimationManager.Instance.StopAndRemoveAnimation (mCurrentShakeAnimation);
			}
		}

		#endregion

		#region Unity Methods

		void OnDestroy() {
			StopShakeAnimation ();
		}

		#endregion

		#region API

		public void Stop() {
			StopShakeAnimation ();
		}

		public void Shake(float minimumValue, float maximumValue, float duration, int numberOfAdditionalFrames, bool dontStopUponAnotherPlay = false) {
			if (mCurrentShakeAnimation == null || !mDontStopCurrentAnimationUponAnotherPlay) {
				mDontStopCurrentAnimationUponAnotherPlay = dontStopUponAnotherPlay;

				// There is one slot per random frame plus a last frame that returns to the start
				// position. Example: duration 1 and 3 additional frames give times 0.25, 0.5, 0.75
				// and 1.
				float[] lFrames = new float[numberOfAdditionalFrames + 1];
				System.ValueType[] lFramesValues = new System.ValueType[lFrames.Length];

				float lFrameTime = duration / lFrames.Length;
				for (int i = 0; i < numberOfAdditionalFrames; ++i) {
					lFrames[i] = (lFrameTime * (i + 1));
					// A random sign times a random size, so each axis moves by up to maximumValue
					// either way; y is left unchanged.
					float lRandomX = UnityEngine.Random.Range (-1f, 1f) * Random.Range (minimumValue, maximumValue);
					float lRandomZ = UnityEngine.Random.Range (-1f, 1f) * Random.Range (minimumValue, maximumValue);
					lFramesValues [i] = new Vector3 (transform.position.x + lRandomX, transform.position.y, transform.position.z + lRandomZ);
				}
				lFrames [numberOfAdditionalFrames] = duration;
				lFramesValues [numberOfAdditionalFrames] = transform.position;

				// Stops the previous shake before the new one replaces it.
				Stop ();

				mCurrentShakeAnimation = new GameobjectPositionAnimation (lFrames, lFramesValues, transform.position, false);
				mCurrentShakeAnimation.AnimationEnded += HandleShakeAnimationEnded;
				// The helper is moved to the camera first, so the absolute keyframe positions,
				// which are taken from the camera, apply to the helper without a jump.
				mShakeHelpingObject.transform.position = gameObject.transform.position;
				gameObject.transform.SetParent (mShakeHelpingObject.transform);
				peldador.Utils.CodeAnimationManager.Instance.ActivateAnimation (mCurrentShakeAnimation, new GameObject[] { mShakeHelpingObject }, false, 1);
			}
		}
		#endregion
	}
}
