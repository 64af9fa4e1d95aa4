/*
 * A timed lever. A contact from one of three layers, while the lever is idle or returning, swings
 * it from 60° to -60° over 0.15 s and holds it there for 0.15 s. It then swings back over
 * _deactivationTime seconds, with the Warner told it is clear and a loop sound playing. Update
 * moves the lever from elapsed time and freezes while either pause manager reports a pause.
 * SwitchState accepts only specific from/to pairs and ignores every other request.
 * OnGateTrespassed can fix the lever in Activated.
 */
using UnityEngine;
using System;
using peldador.Utils.Pause;
using peldador.Skyfish.Weapons;
using peldador.Utils;

namespace peldador.Skyfish.Objects
{
	[RequireComponent(typeof(Warner))]
	public class LeverSwitch : MonoBehaviour
	{
		private enum eLeverSwitchStates
		{
			Unititialized,
			Deactivated,
			Activating,
			Deactivating,
			WaitingPostActivationGap,
			Activated
		};

		/// <summary>
		/// Starting in Deactivated makes the lever ready to be pressed at once.
		/// </summary>
		private eLeverSwitchStates _currentState = eLeverSwitchStates.Deactivated;
		private eLeverSwitchStates mCurrentState {
			get {
				return _currentState;
			}
			set {
				_currentState = value;
			}
		}

		[SerializeField] private float _deactivationTime = 5F;
		[SerializeField] private Sprite ActivatedLeverSprite;
		[SerializeField] private Sprite DeactivatedLeverSprite;
		[SerializeField] private GameObject _rotatableLever;

		private const float DEACTIVATED_ANGLE = 60;
		private const float ACTIVATED_ANGLE = -60;
		private const float ACTIVATING_TIME = 0.15F;
		private const float POST_ACTIVATION_GAP_TIME = 0.15F;

		private bool mPaused;
		public event EventHandler<EventArgs> LeverPressed;
		private float mElapsed;
		private float mCurrentTargetTime;
		private float mCurrentAngleDisplacement;
		private bool mAlreadyWarnedEndingTimerSeconds;
		private SpriteRenderer mSpriteRenderer;

		private void Awake ()
		{
			GetComponentsInChildren<ColliderBroadcaster>(true).ForEach (broadcaster => {
				broadcaster.CollisionEnter += OnCollisionEnter;
				broadcaster.TriggerEnter += OnTriggerEnter;
			});	

			mSpriteRenderer = _rotatableLever.GetComponentInChildren<SpriteRenderer>();
			mPaused = false;
			PhysicsPauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;
			TimeScalePauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;
		}

		private void OnDestroy ()
		{
			PhysicsPauseManager.Instance.PauseStateChanged -= HandlePauseStateChanged;
			TimeScalePauseManager.Instance.PauseStateChanged -= HandlePauseStateChanged;
		}

		private void HandlePauseStateChanged (bool isPaused)
		{
			mPaused = isPaused;
		}

		private void Update()
		{
			if (!mPaused) {
				switch (mCurrentState) {
				case eLeverSwitchStates.Activating:
					// Degrees per frame equal displacement / target time × deltaTime. When
					// activating, that is -120 / 0.15 = -800°/s.
					_rotatableLever.transform.Rotate (0, 0,
						mCurrentAngleDisplacement / mCurrentTargetTime * Time.deltaTime);
					mElapsed += Time.deltaTime;
					if (mElapsed.Compare (mCurrentTargetTime) >= 0) {
						// Snapping to the exact end angle removes any overshoot left by the last
						// frame's step.
						_rotatableLever.transform.rotation = Quaternion.Euler (0, 0, ACTIVATED_ANGLE);
						SwitchState (eLeverSwitchStates.WaitingPostActivationGap);
					}
					break;
				
				case eLeverSwitchStates.WaitingPostActivationGap:
					mElapsed += Time.deltaTime;
					if (mElapsed.Compare (mCurrentTargetTime) >= 0) {
						SwitchState (eLeverSwitchStates.Deactivating);
					}
					break;
				
				case eLeverSwitchStates.Deactivating:
					_rotatableLever.transform.Rotate (0, 0,
						mCurrentAngleDisplacement / mCurrentTargetTime * Time.deltaTime);
					mElapsed += Time.deltaTime;
					if (mElapsed.Compare (mCurrentTargetTime) >= 0) {
						_rotatableLever.transform.rotation = Quaternion.Euler (0, 0, DEACTIVATED_ANGLE);
						SwitchState (eLeverSwitchStates.Deactivated);
					}
					// Warns once, at 75% of the return. With the default 5 s that happens at 3.75
					// s. The flag is cleared when the lever finishes or is pressed again.
					if (!mAlreadyWarnedEndingTimerSeconds && mElapsed.Compare (mCurrentTargetTime * 0.75F) >= 0) {
						mAlreadyWarnedEndingTimerSeconds = true;
						SoundManager.PlayDoubleTimeSwitch ();
					}
					break;
				}
			}
		}

		private void SwitchState (eLeverSwitchStates newState)
		{
			// Each branch handles one from/to pair. Any other request, such as Activating while
			// already Activating, leaves every field unchanged.
			if (mCurrentState == eLeverSwitchStates.Deactivated && newState == eLeverSwitchStates.Activating) {
				mCurrentState = newState;
				mCurrentTargetTime = ACTIVATING_TIME;
				mCurrentAngleDisplacement = ACTIVATED_ANGLE - DEACTIVATED_ANGLE;
				mElapsed = 0;
			} else if (mCurrentState == eLeverSwitchStates.Activating && newState == eLeverSwitchStates.WaitingPostActivationGap) {
				mCurrentState = newState;
				mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
				mElapsed = 0;
			} else if (mCurrentState == eLeverSwitchStates.WaitingPostActivationGap && newState == eLeverSwitchStates.Deactivating) {
				mCurrentState = newState;
				mCurrentTargetTime = _deactivationTime;
				mCurrentAngleDisplacement = DEACTIVATED_ANGLE - ACTIVATED_ANGLE;
				mElapsed = 0;
				GetComponent<Warner>().OnClearStateChanged(true);
				SoundManager.PlayTimedSwitchLoop ();
				mSpriteRenderer.sprite = ActivatedLeverSprite;
			} else if (mCurrentState == eLeverSwitchStates.Deactivating && newState == eLeverSwitchStates.Deactivated) {
				mCurrentState = newState;
				mElapsed = 0;
				mAlreadyWarnedEndingTimerSeconds = false;
				GetComponent<Warner>().OnClearStateChanged(false);
				SoundManager.StopTimedSwitchLoop ();
				mSpriteRenderer.sprite = DeactivatedLeverSprite;
			} else if (mCurrentState == eLeverSwitchStates.Deactivating && newState == eLeverSwitchStates.Activating) {
				mCurrentState = newState;
				mAlreadyWarnedEndingTimerSeconds = false;
				var percent = mElapsed / mCurrentTargetTime;
				mCurrentTargetTime = ACTIVATING_TIME * percent;
				mCurrentAngleDisplacement = (ACTIVATED_ANGLE - DEACTIVATED_ANGLE) * percent;
				mElapsed = 0;
			} else if (mCurrentState == eLeverSwitchStates.Deactivating && newState == eLeverSwitchStates.Activated) {
				mCurrentState = newState;
				SoundManager.StopTimedSwitchLoop ();
			}
		}

		private void OnTriggerEnter (Collider collider)
		{
			OnCollisionOrTrigger (collider.gameObject.layer, IsHookAndIsGoing(collider.gameObject));
		}

		private void OnCollisionEnter (Collision collision)
		{
			OnCollisionOrTrigger (collision.gameObject.layer, IsHookAndIsGoing(collision.gameObject));
		}

		/// <summary>
		/// Walks up from the touched object through its parents until a Hook component is found or
		/// the root is passed.
		/// </summary>
		private bool IsHookAndIsGoing(GameObject hookCollisionGameobj)
		{
			var tr = hookCollisionGameobj.transform;
			Hook hook = null;
			if (tr != null) {
				hook = tr.gameObject.GetComponent<Hook> ();
			}
			while (hook == null && tr != null) {
				tr = tr.parent;
				if (tr != null) {
					hook = tr.gameObject.GetComponent<Hook> ();
				}
			}
			return hook != null && hook.CurrentMode == HookMode.Going;
		}

		/// <summary>
		/// Only Deactivated and Deactivating accept a press. LeverPressed is raised after the state
		/// has switched.
		/// </summary>
		private void OnCollisionOrTrigger (int otherLayer, bool hookGoing)
		{
			if (mCurrentState == eLeverSwitchStates.Deactivated || 
				mCurrentState == eLeverSwitchStates.Deactivating) {
				switch (otherLayer) {
				case 10:
				case 12:
				case 13:
					SwitchState (eLeverSwitchStates.Activating);
					SoundManager.PlayTimedSwitchPressed (transform.position);
					if (LeverPressed != null) {
						LeverPressed (this, EventArgs.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Has an effect only while the lever is in Deactivating.
		/// </summary>
		public void OnGateTrespassed ()
		{
			SwitchState (eLeverSwitchStates.Activated);
		}
	}
}
